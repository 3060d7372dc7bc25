/*
 * Takes the base-10 logarithm of its single operand and prints itself back as formula text built
 * from resource strings.
 */
using System;
using CalcEnginePlus;

/// <summary>
/// Base-10 logarithm of its argument.
/// </summary>
internal sealed class Log10Operator : Operator
{
    public Log10Operator()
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
            if (double.IsNaN(value))
                ErrorMessage += operandList[0].ErrorMessage;

            // Math.Log10 gives 3 for 1000 and negative infinity for 0. A negative input gives NaN
            // without adding any error text, while a NaN operand's text has already been copied
            // above.
            return Math.Log10(value);
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745996418);

        return ResourceStrings.io(1745996450) + operandList[0] + ResourceStrings.io(1745993972);
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745996418);

        return ResourceStrings.io(1745996450) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);
    }
}
