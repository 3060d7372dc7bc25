/*
 * Computes the sine of its single operand and renders the call as Sin(...) formula text.
 */
using System;
using CalcEnginePlus;

/// <summary>
/// Sin 三角函数
/// </summary>
internal sealed class SineOperator : Operator
{
    public SineOperator()
    {
        this.minArgs = 1;
        this.maxArgs = 1;
        this.precedence = 100;
    }
    public override double Result
    {
        get
        {
            if (!this.ClearErrorAndCheckArgCounts())
                return double.NaN;

            double result = this.operandList[0].Result;
            if (double.IsNaN(result))
                this.ErrorMessage += this.operandList[0].ErrorMessage;

            // Math.Sin works in radians, so Sin(0) is 0 and Sin(π/2) is 1. NaN or infinite input
            // gives NaN, but only a NaN operand adds its error text.
            return Math.Sin(result);
        }
    }

    public override string ToString()
    {
        // With no operand attached, fixed text marking the operator as invalid is returned.
        if (this.operandList.Count == 0)
            return "非法的 Sin 运算符";
        return "Sin(" + this.operandList[0] + ")";

    }
    public override string ToStringWithEscapedTags()
    {
        if (this.operandList.Count == 0)
            return "非法的 Sin 运算符";
        return "Sin(" + this.operandList[0].ToStringWithEscapedTags() + ")";

    }
}
