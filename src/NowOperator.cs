/*
 * Reports the current clock time, with an optional operand choosing between local time and UTC.
 * GetDateTime reads that operand and picks DateTime.Now or DateTime.UtcNow. Result converts the
 * returned date to its OLE Automation number. Each call reads the clock afresh, so repeated
 * evaluations give different values.
 */
using System;
using System.Text;
using CalcEnginePlus;

  internal sealed class NowOperator : DateOperator {
    // ********************************************
    public NowOperator() {
      // Zero operands are allowed, and then local time is used.
      this.minArgs = 0;
      this.maxArgs = 1;
      this.precedence = 100;
    }
    public override DateTime GetDateTime() {
      // Be sure this op matches our minimum and maximum range.
      if (!ClearErrorAndCheckArgCounts())
        return DateTime.MinValue;

      // Local time is the default when no operand is given.
      double iTimeZone = 1;       // Default to Local
      if (1 == this.operandList.Count)
        iTimeZone = this.operandList[0].Result;

      // This is an exact match. Only a result of exactly 1.0 gives local time, while any other
      // value, NaN included, gives UTC.
      if (iTimeZone == 1.0)
        return DateTime.Now;

      return DateTime.UtcNow;
    }

    public override double Result {
      get {
        // No NaN mapping is applied here. Whatever GetDateTime returns is converted directly with
        // ToOADate.
        return this.GetDateTime().ToOADate();
      }
    }

    // ****************
    public override string ToString() {
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 78, 111, 119, 40, 124, 65, 35, 32, 84, 105, 109, 101, 122, 111, 110, 101, 35, 124, 41 });
      } else {
        return Encoding.UTF8.GetString(new byte[] { 78, 111, 119, 40 }) + this.operandList[0] + Encoding.UTF8.GetString(new byte[] { 41 });
      }
    }

    // ********************************************
    // Does the same as "ToString()", above, but replaces
    // all "<" and ">" charcters with their "escaped"
    // version
    public override string ToStringWithEscapedTags() {
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 78, 111, 119, 40, 124, 65, 35, 32, 84, 105, 109, 101, 122, 111, 110, 101, 35, 124, 41 });
      } else {
        return Encoding.UTF8.GetString(new byte[] { 78, 111, 119, 40 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 41 });
      }
    }
  }
