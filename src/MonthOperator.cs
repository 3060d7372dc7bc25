/*
 * Gives the month number, 1 to 12, of the date its single operand converts to, and prints itself
 * back as Month(...) formula text.
 */
using System;
using System.Linq.Expressions;
using CalcEnginePlus;

internal sealed class MonthOperator : Operator    // Month number in passed date
{
    public MonthOperator() { minArgs = 1; maxArgs = 1; precedence = 100; }
    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            DateTime date = ConvertOperandToDateTime(operandList[0]);
            // DateTime.MinValue counts as no date and becomes NaN, the same marker the Date
            // function returns when construction fails.
            return date == DateTime.MinValue ? double.NaN : date.Month;
        }
    }
    public override string ToString()
    {
        return operandList.Count == 0 ? "Month()<ARGERR>" : "Month(" + operandList[0].ToString() + ")";
    }
    public override string ToStringWithEscapedTags()
    {
        return operandList.Count == 0 ? "Month()<ARGERR>" : "Month(" + operandList[0].ToStringWithEscapedTags() + ")";
    }
};
