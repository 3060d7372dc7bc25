/*
 * Truncates a single numeric operand toward zero and renders the call back as formula text. Result
 * first clears the error and validates the argument count, then evaluates the operand and copies
 * its error text when it yields NaN. The two string methods build the same text and differ only in
 * whether the operand is rendered with escaped tags.
 */
using System;
using System.Text;
using System.Linq.Expressions;
using CalcEnginePlus;

/// <summary>
/// Class to support Truncate function. The Truncate function will find the integer of a number.
/// </summary>
internal sealed class TruncateOperator : Operator
{
    public TruncateOperator()
    {
        // Exactly one argument is accepted. Precedence 100 is the level the other single-argument
        // functions in this set also use.
        base.minArgs = 1;
        base.maxArgs = 1;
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
            if (!this.ClearErrorAndCheckArgCounts())
            {
                return double.NaN;
            }
            double d = this.operandList[0].Result;
            // A NaN operand does not cause an early return. Its message is appended and
            // Math.Truncate passes NaN through, so the caller still gets NaN. Example: 3.7 gives 3
            // and -3.7 gives -3.
            if (double.IsNaN(d))
            {
                this.ErrorMessage += this.operandList[0].ErrorMessage;
            }
            return Math.Truncate(d);
        }
    }

    /// <summary>
    /// Method to return the operator as a string.
    /// </summary>
    public override string ToString()
    {
        // With no operand attached yet, a fixed resource string is returned, so the empty list is
        // never indexed.
        if (operandList.Count == 0)
        {
            return ResourceStrings.GetString(1746006474);
        }
        return ResourceStrings.GetString(1746006506) + this.operandList[0] + FunctionEncoding.CloseParenthesis;
    }
   
    /// <summary>
    /// Method to return the operator as a string.
    /// </summary>
    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
        {
            return ResourceStrings.GetString(1746006474);
        }
        return ResourceStrings.GetString(1746006506) + this.operandList[0].ToStringWithEscapedTags() + FunctionEncoding.CloseParenthesis;
    }

    #endregion
}
