/*
 * Raises the first operand to the power of the second as a two-argument function, with its printed
 * prefix and empty form taken from ResourceStrings.
 */
using System;
using CalcEnginePlus;

sealed class PowerOperator : Operator
{
    public PowerOperator()
    {
        minArgs = 2;
        maxArgs = 2;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts()) return double.NaN;
            double d1 = operandList[0].Result;
            double d2 = operandList[1].Result;

            // If the base or the exponent is NaN, the messages are joined with "; " in operand
            // order and NaN is returned without calling Math.Pow.
            if (double.IsNaN(d1) || double.IsNaN(d2))
            {
                string sep = string.Empty;
                if (double.IsNaN(d1))
                {
                    ErrorMessage = ErrorMessage + sep + operandList[0].ErrorMessage;
                    sep = "; ";
                }
                if (double.IsNaN(d2)) ErrorMessage = ErrorMessage + sep + operandList[1].ErrorMessage;
                return double.NaN;
            }

            // Math.Pow(2, 10) is 1024; a negative base with a fractional exponent, such as Pow(-8,
            // 1.0/3), gives NaN with no message.
            return Math.Pow(d1, d2);
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0) return ResourceStrings.GetString(1746003900);

        if (1 == operandList.Count)
        {
            return ResourceStrings.GetString(1746003779) + operandList[0].ToString() + ")";
        }

        // Operands are separated by ", " and closed with a literal parenthesis after the resource
        // prefix.
        return ResourceStrings.GetString(1746003779) + operandList[0].ToString() + ", " + operandList[1].ToString() + ")";
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0) return ResourceStrings.GetString(1746003900);

        if (1 == operandList.Count)
        {
            return ResourceStrings.GetString(1746003779) + operandList[0].ToStringWithEscapedTags() + ")";
        }

        return ResourceStrings.GetString(1746003779) + operandList[0].ToStringWithEscapedTags() + ", " + operandList[1].ToStringWithEscapedTags() + ")";
    }
}
