/*
 * Averages its operands and renders itself as formula text. Every operand is evaluated even after
 * one fails, so the error texts of all failing operands are gathered before NaN is returned. Text
 * output has separate forms for zero operands, one operand and several operands.
 */
using System.Text;
using CalcEnginePlus;

/// <summary>
/// Average of all its arguments; arguments that cannot be calculated are reported as errors.
/// </summary>
internal sealed class AverageOperator : Operator
{
    public AverageOperator()
    {
        minArgs = 1L;
        // A call may take from 1 to 1000 arguments.
        maxArgs = 1000L;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double sum = 0d;
            int count = 0;
            string separator = string.Empty;
            for (int i = 0; i < operandList.Count; i++)
            {
                double value = operandList[i].Result;
                if (double.IsNaN(value))
                {
                    // The separator is empty before the first message, so the joined text has no
                    // leading separator; each later message is preceded by one.
                    ErrorMessage = ErrorMessage + separator + operandList[i].ErrorMessage;
                    separator = ResourceStrings.io(1745994170);
                }
                else
                {
                    sum += value;
                    count++;
                }
            }

            // The result depends on HasError rather than on count, so it is NaN whenever an error
            // has been recorded, even if some operands were valid.
            if (HasError)
                return double.NaN;

            // Example: operands 2, 4 and 9 give a sum of 15 and a count of 3, so the result is 5.
            return sum / count;
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745994161);

        // One operand uses its own closing text, while the loop below closes with a bare ')'.
        if (1 == operandList.Count)
            return ResourceStrings.io(1745994068) + operandList[0] + ResourceStrings.io(1745993972);

        StringBuilder text = new StringBuilder(ResourceStrings.io(1745994068));
        string separator = string.Empty;
        // Because the separator is set only after the first append, it appears between operands
        // and never before the first one.
        for (int i = 0; i < operandList.Count; i++)
        {
            text.Append(separator + operandList[i]);
            separator = ResourceStrings.io(1745994049);
        }
        text.Append(')');
        return text.ToString();
    }

    /// <summary>
    /// Same layout as ToString, but each operand is rendered through ToStringWithEscapedTags.
    /// </summary>
    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745994161);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994068) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);

        StringBuilder text = new StringBuilder(ResourceStrings.io(1745994068));
        string separator = string.Empty;
        for (int i = 0; i < operandList.Count; i++)
        {
            text.Append(separator + operandList[i].ToStringWithEscapedTags());
            separator = ResourceStrings.io(1745994049);
        }
        text.Append(')');
        return text.ToString();
    }
}
