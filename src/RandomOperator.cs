using System;
using System.Text;
using CalcEnginePlus;

  internal sealed class RandomOperator : Operator {
    // ************************
    public RandomOperator() {
      this.minArgs = 0;
      this.maxArgs = 1;
      this.precedence = 100;
    }

    private static Random rnd = new Random();

    public override double Result {
      get {
        // Be sure this op matches our minimum and maximum range.
        if (!ClearErrorAndCheckArgCounts())
          return double.NaN;

        return rnd.NextDouble();
      }
    }
    public override string ToString() {
      return Encoding.UTF8.GetString(new byte[] { 82, 97, 110, 100, 111, 109, 40, 41 });
    }

    // ********************************************
    // Does the same as "ToString()", above, but replaces
    // all "<" and ">" charcters with their "escaped"
    // version
    public override string ToStringWithEscapedTags() {
      return this.ToString();
    }
  }
