/*
 * Measures how far a value reaches into the range between two bounds, clipped to that range, and
 * prints itself back as Minimum(...) formula text.
 */
using CalcEnginePlus;

internal sealed class MinimumOperator : Operator    // Minimum function
{
    public MinimumOperator() { minArgs = 2; maxArgs = 3; precedence = 100; } // if max is not specified: double.MaxValue
    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double value = operandList[0].Result;
            double min = operandList[1].Result;
            double max = double.MaxValue;
            // Without a third operand the upper bound stays double.MaxValue, so Minimum(5,2) gives
            // 3.
            if (operandList.Count == 3) max = operandList[2].Result;

            if (max == min) return 0.0; // Value is outside range, return 0.

            // Bounds given in either order act the same: with 10 and 2 they are swapped to min 2
            // and max 10.
            if (max < min)
            {
                double swap = min; min = max; max = swap;
            }

            double actual;
            // With min 2 and max 10, value 1 gives 0, value 5 gives 3 and value 12 gives 8; a NaN
            // value fails every comparison and ends as NaN.
            if (value <= min) actual = 0.0;
            else if (value >= max) actual = max - min;
            else actual = value - min;

            return actual;
        }
    }
    public override string ToString()
    {
        if (operandList.Count == 0) return "Minimum()<ARGERR>";

        // A single operand is printed with a zero second argument.
        return operandList.Count == 1
                   ? "Minimum(" + operandList[0] + ",0" + ")"
                   : operandList.Count == 2
                         ? "Minimum(" + operandList[0] + "," + operandList[1] + ")"
                         : "Minimum(" + operandList[0] + "," + operandList[1] + "," + operandList[2] + ")";
    }
    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0) return "Minimum()<ARGERR>";

        return operandList.Count == 1
                   ? "Minimum(" + operandList[0].ToStringWithEscapedTags() + ",0" + ")"
                   : operandList.Count == 2
                         ? "Minimum(" + operandList[0].ToStringWithEscapedTags() + "," + operandList[1].ToStringWithEscapedTags() + ")"
                         : "Minimum(" + operandList[0].ToStringWithEscapedTags() + "," + operandList[1].ToStringWithEscapedTags() + "," + operandList[2].ToStringWithEscapedTags() + ")";
    }
};
