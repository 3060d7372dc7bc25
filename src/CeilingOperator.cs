/*
 * Rounds its single operand up to a whole number and prints itself back as Ceiling(...) formula
 * text.
 */
using System;
using CalcEnginePlus;

internal sealed class CeilingOperator : Operator    // Ceiling (round up) function
{
    public CeilingOperator() { minArgs = 1; maxArgs = 1; precedence = 100; }
    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double d = operandList[0].Result;
            if (double.IsNaN(d))
                ErrorMessage += operandList[0].ErrorMessage;
            // Rounding up goes toward positive infinity: Ceiling(2.1) is 3 and Ceiling(-2.9) is
            // -2; a NaN operand returns NaN after its error text is copied.
            return Math.Ceiling(d);
        }
    }
    public override string ToString()
    {
        return operandList.Count == 0 ? "Ceiling()<ARGERR>" : "Ceiling(" + operandList[0] + ")";
    }
    public override string ToStringWithEscapedTags()
    {
        return operandList.Count == 0 ? "Ceiling()<ARGERR>" : "Ceiling(" + operandList[0].ToStringWithEscapedTags() + ")";
    }
};
