/*
 * Computes the arc cosine of its single operand as a one-argument function, printed as acos(...)
 * in both string forms.
 */
using System;
using System.Linq.Expressions;
using CalcEnginePlus;

sealed class ArcCosineOperator : Operator
{
    public ArcCosineOperator()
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
            double d = operandList[0].Result;
            if (Double.IsNaN(d)) ErrorMessage += operandList[0].ErrorMessage;
            // Math.Acos gives radians, so acos(1) is 0 and acos(-1) is pi; inputs outside -1 to 1
            // give NaN with no message added.
            return Math.Acos(d);
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0) return "acos()";
        return ("acos(" + operandList[0].ToString() + ")");
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0) return "acos()";
        return ("acos(" + operandList[0].ToStringWithEscapedTags() + ")");
    }
}
