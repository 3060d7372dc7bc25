/*
 * Evaluates a logical AND of two operands and returns 1 or 0, treating each operand as true when
 * it rounds to a nonzero number. It is flagged as a boolean operator and shares the
 * argument-count check, NaN error gathering and custom-function rejection used by the arithmetic
 * operators here. The compiled path emits a short-circuit AndAlso node after AlignParameters. The
 * string methods build the text from FunctionEncoding pieces and differ only in how operands are
 * escaped.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CalcEnginePlus;

/// <summary>
/// Class to support the logical AND function.
/// </summary>
internal sealed class LogicalAndOperator : Operator
{
    public LogicalAndOperator()
    {
        this.minArgs = 2;
        this.maxArgs = 2;
        this.precedence = 5;
        // IsBooleanOperator marks the 1/0 result as a truth value. Precedence 5 is one above
        // the logical or's 4.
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
            // Both operand messages are gathered, separated by a single space, before NaN is
            // returned, so neither failure hides the other.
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
            // Math.Round rounds to the nearest integer, with halves going to even. So 0.4 and 0.5
            // count as false, while 0.6 and 1.5 count as true.
            double i1 = Math.Round(d);
            double i2 = Math.Round(d2);
            // A zero left side fixes the result at 0 whatever the right value is.
            if (i1 == 0)
            {
                return 0;
            }
            if (i1 == 0 || i2 == 0)
            {
                return 0;
            }
            // Reached only when both rounded values are nonzero. For example, 2 and -1 give 1.
            return 1;
        }
    }

    /// <summary>
    /// Writes out the expression tree as a Lambda expression.
    /// </summary>
    /// <param name="parameterDictionary"></param>
    /// <returns></returns>
    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameterDictionary)
    {
        // A null return tells the caller building the tree that the operand count was wrong.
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
            throw new CalcEngineException(ErrorStrings.C_ErrCustomFncWrongPlace + operand1 + ErrorStrings.C_ErrCustomFncWrongPlaceEnd);
        }
        if (operand2 is CustomFunction)
        {
            throw new CalcEngineException(ErrorStrings.C_ErrCustomFncWrongPlace + operand2 + ErrorStrings.C_ErrCustomFncWrongPlaceEnd);
        }

        Expression expression1 = operand1.BuildExpression(parameterDictionary);
        Expression expression2 = operand2.BuildExpression(parameterDictionary);

        this.AlignParameters(ref expression1, ref expression2);

        // Expression.AndAlso accepts only boolean operands, so a double operand becomes true when it
        // rounds to a nonzero number, as in Result. When run, the right side is skipped if the left
        // is false.
        if (expression1.Type == typeof(double))
            expression1 = Expression.NotEqual(Expression.Call(typeof(Math), "Round", null, expression1), Expression.Constant(0d));
        if (expression2.Type == typeof(double))
            expression2 = Expression.NotEqual(Expression.Call(typeof(Math), "Round", null, expression2), Expression.Constant(0d));
        return Expression.AndAlso(expression1, expression2);
    }
    /// <summary>
    /// Method to return the Operator as a String Function
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // AndNoOperand is the placeholder text used while no operand is attached.
        if (operandList.Count == 0)
        {
            return FunctionEncoding.AndNoOperand;
        }
        // A single operand is closed with AndLeftOperandOnly. Two operands are joined by AndSymbol and closed
        // with a parenthesis.
        if (1 == this.operandList.Count)
        {
            return FunctionEncoding.OpenParenthesis + this.operandList[0].ToString() + FunctionEncoding.AndLeftOperandOnly;
        }
        return FunctionEncoding.OpenParenthesis + this.operandList[0].ToString() + FunctionEncoding.AndSymbol + this.operandList[1].ToString() + FunctionEncoding.CloseParenthesis;
    }
    /// <summary>
    /// Method to return the Operator as a String Function
    /// </summary>
    /// <returns></returns>
    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
        {
            return FunctionEncoding.AndNoOperand;
        }
        if (1 == this.operandList.Count)
        {
            return FunctionEncoding.OpenParenthesis + this.operandList[0].ToStringWithEscapedTags() + FunctionEncoding.AndLeftOperandOnly;
        }
        return FunctionEncoding.OpenParenthesis + this.operandList[0].ToStringWithEscapedTags() + FunctionEncoding.AndSymbol + this.operandList[1].ToStringWithEscapedTags() + FunctionEncoding.CloseParenthesis;
    }
}
