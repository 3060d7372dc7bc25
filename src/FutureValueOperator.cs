/*
 * Computes a future value from a rate, a period count and a payment, with an optional present
 * value and an optional payment-timing flag. Result reads three to five operands, fills the absent
 * ones with zero, and picks between the compound formula and a linear formula for a zero rate. The
 * two text methods have matching branches for each operand count, from zero to five. The lower
 * counts emit fixed placeholder text for the arguments not yet supplied.
 */
using System;
using System.Text;
using CalcEnginePlus;

  internal sealed class FutureValueOperator : Operator {
    // ********************************************
    public FutureValueOperator() {
      // Three operands are required (rate, periods, payment), and up to two more (present value,
      // type) are optional.
      this.minArgs = 3;
      this.maxArgs = 5;
      this.precedence = 100;
    }
    public override double Result {
      get {
        // Be sure this op matches our minimum and maximum range.
        if (!ClearErrorAndCheckArgCounts())
          return double.NaN;

        // Operand errors are not collected here. A NaN operand simply flows through the arithmetic
        // and makes the result NaN, with no message appended to ErrorMessage.
        double iRate = this.operandList[0].Result;
        double iNPer = this.operandList[1].Result;
        double iPmt = this.operandList[2].Result;
        // Present value and type default to 0 when their operands are absent, so a three-operand
        // call treats payments as made with no starting balance.
        double iPV = 0;
        double iType = 0;
        if (this.operandList.Count >= 4)
          iPV = this.operandList[3].Result;
        // Type is rounded with Math.Round, which rounds halves to even: 0.6 becomes 1, but 0.5
        // becomes 0. A value of 1 multiplies the payment term by (1 + rate), and 0 leaves it
        // unchanged.
        if (this.operandList.Count == 5)
          iType = Math.Round(this.operandList[4].Result);

        double dRval = 0;
        // Compound case, for example rate 0.1, periods 2, payment -100, PV 0, type 0: (1.1)^2 =
        // 1.21, so the annuity factor is 0.21 / 0.1 = 2.1, and the result is -(-100 * 1 * 2.1) =
        // 210. The zero-rate branch exists because this factor divides by the rate.
        if (iRate != 0)
          dRval = (-iPV * Math.Pow(1 + iRate, iNPer)) - (iPmt * (1 + iRate * iType) * ((Math.Pow(1 + iRate, iNPer) - 1) / iRate));
        else
          dRval = -iPmt * iNPer - iPV;


        return dRval;
      }
    }
    // **************
    public override string ToString() {
      // The placeholder returned here is used when no operands have been attached.
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 70, 86, 40, 124, 65, 35, 32, 84, 105, 109, 101, 95, 73, 110, 116, 101, 114, 118, 97, 108, 95, 45, 95, 82, 97, 116, 101, 35, 124, 41 });
      }

      // Counts 1 and 2 are below minArgs, so the known operands are followed by fixed placeholder
      // text for the missing ones instead of a closing list.
      if (1 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 70, 86, 40 }) + this.operandList[0].ToString() + Encoding.UTF8.GetString(new byte[] { 32, 124, 65, 35, 32, 82, 97, 116, 101, 35, 124, 41 });
      }

      if (2 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 70, 86, 40 }) + this.operandList[0].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32, 124, 66, 35, 32, 78, 80, 101, 114, 124, 41 });
      }

      if (3 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 70, 86, 40 }) + this.operandList[0].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[2].ToString() + Encoding.UTF8.GetString(new byte[] { 41 });
      }

      if (4 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 70, 86, 40 }) + this.operandList[0].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[2].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[3].ToString() + Encoding.UTF8.GetString(new byte[] { 41 });
      }

      // This final return covers the five-operand case and reads operands 0 through 4 only.
      return Encoding.UTF8.GetString(new byte[] { 70, 86, 40 }) + this.operandList[0].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[2].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[3].ToString() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[4].ToString() + Encoding.UTF8.GetString(new byte[] { 41 });
    }

    // ********************************************
    // Does the same as "ToString()", above, but replaces
    // all "<" and ">" charcters with their "escaped"
    // version
    public override string ToStringWithEscapedTags() {
      // This mirrors ToString branch for branch, with each operand rendered through
      // ToStringWithEscapedTags.
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 70, 86, 40, 124, 65, 35, 32, 84, 105, 109, 101, 95, 73, 110, 116, 101, 114, 118, 97, 108, 95, 45, 95, 82, 97, 116, 101, 35, 124, 41 });
      }

      if (1 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 70, 86, 40 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 32, 124, 65, 35, 32, 82, 97, 116, 101, 35, 124, 41 });
      }

      if (2 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 70, 86, 40 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32, 124, 66, 35, 32, 78, 80, 101, 114, 124, 41 });
      }

      if (3 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 70, 86, 40 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[2].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 41 });
      }

      if (4 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 70, 86, 40 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[2].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[3].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 41 });
      }

      return Encoding.UTF8.GetString(new byte[] { 70, 86, 40 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[1].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[2].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[3].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 44, 32 }) + this.operandList[4].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 41 });
    }
  }
