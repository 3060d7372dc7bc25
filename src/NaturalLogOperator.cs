/*
 * Computes the natural logarithm of a single operand and renders the call as formula text. It
 * follows the same argument-count check and operand error copying as the truncation operator, then
 * lets Math.Log decide the value.
 */
using System;
using System.Text;
using System.Linq.Expressions;
using CalcEnginePlus;

/// <summary>
/// Class to support the natural logarithm function.
/// </summary>
internal sealed class NaturalLogOperator : Operator
{
    public NaturalLogOperator()
    {
        base.minArgs = 1;
        base.maxArgs = 1;
        // Exactly one argument is accepted, with precedence 100.
        base.precedence = 100;
    }

    #region Ovverrides

    /// <summary>
    /// Result method.
    /// </summary>
    public override double Result
    {
        get
        {
            double d;
            if (!this.ClearErrorAndCheckArgCounts())
            {
                return double.NaN;
            }

            d = this.operandList[0].Result;
            // A NaN operand's message is kept. Math.Log of NaN is NaN, so no early return is
            // needed.
            if (double.IsNaN(d))
            {
                this.ErrorMessage += this.operandList[0].ErrorMessage;
            }

            // Math.Log returns NaN for negative input and negative infinity for zero, without
            // setting ErrorMessage. For example, Math.Log(1) is 0 and Math.Log(Math.E) is 1.
            return Math.Log(d);
        }
    }

    /// <summary>
    /// Method to return the operator as a string.
    /// </summary>
    public override string ToString()
    {
        // A fixed resource string is returned while no operand is attached.
        if (operandList.Count == 0)
        {
            return ResourceStrings.GetString(1745996521);
        }
        // The opening text comes from a resource string, followed by the operand and
        // CloseParenthesis.
        return ResourceStrings.GetString(1745996436) + this.operandList[0] + FunctionEncoding.CloseParenthesis;
    }

    /// <summary>
    /// Method to return the operator as a string.
    /// </summary>
    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
        {
            return ResourceStrings.GetString(1745996521);
        }
        return ResourceStrings.GetString(1745996436) + this.operandList[0].ToStringWithEscapedTags() + FunctionEncoding.CloseParenthesis;
    }

    #endregion
}
