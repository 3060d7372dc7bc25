/*
 * Compares two operands and yields 1 when the first is strictly greater than the second, otherwise
 * 0, in direct evaluation and as a LINQ GreaterThan node. Evaluation gathers each NaN operand's
 * message into ErrorMessage before returning NaN. The compiled path rejects custom-function
 * operands by throwing. The string methods render the comparison from FunctionEncoding pieces for
 * zero, one or two attached operands.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CalcEnginePlus;

/// <summary>
/// Function to support the greater than function.
/// </summary>
internal sealed class GreaterThanOperator : Operator
{
    public GreaterThanOperator()
    {
        this.minArgs = 2;
        this.maxArgs = 2;
        this.precedence = 10;
        // Marked as boolean because its result is a 1/0 truth value. Precedence 10 lies between
        // the AND operator's 5 and the addition operator's 12.
        this.IsBooleanOperator = true;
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
            // Either NaN operand stops the comparison. Each failing operand's message is appended,
            // with one space between two messages.
            if (double.IsNaN(d) || double.IsNaN(d2))
            {
                string space = string.Empty;
                if (double.IsNaN(d))
                {
                    this.ErrorMessage += space + this.operandList[0].ErrorMessage;
                    space = " ";
                }
                if (double.IsNaN(d2))
                {
                    this.ErrorMessage += space + this.operandList[1].ErrorMessage;
                }
                return double.NaN;
            }
            // The comparison is strict: 3 and 3 give 0, and 4 and 3 give 1. NaN was handled above,
            // so it never reaches this line.
            return (d > d2) ? 1 : 0;
        }
    }

    /// <summary>
    /// This method will output the expression tree as a Lambda expression.
    /// </summary>
    /// <param name="parameterDictionary"></param>
    /// <returns></returns>
    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameterDictionary)
    {
        // Uses the same count check as Result. A null return here signals the count failure to the
        // caller building the tree.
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
            // The exception text includes the rejected operand's formula text.
            throw new CalcEngineException(ErrorStrings.C_ErrCustomFncWrongPlace + operand1 + ErrorStrings.C_ErrCustomFncWrongPlaceEnd);
        }
        if (operand2 is CustomFunction)
        {
            throw new CalcEngineException(ErrorStrings.C_ErrCustomFncWrongPlace + operand2 + ErrorStrings.C_ErrCustomFncWrongPlaceEnd);
        }

        Expression expression1 = operand1.BuildExpression(parameterDictionary);
        Expression expression2 = operand2.BuildExpression(parameterDictionary);

        // The subexpressions may be replaced by reference so that their types match before
        // GreaterThan is built. Expression.GreaterThan throws on types it cannot compare.
        this.AlignParameters(ref expression1, ref expression2);

        // Unlike Result, this node produces a bool instead of 1 or 0.
        return Expression.GreaterThan(expression1, expression2);
    }

    /// <summary>
    /// Method to return the Operator as a string.
    /// </summary>
    public override string ToString()
    {
        if (operandList.Count == 0)
        {
            return FunctionEncoding.GreaterThanNoOperand;
        }
        // A single operand is followed by GreaterThanLeftOperandOnly. Two operands are joined by
        // GreaterThanSymbol and closed with a parenthesis.
        if (1 == this.operandList.Count)
        {
            return FunctionEncoding.OpenParenthesis + this.operandList[0].ToString() + FunctionEncoding.GreaterThanLeftOperandOnly;
        }
        return FunctionEncoding.OpenParenthesis + this.operandList[0].ToString() + FunctionEncoding.GreaterThanSymbol + this.operandList[1].ToString() + FunctionEncoding.CloseParenthesis;
    }

    /// <summary>
    /// Method to return the Operator as a string.
    /// </summary>
    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
        {
            return FunctionEncoding.GreaterThanNoOperand;
        }
        if (1 == this.operandList.Count)
        {
            return FunctionEncoding.OpenParenthesis + this.operandList[0].ToStringWithEscapedTags() + FunctionEncoding.GreaterThanLeftOperandOnly;
        }
        return FunctionEncoding.OpenParenthesis + this.operandList[0].ToStringWithEscapedTags() + FunctionEncoding.GreaterThanSymbol + this.operandList[1].ToStringWithEscapedTags() + FunctionEncoding.CloseParenthesis;
    }
}
