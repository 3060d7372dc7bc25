/*
 * Computes the logarithm of the first operand in the base given by the second, written log(value,
 * base).
 */
using System;
using System.Linq.Expressions;
using System.Linq;
using CalcEnginePlus;

sealed class LogBaseOperator : Operator
{
    public LogBaseOperator()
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

            // Messages from NaN operands are appended in operand order, and the NaN then flows
            // through Math.Log into the result.
            if (double.IsNaN(d1)) ErrorMessage += operandList[0].ErrorMessage;
            if (double.IsNaN(d2)) ErrorMessage += operandList[1].ErrorMessage;

            // Math.Log(a, newBase) takes the value first, so log(8, 2) is 3. A base of 1 or a
            // negative value gives NaN, and a value of 0 gives negative infinity for bases above
            // 1.
            return Math.Log(d1, d2);
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0) return "log()";

        if (1 == operandList.Count)
        {
            return ("log(" + operandList[0].ToString() + ")");
        }

        return ("log(" + operandList[0] + ", " + operandList[1] + ")");
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0) return "log()";

        if (1 == operandList.Count)
        {
            return ("log(" + operandList[0].ToStringWithEscapedTags() + ")");
        }

        return ("log(" + operandList[0].ToStringWithEscapedTags() + ", " + operandList[1].ToStringWithEscapedTags() + ")");
    }
}
