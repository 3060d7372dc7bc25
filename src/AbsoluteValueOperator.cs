/*
 * Returns the absolute value of its single operand and prints itself back as Abs(...) formula
 * text.
 */
using System;
using CalcEnginePlus;

internal sealed class AbsoluteValueOperator : Operator    // Absolute value function
{
    public AbsoluteValueOperator() { minArgs = 1; maxArgs = 1; precedence = 100; }
    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double d = operandList[0].Result;
            // A NaN operand stays NaN through Math.Abs, so only its error text is copied up;
            // Abs(-3.5) gives 3.5.
            if (double.IsNaN(d))
                ErrorMessage += operandList[0].ErrorMessage;
            return Math.Abs(d);
        }
    }
    public override string ToString()
    {
        return operandList.Count == 0 ? "Abs()<ARGERR>" : "Abs(" + operandList[0] + ")";
    }
    public override string ToStringWithEscapedTags()
    {
        return operandList.Count == 0 ? "Abs()<ARGERR>" : "Abs(" + operandList[0].ToStringWithEscapedTags() + ")";
    }
};
