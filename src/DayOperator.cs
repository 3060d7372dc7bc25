/*
 * Returns the day of the month, 1 to 31, of the date its single operand represents, and renders
 * the call as formula text. Conversion is delegated to ConvertOperandToDateTime, and a
 * DateTime.MinValue result from it is treated as failure. The string methods differ only in
 * whether the operand is escaped.
 */
using System;
using System.Text;
using System.Linq.Expressions;
using CalcEnginePlus;

/// <summary>
/// Class to support Day function. The Day function will find the day of the month of a date.
/// </summary>
internal sealed class DayOperator : Operator
{
    public DayOperator()
    {
        base.minArgs = 1;
        // Exactly one argument is accepted, with the same precedence 100 as the other
        // single-argument functions.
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
            DateTime d = ConvertOperandToDateTime(operandList[0]);
            // DateTime.MinValue serves as the failure signal, so NaN is returned. No operand
            // message is copied here, unlike in the numeric functions.
            if (d == DateTime.MinValue)
            {
                return double.NaN;
            }
            // Example: a date on the 14th of any month gives 14.
            return d.Day;
        }
    }

    /// <summary>
    /// Method to return the operator as a string.
    /// </summary>
    public override string ToString()
    {
        if (operandList.Count == 0)
        {
            return ResourceStrings.GetString(1745995413);
        }
        // A resource string supplies the function's opening text. The operand follows, and
        // CloseParenthesis ends the call.
        return ResourceStrings.GetString(1745995447) + this.operandList[0] + FunctionEncoding.CloseParenthesis;
    }
   
    /// <summary>
    /// Method to return the operator as a string.
    /// </summary>
    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0)
        {
            return ResourceStrings.GetString(1745995413);
        }
        return ResourceStrings.GetString(1745995447) + this.operandList[0].ToStringWithEscapedTags() + FunctionEncoding.CloseParenthesis;
    }

    #endregion
}
