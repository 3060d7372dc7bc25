#region using directives

using System;
using CalcEnginePlus;

#endregion

/// <summary>
/// Represents a Tangent Hyperbolic operator
/// </summary>
internal sealed class TanhOperator : Operator
{
    public TanhOperator()
    {
        this.minArgs = 1;
        this.maxArgs = 1;
        this.precedence = 100;
    }

    /// <summary>
    /// Returns the result of this Operator.
    /// </summary>
    public override double Result
    {
        get
        {
            if (!this.ClearErrorAndCheckArgCounts())
            {
                return double.NaN;
            }

            // Get the operand
            double op = base.operandList[0].Result;
            if (double.IsNaN(op))
            {
                base.ErrorMessage += base.operandList[0].ErrorMessage;
            }

            return Math.Tanh(op);
        }
    }

    /// <summary>
    /// Return the contents of this Operator in string form, such as "TANH(value)"
    /// </summary>
    /// <returns>the operator as a string</returns>
    public override string ToString()
    {
        if (base.operandList.Count == 0)
        {
            return "TANH()";
        }

        return "TANH(" + base.operandList[0].ToString() + ")";
    }

    public override string ToStringWithEscapedTags()
    {
        if (base.operandList.Count == 0)
        {
            return "TANH()";
        }

        return "TANH(" + base.operandList[0].ToStringWithEscapedTags() + ")";
    }
}
