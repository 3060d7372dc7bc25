/*
 * Compares its two operands with >= and returns 1 or 0, flagged as a boolean operator, either
 * evaluated directly or built as a LINQ expression node. A wrong operand count gives NaN from
 * Result or null from BuildExpression, and custom-function operands are refused when a tree is
 * built.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using CalcEnginePlus;

/// <summary>
/// Greater-than-or-equal comparison of two arguments.
/// </summary>
internal sealed class GreaterOrEqualOperator : Operator
{
    public GreaterOrEqualOperator()
    {
        minArgs = 2L;
        maxArgs = 2L;
        // Precedence 10 places comparisons below the arithmetic operators and above the logical
        // ones.
        precedence = 10;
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
            // A NaN on either side returns NaN rather than 0, after appending the failing
            // operands' messages, joined by a resource separator when both fail.
            if (double.IsNaN(left) || double.IsNaN(right))
            {
                string separator = string.Empty;
                if (double.IsNaN(left))
                {
                    ErrorMessage = ErrorMessage + separator + operandList[0].ErrorMessage;
                    separator = ResourceStrings.io(1745993837);
                }
                if (double.IsNaN(right))
                    ErrorMessage = ErrorMessage + separator + operandList[1].ErrorMessage;
                return double.NaN;
            }

            // Equal values count as true, so 3 and 3 give 1 while 2 and 3 give 0.
            return left >= right ? 1d : 0d;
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
        // AlignParameters may replace either expression before the comparison node is built, and
        // that node yields a bool rather than the 1 or 0 of Result.
        AlignParameters(ref leftExpression, ref rightExpression);
        return Expression.GreaterThanOrEqual(leftExpression, rightExpression);
    }

    public override string ToString()
    {
        // Without operands a fixed resource placeholder is returned, and a single operand is
        // closed with its own resource ending.
        if (operandList.Count == 0)
            return ResourceStrings.io(1745995943);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994221) + operandList[0] + ResourceStrings.io(1745995888);

        return ResourceStrings.io(1745994221) + operandList[0] + ResourceStrings.io(1745995804) + operandList[1] + ResourceStrings.io(1745993972);
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745995943);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994221) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745995888);

        return ResourceStrings.io(1745994221) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745995804) + operandList[1].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);
    }
}
