/*
 * Computes a logical or of two operands as 1 or 0 and is flagged as a boolean operator, either
 * evaluating directly or building an OrElse expression node. Each operand counts as true when
 * Math.Round of it is nonzero. Result reads both operands before deciding, while the compiled
 * OrElse skips the right side once the left is true, so only the tree short-circuits.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CalcEnginePlus;

/// <summary>
/// Logical or of two arguments.
/// </summary>
internal sealed class LogicalOrOperator : Operator
{
    public LogicalOrOperator()
    {
        minArgs = 2L;
        maxArgs = 2L;
        // Precedence 4 is the lowest here, one below the logical and's 5, so and binds tighter.
        precedence = 4;
        IsBooleanOperator = true;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double left = operandList[0].Result;
            double right = operandList[1].Result;
            string separator;
            // Any NaN operand turns the whole result into NaN, even when the other side alone
            // would make it true; the messages are joined by a resource separator.
            if (double.IsNaN(left) || double.IsNaN(right))
            {
                separator = string.Empty;
                if (double.IsNaN(left))
                {
                    ErrorMessage = ErrorMessage + separator + operandList[0].ErrorMessage;
                    separator = ResourceStrings.io(1745993837);
                }
                if (double.IsNaN(right))
                    ErrorMessage = ErrorMessage + separator + operandList[1].ErrorMessage;
                return double.NaN;
            }

            // Rounding sends halves to even, so 0.5 counts as false while 1.5 counts as true. Thus
            // 0.5 and 0.4 give 0, and 0.2 and 2 give 1.
            double leftValue = Math.Round(left);
            double rightValue = Math.Round(right);
            if (leftValue != 0)
                return 1d;
            if (leftValue == 0 && rightValue == 0)
                return 0d;
            return 1d;
        }
    }

    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameters)
    {
        if (!ClearErrorAndCheckArgCounts())
            return null;

        Operand left = operandList[0];
        Operand right = operandList[1];
        if (left is CustomFunction)
            throw new CalcEngineException(ResourceStrings.io(1745993828) + left + ResourceStrings.io(1745993740));
        if (right is CustomFunction)
            throw new CalcEngineException(ResourceStrings.io(1745993828) + right + ResourceStrings.io(1745993740));

        Expression leftExpression = left.BuildExpression(parameters);
        Expression rightExpression = right.BuildExpression(parameters);
        AlignParameters(ref leftExpression, ref rightExpression);
        // OrElse needs bool operands, so a double side is converted by the same rounded nonzero
        // test used in Result.
        if (leftExpression.Type == typeof(double))
            leftExpression = Expression.NotEqual(Expression.Call(typeof(Math), "Round", null, leftExpression), Expression.Constant(0d));
        if (rightExpression.Type == typeof(double))
            rightExpression = Expression.NotEqual(Expression.Call(typeof(Math), "Round", null, rightExpression), Expression.Constant(0d));
        return Expression.OrElse(leftExpression, rightExpression);
    }

    public override string ToString()
    {
        // Zero and one operand are rendered with fixed resource strings, so an unfinished or
        // expression still prints.
        if (operandList.Count == 0)
            return ResourceStrings.io(1745994639);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994221) + operandList[0].ToString() + ResourceStrings.io(1745994584);

        return ResourceStrings.io(1745994221) + operandList[0].ToString() + ResourceStrings.io(1745994564) + operandList[1].ToString() + ResourceStrings.io(1745993972);
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745994639);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994221) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745994584);

        return ResourceStrings.io(1745994221) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745994564) + operandList[1].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);
    }
}
