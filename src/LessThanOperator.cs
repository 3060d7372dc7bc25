/*
 * Implements strict less-than for the calculator, both as direct evaluation and as a LINQ
 * expression tree. Result evaluates both operands, merges their error messages if either is NaN,
 * and otherwise returns 1 when the first is smaller and 0 when it is not. BuildExpression rejects
 * CustomFunction operands, builds each child expression from the shared parameter table, aligns
 * their types, and combines them with Expression.LessThan. The two text methods render the same
 * shapes, one with escaped tags.
 */
using System;

using System.Collections.Generic;

using System.Text;
using CalcEnginePlus;



  internal sealed class LessThanOperator : Operator {
    // ********************************************
    public LessThanOperator() {
      // Both operands are required. Precedence 10 is below the function operators, and the result
      // is flagged as boolean.
      this.minArgs = 2;
      this.maxArgs = 2;
      this.precedence = 10;
      this.IsBooleanOperator = true;
    }
    public override double Result {
      get {
        // Be sure this op matches our minimum and maximum range.
        if (!ClearErrorAndCheckArgCounts())
          return double.NaN;

        // Both sides are read before the NaN test, so a failure on each side contributes its own
        // message.
        double o1 = this.operandList[0].Result;
        double o2 = this.operandList[1].Result;
        if (double.IsNaN(o1) || double.IsNaN(o2)) {
          string ec = String.Empty;
          if (double.IsNaN(o1)) {
            this.ErrorMessage += ec + this.operandList[0].ErrorMessage;
            // The separator is set only after the first message, so a second message, when
            // present, is joined to it and a lone message has no leading separator.
            ec = Encoding.UTF8.GetString(new byte[] { 44, 32 });
          }
          if (double.IsNaN(o2)) {
            this.ErrorMessage += ec + this.operandList[1].ErrorMessage;
          }

          return double.NaN;
        }

        // Equal operands give 0 here, for example 3 < 3 is 0, whereas the less-or-equal operator
        // returns 1 for them.
        return o1 < o2 ? 1 : 0;
      }
    }

    /// <summary>
    /// Returns null without throwing when the operand count check fails.
    /// </summary>
    internal override System.Linq.Expressions.Expression BuildExpression(Dictionary<string, System.Linq.Expressions.ParameterExpression> parameterExpressionTable) {
      // Be sure this op matches our minimum and maximum range.
      if (!ClearErrorAndCheckArgCounts())
        return null;

      Operand o1 = this.operandList[0];
      Operand o2 = this.operandList[1];

      // Each operand is checked separately, so the exception names whichever side is a
      // CustomFunction, starting with the left one.
      if (o1 is CustomFunction)
        throw new CalcEngineException(Encoding.UTF8.GetString(new byte[] { 79, 112, 101, 114, 97, 110, 100, 32 }) + o1 + Encoding.UTF8.GetString(new byte[] { 32, 100, 111, 101, 115, 32, 110, 111, 116, 32, 105, 109, 112, 108, 101, 109, 101, 110, 116, 32, 71, 101, 116, 69, 120, 112, 114, 101, 115, 115, 105, 111, 110 }));
      if (o2 is CustomFunction)
        throw new CalcEngineException(Encoding.UTF8.GetString(new byte[] { 79, 112, 101, 114, 97, 110, 100, 32 }) + o2 + Encoding.UTF8.GetString(new byte[] { 32, 100, 111, 101, 115, 32, 110, 111, 116, 32, 105, 109, 112, 108, 101, 109, 101, 110, 116, 32, 71, 101, 116, 69, 120, 112, 114, 101, 115, 115, 105, 111, 110 }));

      // Get the expressions
      System.Linq.Expressions.Expression oe1 = o1.BuildExpression(parameterExpressionTable);
      System.Linq.Expressions.Expression oe2 = o2.BuildExpression(parameterExpressionTable);

      // Operand classes could return different types, so we
      // need to be sure they match. The tricky part is, return
      // types may not be implicitly convertible. This class will
      // support a restricted set of types known to be implicitly
      // convertible

      this.AlignParameters(ref oe1, ref oe2);

      // AlignParameters may replace oe1 or oe2 through the ref arguments, so the expressions used
      // here are the aligned ones, not the ones built above.
      return System.Linq.Expressions.Expression.LessThan(oe1, oe2);
    }


    // ***************
    public override string ToString() {
      // An empty operand list yields a fixed placeholder string.
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 84, 79, 68, 79, 95, 76, 101, 115, 115, 84, 104, 97, 110, 124, 65, 35, 32, 79, 112, 101, 114, 97, 110, 100, 35, 124, 41 });
      }

      // One operand renders a partial form. Any other count renders operands 0 and 1 around a
      // fixed infix separator.
      if (1 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 40, 95, 60, 32 }) + this.operandList[0] + Encoding.UTF8.GetString(new byte[] { 41 });
      } else {
        return Encoding.UTF8.GetString(new byte[] { 40 }) + this.operandList[0] + Encoding.UTF8.GetString(new byte[] { 32, 60, 32 }) + this.operandList[1] + Encoding.UTF8.GetString(new byte[] { 41 });
      }
    }

    // ********************************************
    // Does the same as "ToString()", above, but replaces
    // all "<" and ">" charcters with their "escaped"
    // version
    public override string ToStringWithEscapedTags() {
      if (this.operandList.Count == 0) {
        return Encoding.UTF8.GetString(new byte[] { 84, 79, 68, 79, 95, 76, 101, 115, 115, 84, 104, 97, 110, 124, 65, 35, 32, 79, 112, 101, 114, 97, 110, 100, 35, 124, 41 });
      }

      if (1 == this.operandList.Count) {
        return Encoding.UTF8.GetString(new byte[] { 40, 95, 60, 32 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 41 });
      } else {
        return Encoding.UTF8.GetString(new byte[] { 40 }) + this.operandList[0].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 32, 60, 32 }) + this.operandList[1].ToStringWithEscapedTags() + Encoding.UTF8.GetString(new byte[] { 41 });
      }
    }
  }
