/*
 * Adds two numeric operands, either by evaluating them directly or by building a LINQ addition
 * node for compilation, and renders the sum as formula text. Result and BuildExpression both begin
 * with ClearErrorAndCheckArgCounts, so a wrong operand count gives NaN or a null expression
 * instead of an index error. Operand errors are gathered into ErrorMessage only on the evaluation
 * path. The expression path instead rejects custom-function operands by throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq.Expressions;
using CalcEnginePlus;

/// <summary>
/// Operator class to support the addition of Operands.
/// </summary>
internal sealed class AddOperator : Operator
{
    public AddOperator()
    {
        // Exactly two operands are accepted. Precedence 12 is one below the 13 used by the
        // multiplication operator in this set.
        base.minArgs = 2;
        base.maxArgs = 2;
        base.precedence = 12;
    }

    /// <summary>
    /// Result method.
    /// </summary>
    /// <returns></returns>
    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
            {
                return double.NaN;
            }
            double d = this.operandList[0].Result;
            double d2 = this.operandList[1].Result;
            // If either side is NaN, the messages from both sides are collected before NaN is
            // returned, so a formula with two bad operands reports both.
            if (double.IsNaN(d) || double.IsNaN(d2))
            {
                string space = string.Empty;
                if (double.IsNaN(d))
                {
                    this.ErrorMessage += space + this.operandList[0].ErrorMessage;
                    // The separator becomes a space only after the first message is written. One
                    // failing operand therefore gets no leading space, and two failing operands
                    // get exactly one space between them.
                    space = " ";
                }
                if (double.IsNaN(d2))
                {
                    this.ErrorMessage += space + this.operandList[1].ErrorMessage;
                }
                return double.NaN;
            }
            // Example: 2 and 3.5 give 5.5.
            return d + d2;
        }
    }

    /// <summary>
    /// Method to output the expression tree as Lambda expression.
    /// </summary>
    /// <param name="parameterDictionary"></param>
    /// <returns></returns>
    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameterDictionary)
    {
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
            // Custom functions are not allowed in the compiled path. The exception text embeds the
            // operand's own formula text.
            throw new CalcEngineException(ErrorStrings.C_ErrCustomFncWrongPlace + operand1 + ErrorStrings.C_ErrCustomFncWrongPlaceEnd);
        }
        if (operand2 is CustomFunction)
        {
            throw new CalcEngineException(ErrorStrings.C_ErrCustomFncWrongPlace + operand2 + ErrorStrings.C_ErrCustomFncWrongPlaceEnd);
        }

        Expression expression1 = operand1.BuildExpression(parameterDictionary);
        Expression expression2 = operand2.BuildExpression(parameterDictionary);

        // Expression.Add throws when no addition is defined between its two operand types. Both
        // subexpressions are therefore passed by reference to AlignParameters, which may replace
        // either one before the node is built.
        this.AlignParameters(ref expression1, ref expression2);

        return Expression.Add(expression1, expression2);
    }

    /// <summary>
    /// Method to return the Operator as a string.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Rendering also handles partly built operators: no operands, one operand and two operands
        // each produce different text.
        if (operandList.Count == 0)
        {
            return ResourceStrings.GetString(1745994195);
        }
        // With only the left operand present, AddLeftOperandOnly follows it instead of the separator and
        // closing parenthesis.
        if (1 == this.operandList.Count)
        {
            return FunctionEncoding.OpenParenthesis + this.operandList[0] + FunctionEncoding.AddLeftOperandOnly;
        }
        return FunctionEncoding.OpenParenthesis + this.operandList[0] + ResourceStrings.GetString(1745994114) + this.operandList[1] + FunctionEncoding.CloseParenthesis;
    }

    /// <summary>
    /// Method to return the Operator as a string.
    /// </summary>
    /// <returns></returns>
    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
        {
            return ResourceStrings.GetString(1745994195);
        }
        if (1 == this.operandList.Count)
        {
            return FunctionEncoding.OpenParenthesis + this.operandList[0].ToStringWithEscapedTags() + FunctionEncoding.AddLeftOperandOnly;
        }
        return FunctionEncoding.OpenParenthesis + this.operandList[0].ToStringWithEscapedTags() + ResourceStrings.GetString(1745994114) + this.operandList[1].ToStringWithEscapedTags() + FunctionEncoding.CloseParenthesis;
    }
}
