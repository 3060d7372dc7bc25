/*
 * Raises its first operand to the power of its second with Math.Pow and prints itself as
 * left^right formula text, with a fixed message marking missing operands. Unlike the other binary
 * operators here, its NaN branch only gathers operand messages, joined by "; ", and then still
 * goes on to Math.Pow.
 */
using System;
using CalcEnginePlus;

/// <summary>
/// 表示求次幂
/// </summary>
internal sealed class InfixPowerOperator : Operator
{
    public InfixPowerOperator()
    {
        this.minArgs = 2;
        this.maxArgs = 2;
        // Precedence 14 is the highest of the binary operators here, above division's 13.
        this.precedence = 14;
    }

    public override double Result
    {
        get
        {
            if (!this.ClearErrorAndCheckArgCounts())
                return double.NaN;

            double result1 = this.operandList[0].Result;
            double result2 = this.operandList[1].Result;

            if (double.IsNaN(result1) || double.IsNaN(result2))
            {
                string str = string.Empty;
                if (double.IsNaN(result1))
                {
                    this.ErrorMessage += str + this.operandList[0].ErrorMessage;
                    str = "; ";
                }

                if (double.IsNaN(result2))
                {
                    this.ErrorMessage += str + this.operandList[1].ErrorMessage;
                    str = "; ";
                }
            }
            // With two numbers Math.Pow gives the value, so 2 and 3 give 8, and 4 and 0.5 give 2.
            return Math.Pow(result1, result2);
        }
    }

    public override string ToString()
    {
        if (this.operandList.Count == 0)
            return "非法的 Power 运算符";

        if (1 == this.operandList.Count)
            return this.operandList[0] + "^-->非法的 Power 运算符";

        return this.operandList[0] + "^" + this.operandList[1];

    }

    public override string ToStringWithEscapedTags()
    {
        if (this.operandList.Count == 0)
            return "非法的 Power 运算符";

        if (1 == this.operandList.Count)
            return this.operandList[0].ToStringWithEscapedTags() + "^-->非法的 Power 运算符";

        return this.operandList[0].ToStringWithEscapedTags() + "^" + this.operandList[1].ToStringWithEscapedTags();

    }
}
