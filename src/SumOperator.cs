/*
 * Adds up one to a thousand operands. Result iterates them in order, accumulating finite values
 * and appending the error text of each NaN operand. A recorded error then forces the whole result
 * to NaN. The text methods list the operands after a fixed prefix, separated the same way as the
 * minimum operator's.
 */
using System;
using System.Text;
using CalcEnginePlus;

  internal sealed class SumOperator : Operator {
    // ********************************************
    public SumOperator() {
      minArgs = 1;
      maxArgs = 1000;
      precedence = 100;
    }
    public override double Result {
      get {
        // Be sure this op matches our minimum and maximum range.
        if (!ClearErrorAndCheckArgCounts())
          return double.NaN;

        // The running total starts at 0. Operands 1, 2 and 3 give 6.
        double r = 0;                                   // Result
        string ec = String.Empty;                       // Error comma
        for (int i = 0; i < this.operandList.Count; i++) {
          double o = operandList[i].Result;
          // A NaN operand is excluded from the total, but its message is still appended, so later
          // operands continue to be evaluated and reported.
          if (Double.IsNaN(o)) {
            this.ErrorMessage += ec + this.operandList[i].ErrorMessage;
            ec = Encoding.UTF8.GetString(new byte[] { 44, 32, 44, 32, 44, 32, 44, 32 });
          } else {
            r += o;
          }
        }

        // If we're NOT ok, we need to make sure the result
        // returned to the caller is a NaN
        if (this.HasError)
          r = double.NaN;

        // The total is returned only when HasError is false. Otherwise the NaN assigned above
        // replaces it.
        return r;
      }
    }
    // ********************************************
    public override string ToString() {
      if (this.operandList.Count == 0) {
        // With no operands, a fixed string is returned.
        return Encoding.UTF8.GetString(new byte[] { 40, 41 });
      }

      if (1 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 40, 83, 117, 109, 32 }) + this.operandList[0] + Encoding.UTF8.GetString(new byte[] { 41 });
      } else {
        // The first operand gets no separator and each later one is preceded by it, then a closing
        // ')' ends the text.
        StringBuilder buf = new StringBuilder(Encoding.UTF8.GetString(new byte[] { 40, 83, 117, 109, 32 }));
        string sep = String.Empty;
        for (int i = 0; i < this.operandList.Count; i++) {
          buf.Append(sep + this.operandList[i]);
          sep = Encoding.UTF8.GetString(new byte[] { 44, 32 });
        }

        buf.Append(')');

        return buf.ToString();
      }
    }

    // ********************************************
    // Does the same as "ToString()", above, but replaces
    // all "<" and ">" charcters with their "escaped"
    // version
    public override string ToStringWithEscapedTags() {
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 40, 41 });
      }

      if (1 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 40, 83, 117, 109, 32 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 41 });
      } else {
        StringBuilder buf = new StringBuilder(Encoding.UTF8.GetString(new byte[] { 40, 83, 117, 109, 32 }));
        string sep = String.Empty;
        for (int i = 0; i < this.operandList.Count; i++) {
          buf.Append(sep + this.operandList[i].ToStringWithEscapedTags());
          sep = Encoding.UTF8.GetString(new byte[] { 44, 32 });
        }

        buf.Append(')');

        return buf.ToString();
      }
    }
  }
