/*
 * Combines two numeric operands with a bitwise OR after converting each to an int, and renders
 * itself as formula text. A NaN on either side skips the OR; the error texts of the failing sides
 * are joined and NaN is returned. Text output has separate forms for zero, one and two operands,
 * built from UTF-8 byte arrays decoded at run time.
 */
using System;
using System.Text;
using CalcEnginePlus;

  internal sealed class BitwiseOrOperator : Operator {
    // ********************************************
    public BitwiseOrOperator() {
      this.minArgs = 2;
      this.maxArgs = 2;
      // Precedence 6 is below the 12 of the addition operator, so an OR binds more loosely than
      // addition.
      this.precedence = 6;
    }
    public override double Result {
      get {
        // Be sure this op matches our minimum and maximum range.
        if (!ClearErrorAndCheckArgCounts())
          return double.NaN;

        double o1 = this.operandList[0].Result;
        double o2 = this.operandList[1].Result;
        if (Double.IsNaN(o1) || Double.IsNaN(o2)) {
          // ec stays empty until the first message is written, so one failing side gets no leading
          // separator and two failing sides get one between them.
          string ec = String.Empty;
          if (double.IsNaN(o1)) {
            this.ErrorMessage += ec + this.operandList[0].ErrorMessage;
            ec = Encoding.UTF8.GetString(new byte[] { 44, 32 });
          }
          if (double.IsNaN(o2)) {
            this.ErrorMessage += ec + this.operandList[1].ErrorMessage;
          }

          return double.NaN;
        }

        // Convert.ToInt32 rounds to the nearest integer with halves going to even, and throws
        // OverflowException outside the Int32 range. Example: 4.6 and 2 become 5 and 2, and 5 | 2
        // is 7.
        int iOp1 = Convert.ToInt32(o1);
        int iOp2 = Convert.ToInt32(o2);

        // The int result widens to double implicitly; negative inputs are combined in two's
        // complement.
        return iOp1 | iOp2;
      }
    }

    // ***************
    public override string ToString() {
      // No operands gives a fixed text with no operand in it.
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 84, 79, 68, 79, 95, 66, 105, 116, 119, 105, 115, 101, 95, 79, 82, 124, 65, 35, 32, 79, 112, 101, 114, 97, 110, 100, 35, 124, 41 });
      }

      if (1 == this.operandList.Count) {
        // With only the left operand, the text holds that operand and a closing piece but no right
        // side.
        return Encoding.UTF8.GetString(new byte[] { 40, 124 }) + this.operandList[0].ToString() + Encoding.UTF8.GetString(new byte[] { 41 });
      }

      // if we get here, the operator count was 2
      return Encoding.UTF8.GetString(new byte[] { 40, 124 }) + this.operandList[0].ToString() + Encoding.UTF8.GetString(new byte[] { 32, 32, 124, 32, 41, 32 }) + this.operandList[1].ToString() + Encoding.UTF8.GetString(new byte[] { 41 });
    }

    // ********************************************
    // Does the same as "ToString()", above, but replaces
    // all "<" and ">" charcters with their "escaped"
    // version
    public override string ToStringWithEscapedTags() {
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 84, 79, 68, 79, 95, 66, 105, 116, 119, 105, 115, 101, 95, 79, 82, 124, 65, 35, 32, 79, 112, 101, 114, 97, 110, 100, 35, 124, 41 });
      }

      if (1 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 40, 124 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 41 });
      }

      // if we get here, the operator count was 2
      return Encoding.UTF8.GetString(new byte[] { 40, 124 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 32, 32, 124, 32, 41, 32 }) + this.operandList[1].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 41 });
    }
  }
