/*
 * Builds a calendar date from year, month and day operands, with an optional fourth operand
 * choosing the DateTimeKind. GetDateTime evaluates the operands, collects error messages from any
 * that are NaN, and constructs a midnight DateTime. DateTime.MinValue serves as its failure
 * marker. Result turns that date into an OLE Automation number, or NaN for the marker. The text
 * methods show placeholders for missing arguments and, with four operands, evaluate the zone
 * operand to choose its label.
 */
using System;
using System.Text;
using CalcEnginePlus;

  internal sealed class MakeDateOperator : DateOperator {
    // ********************************************
    public MakeDateOperator() {
      // Year, month and day are required, and the zone operand is optional.
      this.minArgs = 3;
      this.maxArgs = 4;
      this.precedence = 100;
    }
    public override DateTime GetDateTime() {
      // Be sure this op matches our minimum and maximum range.
      if (!ClearErrorAndCheckArgCounts())
        return DateTime.MinValue;

      double iYear = this.operandList[0].Result;
      double iMonth = this.operandList[1].Result;
      double iDay = this.operandList[2].Result;
      // Any zone value other than exactly 1.0, including this default of 2, leaves the kind as
      // Utc.
      double iTimeZone = 2;      // Default to GMT
      DateTimeKind eTimeZone = DateTimeKind.Utc;
      if (this.operandList.Count >= 4)
        iTimeZone = this.operandList[3].Result;

      // iTimeZone can only be NaN when a fourth operand was read, because the default is 2. This
      // keeps the operandList[3] access below in range.
      if (double.IsNaN(iYear) || double.IsNaN(iMonth) || double.IsNaN(iDay) || double.IsNaN(iTimeZone)) {
        string ec = String.Empty;
        // Each failing operand appends its message, preceded by the separator when an earlier one
        // already failed. For example, a NaN month and a NaN day give the month message, the
        // separator, then the day message.
        if (double.IsNaN(iYear)) {
          this.ErrorMessage += ec + this.operandList[0].ErrorMessage;
          ec = Encoding.UTF8.GetString(new byte[] { 44, 32 });
        }
        if (double.IsNaN(iMonth)) {
          this.ErrorMessage += ec + this.operandList[1].ErrorMessage;
          ec = Encoding.UTF8.GetString(new byte[] { 44, 32 });
        }
        if (double.IsNaN(iDay)) {
          this.ErrorMessage += ec + this.operandList[2].ErrorMessage;
          ec = Encoding.UTF8.GetString(new byte[] { 44, 32 });
        }
        if (double.IsNaN(iTimeZone)) {
          this.ErrorMessage += ec + this.operandList[3].ErrorMessage;
          ec = Encoding.UTF8.GetString(new byte[] { 44, 32 });
        }

        // MinValue signals failure to callers, and Result maps it to NaN.
        return DateTime.MinValue;
      }

      // This is an exact comparison, so 0.9 or 1.1 still produces a Utc date.
      if (1.0 == iTimeZone)
        eTimeZone = DateTimeKind.Local;

      // Convert.ToInt32 rounds to the nearest integer, with halves going to even: day 2.5 becomes
      // 2 and 3.5 becomes 4. Month 13, or day 31 in a 30-day month, makes the DateTime constructor
      // throw.
      try {
        return new DateTime(Convert.ToInt32(iYear), Convert.ToInt32(iMonth), Convert.ToInt32(iDay), 0, 0, 0, eTimeZone);
      } catch (Exception ex) {
        // This assignment replaces any existing ErrorMessage text with the exception message,
        // instead of appending to it.
        ErrorMessage = ex.Message;
        return DateTime.MinValue;
      }
    }

    public override double Result {
      get {
        DateTime d = this.GetDateTime();
        // A genuinely computed date never equals MinValue here, because year 1 month 1 day 1 with
        // Utc kind compares equal to it only by ticks. Such an input is therefore treated as an
        // error too.
        if (DateTime.MinValue == d)
          return double.NaN;

        // ToOADate expresses the date as a fractional day count, which is the numeric form the
        // other operators consume.
        return d.ToOADate();
      }
    }
    // **************
    public override string ToString() {
      // Counts below three append fixed placeholder text for each argument still missing.
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 68, 97, 116, 101, 40, 124, 65, 35, 32, 89, 101, 97, 114, 35, 44, 32, 124, 66, 35, 32, 77, 111, 110, 116, 104, 35, 44, 32, 124, 67, 35, 32, 68, 97, 121, 35, 44, 32, 124, 68, 35, 32, 84, 105, 109, 101, 122, 111, 110, 101, 35, 124, 41 });
      } else if (1 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 68, 97, 116, 101, 40 }) + this.operandList[0].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32, 124, 66, 35, 32, 77, 111, 110, 116, 104, 35, 44, 32, 124, 67, 35, 32, 68, 97, 121, 35, 41 });
      } else if (2 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 68, 97, 116, 101, 40 }) + this.operandList[0].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32, 124, 67, 35, 32, 68, 97, 121, 35, 41 });
      } else if (3 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 68, 97, 116, 101, 40 }) + this.operandList[0].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[2].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32, 124, 68, 35, 32, 84, 105, 109, 101, 122, 111, 110, 101, 35, 41 });
      }

      // This evaluates the zone operand during formatting. It rounds the value first, so 0.6
      // rounds to 1 and selects the second label. Any other rounded value keeps the first label.
      double z = Math.Round(this.operandList[3].Result);
      string zone = Encoding.UTF8.GetString(new byte[] { 85, 84, 67 });
      if (1 == z)
        zone = Encoding.UTF8.GetString(new byte[] { 108, 111, 99, 97, 108 });

      return Encoding.UTF8.GetString(new byte[] { 68, 97, 116, 101, 40 }) + this.operandList[0].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[2].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + zone + Encoding.UTF8.GetString(new byte[] { 41 });
    }

    // ********************************************
    // Does the same as "ToString()", above, but replaces
    // all "<" and ">" charcters with their "escaped"
    // version
    public override string ToStringWithEscapedTags() {
      // This mirrors ToString, including the evaluation of the zone operand, with operands
      // rendered through ToStringWithEscapedTags.
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 68, 97, 116, 101, 40, 124, 65, 35, 32, 89, 101, 97, 114, 35, 44, 32, 124, 66, 35, 32, 77, 111, 110, 116, 104, 35, 44, 32, 124, 67, 35, 32, 68, 97, 121, 35, 44, 32, 124, 68, 35, 32, 84, 105, 109, 101, 122, 111, 110, 101, 35, 124, 41 });
      } else if (1 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 68, 97, 116, 101, 40 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32, 124, 66, 35, 32, 77, 111, 110, 116, 104, 35, 44, 32, 124, 67, 35, 32, 68, 97, 121, 35, 41 });
      } else if (2 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 68, 97, 116, 101, 40 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32, 124, 67, 35, 32, 68, 97, 121, 35, 41 });
      } else if (3 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 68, 97, 116, 101, 40 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[2].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32, 124, 68, 35, 32, 84, 105, 109, 101, 122, 111, 110, 101, 35, 41 });
      }

      double z = Math.Round(this.operandList[3].Result);
      string zone = Encoding.UTF8.GetString(new byte[] { 85, 84, 67 });
      if (1 == z)
        zone = Encoding.UTF8.GetString(new byte[] { 108, 111, 99, 97, 108 });

      return Encoding.UTF8.GetString(new byte[] { 68, 97, 116, 101, 40 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[2].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + zone + Encoding.UTF8.GetString(new byte[] { 41 });
    }
  }
