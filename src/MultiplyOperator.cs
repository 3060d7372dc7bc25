/*
 * Multiplies two operands, either by evaluating them directly or by building a LINQ Multiply node,
 * and renders the product as formula text. Result records each NaN operand's message in
 * ErrorMessage. BuildExpression checks the count, rejects custom functions and aligns operand
 * types before creating the node. The string methods take their text pieces from resource strings
 * and FunctionEncoding, for zero, one or two attached operands.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq.Expressions;
using CalcEnginePlus;

/// <summary>
/// Function to support the multiplication function.
/// </summary>
internal sealed class MultiplyOperator : Operator
{
    public MultiplyOperator()
    {
        base.minArgs = 2;
        base.maxArgs = 2;
        // Exactly two operands are accepted. Precedence 13 is one below the 14 of the
        // power operator in this set.
        base.precedence = 13;
    }

    /// <summary>
    /// Result method.
    /// </summary>
    /// <returns></returns>
    public override double Result
    {
        get
        {
            if (!this.ClearErrorAndCheckArgCounts())
            {
                return double.NaN;
            }
            double d = this.operandList[0].Result;
            double d2 = this.operandList[1].Result;
            // Messages from both failing operands are collected, with a single space between them.
            if (double.IsNaN(d) || double.IsNaN(d2))
            {
                string space = string.Empty;
                if (double.IsNaN(d))
                {
                    this.ErrorMessage += space + this.operandList[0].ErrorMessage;
                    // The space is set only after the first message, so a lone second message gets
                    // no leading space.
                    space = " ";
                }
                if (double.IsNaN(d2))
                {
                    this.ErrorMessage += space + this.operandList[1].ErrorMessage;
                }
            }
            // NaN operands also reach this line, since there is no return above. NaN times any
            // number is NaN, so the result still signals failure. Example: 2.5 and 4 give 10.
            return d * d2;
        }
    }

    /// <summary>
    /// This method will write out the operator as a Lambda expression.
    /// </summary>
    /// <param name="parameterDictionary"></param>
    /// <returns></returns>
    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameterDictionary)
    {
        // A null return signals a wrong operand count to the caller building the tree.
        if (!ClearErrorAndCheckArgCounts())
        {
            return null;
        }

        // Write out the operands.
        Operand operand1 = this.operandList[0];
        Operand operand2 = this.operandList[1];

        // Check that the operators are not Custom functions. If they are throw an exception.
        if (operand1 is CustomFunction)
        {
            // Custom functions cannot appear here. The message embeds the operand's formula text.
            throw new CalcEngineException(ErrorStrings.C_ErrCustomFncWrongPlace + operand1 + ErrorStrings.C_ErrCustomFncWrongPlaceEnd);
        }
        if (operand2 is CustomFunction)
        {
            throw new CalcEngineException(ErrorStrings.C_ErrCustomFncWrongPlace + operand2 + ErrorStrings.C_ErrCustomFncWrongPlaceEnd);
        }

        Expression expression1 = operand1.BuildExpression(parameterDictionary);
        Expression expression2 = operand2.BuildExpression(parameterDictionary);

        // Expression.Multiply needs operand types that can be multiplied together, so
        // AlignParameters may first replace either subexpression.
        this.AlignParameters(ref expression1, ref expression2);

        return Expression.Multiply(expression1, expression2);
    }

    /// <summary>
    /// Method to return the operator as a string.
    /// </summary>
    public override string ToString()
    {
        // While no operand is attached, a fixed resource string stands in for the whole operator.
        if (operandList.Count == 0)
        {
            return ResourceStrings.GetString(1745996709);
        }
        // With only the left operand, a resource string follows it. With two operands, a different
        // resource string joins them and a parenthesis closes the text.
        if (1 == this.operandList.Count)
        {
            return FunctionEncoding.OpenParenthesis + this.operandList[0] + ResourceStrings.GetString(1745996663);
        }
        return FunctionEncoding.OpenParenthesis + this.operandList[0] + ResourceStrings.GetString(1745996572) + this.operandList[1] + FunctionEncoding.CloseParenthesis;
    }

    /// <summary>
    /// Method to return the operator as a string.
    /// </summary>
    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
        {
            return ResourceStrings.GetString(1745996709);
        }
        if (1 == this.operandList.Count)
        {
            return FunctionEncoding.OpenParenthesis + this.operandList[0].ToStringWithEscapedTags() + ResourceStrings.GetString(1745996663);
        }
        return FunctionEncoding.OpenParenthesis + this.operandList[0].ToStringWithEscapedTags() + ResourceStrings.GetString(1745996572) + this.operandList[1].ToStringWithEscapedTags() + FunctionEncoding.CloseParenthesis;
    }
}
