/*
 * Computes the hyperbolic cosine of its single operand as a one-argument function written
 * cosh(...).
 */
using System;
using System.Linq.Expressions;
using CalcEnginePlus;

sealed class HyperbolicCosineOperator : Operator
{
    public HyperbolicCosineOperator()
    {
        minArgs = 1;
        maxArgs = 1;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts()) return double.NaN;
            double d = operandList[0].Result;
            if (Double.IsNaN(d)) ErrorMessage += operandList[0].ErrorMessage;
            // Math.Cosh(0) is 1 and finite results never fall below 1; an input such as 1000
            // overflows to positive infinity, and a NaN operand yields NaN.
            return Math.Cosh(d);
        }
    }


    public override string ToString()
    {
        if (operandList.Count == 0) return "cosh()";
        return ("cosh(" + operandList[0].ToString() + ")");
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0) return "cosh()";
        return ("cosh(" + operandList[0].ToStringWithEscapedTags() + ")");
    }
}
