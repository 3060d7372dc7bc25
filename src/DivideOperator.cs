/*
 * Divides its first operand by its second, either directly as a double or as a LINQ expression
 * node, and renders itself as formula text. Result and BuildExpression both start with
 * ClearErrorAndCheckArgCounts, so a wrong operand count gives NaN or null before any operand is
 * read.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using CalcEnginePlus;

/// <summary>
/// Division of the first argument by the second.
/// </summary>
internal sealed class DivideOperator : Operator
{
    public DivideOperator()
    {
        minArgs = 2L;
        maxArgs = 2L;
        // Precedence 13 sits one below the infix power operator's 14 and above the comparisons'
        // 10.
        precedence = 13;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            double dividend = operandList[0].Result;
            double divisor = operandList[1].Result;
            // Both operands are evaluated before the check, so a NaN on either side appends that
            // operand's message, and when both fail a resource separator joins the two.
            if (double.IsNaN(dividend) || double.IsNaN(divisor))
            {
                string separator = string.Empty;
                if (double.IsNaN(dividend))
                {
                    ErrorMessage = ErrorMessage + separator + operandList[0].ErrorMessage;
                    separator = ResourceStrings.io(1745993837);
                }
                if (double.IsNaN(divisor))
                    ErrorMessage = ErrorMessage + separator + operandList[1].ErrorMessage;
                return double.NaN;
            }

            // A zero divisor replaces, rather than appends to, the error text and yields NaN;
            // negative zero also compares equal here. Otherwise 6 and 3 give 2.
            if (0d == divisor)
            {
                ErrorMessage = ResourceStrings.io(1745995436);
                return double.NaN;
            }

            return dividend / divisor;
        }
    }

    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameters)
    {
        if (!ClearErrorAndCheckArgCounts())
            return null;

        Operand left = operandList[0];
        Operand right = operandList[1];
        // Custom functions cannot go into an expression tree, so either side being one throws,
        // with the operand's text placed between two resource strings.
        if (left is CustomFunction)
            throw new CalcEngineException(ResourceStrings.io(1745993828) + left + ResourceStrings.io(1745993740));
        if (right is CustomFunction)
            throw new CalcEngineException(ResourceStrings.io(1745993828) + right + ResourceStrings.io(1745993740));

        Expression leftExpression = left.BuildExpression(parameters);
        Expression rightExpression = right.BuildExpression(parameters);
        // AlignParameters takes both expressions by reference and may replace either before
        // Expression.Divide combines them.
        AlignParameters(ref leftExpression, ref rightExpression);
        return Expression.Divide(leftExpression, rightExpression);
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745995351);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994221) + operandList[0] + ResourceStrings.io(1745995361);

        return ResourceStrings.io(1745994221) + operandList[0] + ResourceStrings.io(1745995278) + operandList[1] + ResourceStrings.io(1745993972);
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1745995351);

        if (1 == operandList.Count)
            return ResourceStrings.io(1745994221) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745995361);

        return ResourceStrings.io(1745994221) + operandList[0].ToStringWithEscapedTags() + ResourceStrings.io(1745995278) + operandList[1].ToStringWithEscapedTags() + ResourceStrings.io(1745993972);
    }
}
