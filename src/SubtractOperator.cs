/*
 * Subtracts the second operand from the first, either by evaluating both results or by building a
 * LINQ subtraction expression, and prints itself in infix form. Its precedence of 12 is higher
 * than the 9 and 8 used by EqualityOperator and BitwiseAndOperator.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CalcEnginePlus;

sealed class SubtractOperator : Operator
{
    public SubtractOperator()
    {
        minArgs = 2;
        maxArgs = 2;
        precedence = 12;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts()) return double.NaN;
            double d1 = operandList[0].Result;
            double d2 = operandList[1].Result;

            // A NaN operand does not return early: its message is gathered with "; " separators,
            // and d1 - d2 then yields NaN, since any arithmetic with NaN gives NaN.
            if (double.IsNaN(d1) || double.IsNaN(d2))
            {
                string sep = string.Empty;
                if (double.IsNaN(d1))
                {
                    ErrorMessage = ErrorMessage + sep + operandList[0].ErrorMessage;
                    sep = "; ";
                }
                if (double.IsNaN(d2)) ErrorMessage = ErrorMessage + sep + operandList[1].ErrorMessage;
            }

            return d1 - d2;
        }
    }

    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameters)
    {
        if (!ClearErrorAndCheckArgCounts())
        {
            return null;
        }

        Operand op1 = this.operandList[0];
        Operand op2 = this.operandList[1];
        // An operand that is a user-defined function causes CalcEngineException before any
        // expression is built.
        if (op1 is CustomFunction)
        {
            throw new CalcEngineException("A user defined function, " + op1.ToString() +
                ", cannot be used in boolean expressions.");
        }
        if (op2 is CustomFunction)
        {
            throw new CalcEngineException("A user defined function, " + op2.ToString() +
                ", cannot be used in boolean expressions.");
        }

        Expression expr1 = op1.BuildExpression(parameters);
        Expression expr2 = op2.BuildExpression(parameters);

        // AlignParameters takes both expressions by reference and may replace either one before
        // Expression.Subtract combines them.
        AlignParameters(ref expr1, ref expr2);

        return Expression.Subtract(expr1, expr2);
    }

    public override string ToString()
    {
        if (operandList.Count == 0) return ResourceStrings.GetString(1746004384);

        if (1 == operandList.Count)
        {
            return "(" + operandList[0].ToString() + ResourceStrings.GetString(1746004338);
        }

        // The separator uses the same resource key that OperatorFactory maps to SubtractOperator,
        // so the printed text uses the token the factory parses.
        return "(" + operandList[0] + ResourceStrings.GetString(1746001010) + operandList[1] + ")";
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0) return ResourceStrings.GetString(1746004384);

        if (1 == operandList.Count)
        {
            return "(" + operandList[0].ToStringWithEscapedTags() + ResourceStrings.GetString(1746004338);
        }

        return "(" + operandList[0].ToStringWithEscapedTags() + ResourceStrings.GetString(1746001010) + operandList[1].ToStringWithEscapedTags() + ")";
    }
}
