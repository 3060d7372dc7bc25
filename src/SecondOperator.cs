/*
 * Returns the seconds component, 0 to 59, of its one operand converted to a DateTime, written
 * secondofday(...).
 */
using System;
using System.Linq.Expressions;
using CalcEnginePlus;

/// <summary>
///  Return the Second of Day given a DateTime operand
/// </summary>
sealed class SecondOperator : Operator
{
    public SecondOperator() 
    {
        minArgs = 1;
        maxArgs = 1;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts()) return double.NaN;

            DateTime dt = ConvertOperandToDateTime(operandList[0]);
            // A DateTime.MinValue conversion result counts as failure and gives NaN, with no
            // message added here; 14:05:30 gives 30, not the seconds since midnight.
            if (dt == DateTime.MinValue) return double.NaN;

            return dt.Second;
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0) return "secondofday()";
        return ("secondofday(" + operandList[0].ToString() + ")"); 
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0) return "secondofday()";
        return ("secondofday(" + operandList[0].ToStringWithEscapedTags() + ")");
    }
}
