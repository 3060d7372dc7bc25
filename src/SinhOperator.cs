/*
 * Computes the hyperbolic sine of one operand. Result checks the argument count, evaluates the
 * operand, appends the operand's error text if it is NaN, and returns Math.Sinh of the value. The
 * text methods render a placeholder with no operand, or the function wrapped around the operand's
 * own text.
 */
using System;
using System.Text;
using CalcEnginePlus;

  internal sealed class SinhOperator : Operator {
    // ***********************************************
    public SinhOperator() {
      this.minArgs = 1;
      this.maxArgs = 1;
      this.precedence = 100;
    }
    public override double Result {
      get {
        // Be sure this op matches our minimum and maximum range.
        if (!ClearErrorAndCheckArgCounts())
          return double.NaN;

        // NaN is still passed on to Math.Sinh, which returns NaN, so the appended message travels
        // with a NaN result.
        double d = this.operandList[0].Result;
        if (double.IsNaN(d))
          this.ErrorMessage += this.operandList[0].ErrorMessage;

        // Math.Sinh overflows to positive or negative infinity for large inputs, roughly beyond
        // ±710, without recording any error message.
        return Math.Sinh(d);
      }
    }

    // ***********************************************
    public override string ToString() {
      // An empty operand list returns a fixed placeholder instead of indexing operandList.
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 83, 73, 78, 72, 40, 124, 65, 35, 32, 78, 117, 109, 101, 114, 105, 99, 124, 41 });
      } else {
        return Encoding.UTF8.GetString(new byte[] { 83, 73, 78, 72, 40 }) + this.operandList[0].ToString() + Encoding.UTF8.GetString(new byte[] { 41 });
      }
    }
    // ********************************************
    // Does the same as "ToString()", above, but replaces
    // all "<" and ">" charcters with their "escaped"
    // version
    public override string ToStringWithEscapedTags() {
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 83, 73, 78, 72, 40, 124, 65, 35, 32, 78, 117, 109, 101, 114, 105, 99, 124, 41 });
      } else {
        return Encoding.UTF8.GetString(new byte[] { 83, 73, 78, 72, 40 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 41 });
      }
    }
  }
