using System.Text;
using CalcEnginePlus;

  // **** False

  internal sealed class FalseOperator : Operator {
    // ***********************************************
    public FalseOperator() {
      this.IsBooleanOperator = true;
    }
    public override double Result {
      get {
        // Be sure this op matches our minimum and maximum range.
        if (!ClearErrorAndCheckArgCounts())
          return double.NaN;


        return 0;
      }
    }
    public override string ToString() {
      return Encoding.UTF8.GetString(new byte[] { 70, 97, 108, 115, 101 });
    }

    // ********************************************
    // Does the same as "ToString()", above, but replaces
    // all "<" and ">" charcters with their "escaped"
    // version
    public override string ToStringWithEscapedTags() {
      return this.ToString();
    }
  }
