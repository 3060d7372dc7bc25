using System.Text;
using CalcEnginePlus;

  // **** True

  internal sealed class TrueOperator : Operator {
    // ***********************************************
    public TrueOperator() {
      this.IsBooleanOperator = true;
    }
    public override double Result {
      get {
        // Be sure this op matches our minimum and maximum range.
        if (!ClearErrorAndCheckArgCounts())
          return double.NaN;


        return 1;
      }
    }

    // ***********************************************
    public override string ToString() {
      return Encoding.UTF8.GetString(new byte[] { 84, 114, 117, 101 });
    }
    // ********************************************
    // Does the same as "ToString()", above, but replaces
    // all "<" and ">" charcters with their "escaped"
    // version
    public override string ToStringWithEscapedTags() {
      return this.ToString();
    }
  }
