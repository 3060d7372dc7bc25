/*
 * Takes the square root of its single operand and prints itself back as Sqrt(...) formula text.
 */
using System;
using CalcEnginePlus;

internal sealed class SquareRootOperator : Operator    // Square root function
{
    public SquareRootOperator() { minArgs = 1; maxArgs = 1; precedence = 100; }
    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double d = operandList[0].Result;
            if (double.IsNaN(d))
                ErrorMessage += operandList[0].ErrorMessage;
            // Sqrt(9) gives 3; a negative operand such as -4 yields NaN from Math.Sqrt, and a NaN
            // operand returns NaN after its error text is appended.
            return Math.Sqrt(d);
        }
    }
    public override string ToString()
    {
        return operandList.Count == 0 ? "Sqrt()<ARGERR>" : "Sqrt(" + operandList[0].ToString() + ")";
    }
    public override string ToStringWithEscapedTags()
    {
        return operandList.Count == 0 ? "Sqrt()<ARGERR>" : "Sqrt(" + operandList[0].ToStringWithEscapedTags() + ")";
    }
};
