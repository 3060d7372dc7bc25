/*
 * Raises e to the power of its single operand, printing e^(x) when an operand is present and exp()
 * when none is.
 */
using System;
using System.Linq.Expressions;
using CalcEnginePlus;

sealed class ExponentialOperator : Operator
{
    public ExponentialOperator()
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
            // Math.Exp(1) is about 2.71828; results beyond the double range become positive
            // infinity, and a NaN operand yields NaN.
            return Math.Exp(d);
        }
    }

    public override string ToString()
    {
        if(operandList.Count == 0) return "exp()";
        return("e^(" + operandList[0].ToString() + ")");
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0) return "exp()";
        return ("e^(" + operandList[0].ToStringWithEscapedTags() + ")");
    }
}
