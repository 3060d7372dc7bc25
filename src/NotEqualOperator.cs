/*
 * Tests two operands for inequality, giving 1 when they differ and 0 when they match, and can also
 * build the same test as a LINQ NotEqual node. When a string literal is involved, it compares text
 * through the static CustomInequalityCompare overloads, which accept strings, Guids or objects.
 * Otherwise it evaluates both operands and compares the numbers. Its formula text places <>
 * between the pair inside parentheses.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CalcEnginePlus;

/// <summary>
/// &lt;&gt; 比较运算符
/// </summary>
internal sealed class NotEqualOperator : Operator
{
    public NotEqualOperator()
    {
        this.minArgs = 2;
        this.maxArgs = 2;
        // Precedence 9 is lower than the 13 given to multiplication in this set.
        this.precedence = 9;
        this.IsBooleanOperator = true;
    }

    public override double Result
    {
        get
        {
            if (!this.ClearErrorAndCheckArgCounts())
                return double.NaN;

            Operand operand1 = this.operandList[0];
            Operand operand2 = this.operandList[1];
            // If either side is a string literal, both sides are compared by their formula text
            // with case ignored, and neither operand's Result is evaluated.
            if (operand1.IsStringLiteral || operand2.IsStringLiteral)
            {
                return CustomInequalityCompare(operand1.ToString(), operand2.ToString()) ? 1 : 0;
            }

            double result1 = operand1.Result;
            double result2 = operand2.Result;
            // Unlike the text path, a NaN side returns NaN rather than 1 or 0. The messages of
            // both failing operands are joined with "; ".
            if (double.IsNaN(result1) || double.IsNaN(result2))
            {
                string str = string.Empty;
                if (double.IsNaN(result1))
                {
                    this.ErrorMessage += str + this.operandList[0].ErrorMessage;
                    str = "; ";
                }
                if (double.IsNaN(result2))
                    this.ErrorMessage += str + this.operandList[1].ErrorMessage;

                return double.NaN;
            }

            return result1 != result2 ? 1 : 0;
        }
    }

    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameterEntities)
    {
        if (!this.ClearErrorAndCheckArgCounts())
            return null;
        Operand operand1 = this.operandList[0];
        Operand operand2 = this.operandList[1];
        // Custom functions are rejected before either subexpression is built, with a message that
        // embeds the operand's formula text.
        if (operand1 is CustomFunction)
            throw new CalcEngineException("不支持 " + operand1 + " 统计函数。");
        if (operand2 is CustomFunction)
            throw new CalcEngineException("不支持 " + operand2 + " 统计函数。");
        Expression left = operand1.BuildExpression(parameterEntities);
        Expression right = operand2.BuildExpression(parameterEntities);
        // AlignParameters may replace either subexpression so that Expression.NotEqual receives
        // types it can compare.
        this.AlignParameters(ref left, ref right);
        return Expression.NotEqual(left, right);
    }

    internal static bool CustomInequalityCompare(string firstOperand, Guid secondOperand)
    {
        return CustomInequalityCompare(firstOperand, secondOperand.ToString());
    }
    internal static bool CustomInequalityCompare(Guid firstOperand, string secondOperand)
    {
        return CustomInequalityCompare(firstOperand.ToString(), secondOperand);
    }
    internal static bool CustomInequalityCompare(string firstOperand, string secondOperand)
    {
        // Passing true makes the comparison ignore case under the current culture, so "Total" and
        // "TOTAL" count as equal and this returns false.
        return (string.Compare(firstOperand, secondOperand, true) != 0);
    }
    internal static bool CustomInequalityCompare(object firstOperand, object secondOperand)
    {
        if (Operator.NormalizeTypeCode(firstOperand) == TypeCode.Double &&
            Operator.NormalizeTypeCode(secondOperand) == TypeCode.Double)
        {
            return (Convert.ToDouble(firstOperand) != Convert.ToDouble(secondOperand));
        }
        // Two nulls count as equal and give false, while one null against a value gives true. Any
        // other pair falls back to comparing ToString text with case ignored.
        if (firstOperand == null)
        {
            if (secondOperand == null)
            {
                return false;
            }
            return true;
        }
        if (secondOperand == null)
        {
            return true;
        }
        return (CustomInequalityCompare(firstOperand.ToString(), secondOperand.ToString()));

    }

    public override string ToString()
    {
        if (this.operandList.Count == 0)
            return "非法的 <> 运算符";
        if (1 == this.operandList.Count)
            return "<> " + this.operandList[0] + "-->非法的 <> 运算符";
        return "(" + this.operandList[0] + " <> " + this.operandList[1] + ")";
    }

    public override string ToStringWithEscapedTags()
    {
        if (this.operandList.Count == 0)
            return "非法的 <> 运算符";
        if (1 == this.operandList.Count)
            return "<> " + this.operandList[0].ToStringWithEscapedTags() + "-->非法的 <> 运算符";
        return "(" + this.operandList[0].ToStringWithEscapedTags() + " <> " + this.operandList[1].ToStringWithEscapedTags() + ")";
    }
}
