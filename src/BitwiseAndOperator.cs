/*
 * Evaluates a binary & by rounding both operand results to 32-bit integers and combining their
 * bits, with precedence 8 and an infix (a&b) text form.
 */
using System;
using System.Linq.Expressions;
using System.Linq;
using CalcEnginePlus;

sealed class BitwiseAndOperator : Operator
{
    public BitwiseAndOperator()
    {
        minArgs = 2;
        maxArgs = 2;
        precedence = 8;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts()) return double.NaN;
            double d1 = operandList[0].Result;
            double d2 = operandList[1].Result;
            int i1, i2;

            // When either side is NaN, the failing operands' messages are joined with "; " in
            // operand order and NaN is returned before any integer conversion.
            if (Double.IsNaN(d1) || Double.IsNaN(d2))
            {
                string sep = string.Empty;
                if (Double.IsNaN(d1))
                {
                    ErrorMessage = ErrorMessage + sep + operandList[0].ErrorMessage;
                    sep = "; ";
                }
                if (Double.IsNaN(d2)) ErrorMessage = ErrorMessage + sep + operandList[1].ErrorMessage;
                return double.NaN;
            }

            // Convert.ToInt32 rounds half to even and throws OverflowException beyond the int
            // range; for example 6.4 & 3 becomes 6 & 3, binary 110 and 011, giving 2.
            i1 = Convert.ToInt32(d1);
            i2 = Convert.ToInt32(d2);
            return i1 & i2;
        } // Result
    }

    public override string ToString()
    {
        if (operandList.Count == 0) return "(&)";

        if (1 == operandList.Count)
        {
            return ("(" + operandList[0].ToString() + "&)");
        }

        return ("(" + operandList[0] + "&" + operandList[1] + ")");
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0) return "(&)";

        if (1 == operandList.Count)
        {
            return ("(" + operandList[0].ToStringWithEscapedTags() + "&)");
        }

        return ("(" + operandList[0].ToStringWithEscapedTags() + "&" + operandList[1].ToStringWithEscapedTags() + ")");
    }
}
