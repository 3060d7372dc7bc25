/*
 * Rounds its single operand down to a whole number and prints itself back as Floor(...) formula
 * text.
 */
using System;
using CalcEnginePlus;

internal sealed class FloorOperator : Operator    // Floor (round down) function
{
    public FloorOperator() { minArgs = 1; maxArgs = 1; precedence = 100; }
    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double d = operandList[0].Result;
            if (double.IsNaN(d))
                ErrorMessage += operandList[0].ErrorMessage;
            // Floor moves toward negative infinity, so Floor(2.9) is 2 but Floor(-2.1) is -3; a
            // NaN input returns NaN with its error text already copied.
            return Math.Floor(d);
        }
    }
    public override string ToString()
    {
        return operandList.Count == 0 ? "Floor()<ARGERR>" : "Floor(" + operandList[0].ToString() + ")";
    }
    public override string ToStringWithEscapedTags()
    {
        return operandList.Count == 0 ? "Floor()<ARGERR>" : "Floor(" + operandList[0].ToStringWithEscapedTags() + ")";
    }
};
