/*
 * Returns the cosine of its single operand, taken in radians by Math.Cos, and renders itself as
 * formula text.
 */
using System;
using CalcEnginePlus;

/// <summary>
/// Cosine of its argument.
/// </summary>
internal sealed class CosineOperator : Operator
{
    public CosineOperator()
    {
        minArgs = 1L;
        maxArgs = 1L;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double value = operandList[0].Result;
            // Math.Cos keeps NaN as NaN, so only the operand's error text is copied up; Cos(0)
            // gives 1.
            if (double.IsNaN(value))
                ErrorMessage += operandList[0].ErrorMessage;

            return Math.Cos(value);
        }
    }

    public override string ToString()
    {
        // No operands gives a separate fixed text instead of a call with an argument.
        if (operandList.Count == 0)
            return ResourceStrings.io(1745994611);

        return ResourceStrings.io(1745994525) + operandList[0] + ResourceStrings.io(1745993972);
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745994611);

        return ResourceStrings.io(1745994525) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);
    }
}
