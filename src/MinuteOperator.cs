/*
 * Extracts the minute component from a single date operand. Result converts the operand through
 * ConvertOperandToDateTime, treats DateTime.MinValue as a conversion failure, and otherwise
 * returns the minute as a double. The text methods show a placeholder when no operand is attached
 * yet.
 */
using System;
using System.Text;
using CalcEnginePlus;

  internal sealed class MinuteOperator : Operator {
    // ***********************************************
    public MinuteOperator() {
      this.minArgs = 1;
      this.maxArgs = 1;
      this.precedence = 100;
    }
    public override double Result {
      get {
        // Be sure this op matches our minimum and maximum range.
        if (!ClearErrorAndCheckArgCounts())
          return double.NaN;

        // DateTime.MinValue is the failure marker from the conversion, so a date at exactly that
        // instant also yields NaN.
        DateTime d = this.ConvertOperandToDateTime(this.operandList[0]);
        if (d == DateTime.MinValue)
          return double.NaN;

        // The minute is always in the range 0 to 59. For example, 14:07 gives 7, and the hour and
        // seconds are ignored.
        return d.Minute;
      }
    }

    // ***********************************************
    public override string ToString() {
      // With no operand, a fixed placeholder is returned, so operandList[0] is not indexed.
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 77, 105, 110, 117, 116, 101, 40, 124, 65, 35, 32, 68, 97, 116, 101, 84, 105, 109, 101, 35, 124, 41 });
      } else {
        return Encoding.UTF8.GetString(new byte[] { 77, 105, 110, 117, 116, 101, 40 }) + this.operandList[0] + Encoding.UTF8.GetString(new byte[] { 41 });
      }
    }

    // ********************************************
    // Does the same as "ToString()", above, but replaces
    // all "<" and ">" charcters with their "escaped"
    // version
    public override string ToStringWithEscapedTags() {
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 77, 105, 110, 117, 116, 101, 40, 124, 65, 35, 32, 68, 97, 116, 101, 84, 105, 109, 101, 35, 124, 41 });
      } else {
        return Encoding.UTF8.GetString(new byte[] { 77, 105, 110, 117, 116, 101, 40 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 41 });
      }
    }
  }
