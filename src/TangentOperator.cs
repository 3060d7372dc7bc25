/*
 * Returns the tangent of its single operand and prints itself back as Tan(...) formula text.
 */
using System;
using CalcEnginePlus;

internal sealed class TangentOperator : Operator    // Tangens function
{
    public TangentOperator() { minArgs = 1; maxArgs = 1; precedence = 100; }
    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double d = operandList[0].Result;
            if (double.IsNaN(d))
                ErrorMessage += operandList[0].ErrorMessage;
            // Math.Tan takes radians, so an operand of pi/4 gives about 1; a NaN operand returns
            // NaN once its error text has been appended.
            return Math.Tan(d);
        }
    }
    public override string ToString()
    {
        return operandList.Count == 0 ? "Tan()<ARGERR>" : "Tan(" + operandList[0] + ")";
    }
    public override string ToStringWithEscapedTags()
    {
        return operandList.Count == 0 ? "Tan()<ARGERR>" : "Tan(" + operandList[0].ToStringWithEscapedTags() + ")";
    }
};
