/*
 * Rounds a value to a whole number or to a given count of decimals, and renders the call as
 * formula text built from ResourceStrings.io pieces around the operands.
 */
using System;
using CalcEnginePlus;

/// <summary>
/// Rounds its first argument, optionally to the number of decimals given by the second.
/// </summary>
internal sealed class RoundOperator : Operator
{
    public RoundOperator()
    {
        minArgs = 1L;
        maxArgs = 2L;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double value = operandList[0].Result;
            if (double.IsNaN(value))
                ErrorMessage += operandList[0].ErrorMessage;

            // Math.Round without a digit count rounds halves to even, so 2.5 gives 2 and 3.5 gives
            // 4. A NaN value stays NaN.
            if (operandList.Count == 1)
                return Math.Round(value);

            double decimals = operandList[1].Result;
            if (double.IsNaN(decimals))
            {
                ErrorMessage += operandList[1].ErrorMessage;
                return double.NaN;
            }

            try
            {
                // The cast cuts the decimal count toward zero, so 2.9 means 2. Math.Round throws
                // for counts below 0 or above 15, and the handler then replaces any earlier
                // message with the exception's message.
                return Math.Round(value, (int)decimals);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                ErrorMessage = ex.Message;
                return double.NaN;
            }
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1746004047);

        if (1 == operandList.Count)
            return ResourceStrings.io(1746004079) + operandList[0] + ResourceStrings.io(1745993972);

        // The two operands are joined by io(1745994049), the same separator text the net present
        // value operator uses.
        return ResourceStrings.io(1746004079) + operandList[0] + ResourceStrings.io(1745994049) + operandList[1] + ResourceStrings.io(1745993972);
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1746004047);

        if (1 == operandList.Count)
            return ResourceStrings.io(1746004079) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);

        return ResourceStrings.io(1746004079) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745994049) + operandList[1].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);
    }
}
