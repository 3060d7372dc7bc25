/*
 * Computes the arcsine of a single operand as a double and renders the operator as text, once
 * plainly and once with escaped tags. Result checks the argument count, reads the operand, adds
 * the operand's error text when it comes back NaN, and passes the value to Math.Asin.
 */
using System;
using System.Text;
using CalcEnginePlus;

  internal sealed class AsinOperator : Operator {
    // ***********************************************
    public AsinOperator() {
      // Exactly one operand is accepted, and precedence 100 matches the other function-style
      // operators in this document.
      this.minArgs = 1;
      this.maxArgs = 1;
      this.precedence = 100;
    }
    public override double Result {
      get {
        // Be sure this op matches our minimum and maximum range.
        if (!ClearErrorAndCheckArgCounts())
          return double.NaN;

        // Math.Asin itself returns NaN for inputs outside -1..1, but error text is appended only
        // when the operand's own result is NaN.
        double value = this.operandList[0].Result;
        if (double.IsNaN(value))
          this.ErrorMessage += this.operandList[0].ErrorMessage;

        return Math.Asin(value);
      }
    }

    // ***********************************************
    public override string ToString() {
      // With no operand yet, a fixed resource string is returned so that operandList[0] is never
      // indexed on an empty list.
      if (this.operandList.Count == 0) {
        return ResourceStrings.io(1745993964);
      } else {
        return ResourceStrings.io(1745993869) + this.operandList[0].ToString() + Encoding.UTF8.GetString(new byte[] { 41 });
      }
    }
    // ********************************************
    // Does the same as "ToString()", above, but replaces
    // all "<" and ">" charcters with their "escaped"
    // version
    public override string ToStringWithEscapedTags() {
      if (this.operandList.Count == 0) {
        return ResourceStrings.io(1745993964);
      } else {
        return ResourceStrings.io(1745993869) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 41 });
      }
    }
  }
