/*
 * Discounts a series of cash flows at a rate, adds them up, and renders the call back as formula
 * text. Result reads the rate from the first operand and treats each later operand as one period's
 * flow. The two string methods build the same text, one of them from each operand's escaped form.
 */
using System;
using System.Text;
using CalcEnginePlus;

/// <summary>
/// Net present value: the first argument is the rate, the others are the cash flows of the periods.
/// </summary>
internal sealed class NetPresentValueOperator : Operator
{
    public NetPresentValueOperator()
    {
        minArgs = 2L;
        maxArgs = 1000L;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double rate = operandList[0].Result;
            // A NaN rate keeps its message but does not stop the loop. Math.Pow of a NaN base is
            // NaN, so every term then becomes NaN.
            if (double.IsNaN(rate))
                ErrorMessage += operandList[0].ErrorMessage;
            // The flow at index n is divided by (1 + rate)^n, so even the first flow is discounted
            // one period. Rate 0.1 with flows 110 and 121 gives 110/1.1 + 121/1.21 = 100 + 100 =
            // 200.
            double discountBase = 1d + rate;
            double presentValue = 0d;
            for (int period = 1; period < operandList.Count; period++)
            {
                double cashFlow = operandList[period].Result;
                if (double.IsNaN(cashFlow))
                    ErrorMessage += operandList[period].ErrorMessage;
                presentValue += cashFlow / Math.Pow(discountBase, period);
            }
            return presentValue;
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745996564);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745997020) + operandList[0] + ResourceStrings.io(1745997001);

        StringBuilder text = new StringBuilder(ResourceStrings.io(1745997020));
        string separator = string.Empty;
        // Every operand, the rate included, is written in order, with the text from io(1745994049)
        // placed before each one but the first.
        for (int i = 0; i < operandList.Count; i++)
        {
            text.Append(separator + operandList[i]);
            separator = ResourceStrings.io(1745994049);
        }
        text.Append(')');
        return text.ToString();
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745996564);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745997020) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745997001);

        StringBuilder text = new StringBuilder(ResourceStrings.io(1745997020));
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
