/*
 * Computes the floating-point remainder of the first operand divided by the second, with exactly
 * two operands and precedence 13. C#'s % on doubles keeps the sign of the dividend, so 7.5 % 2 is
 * 1.5 and -7 % 3 is -1, while a zero divisor gives NaN.
 */
#region using directives

using CalcEnginePlus;

#endregion

/// <summary>
/// Returns a modulus from the operands. Requires two operands.
/// </summary>
internal sealed class ModulusOperator : Operator
{
    public ModulusOperator()
    {
        minArgs = 2;
        maxArgs = 2;
        this.precedence = 13;
    }

    /// <summary>
    /// Returns the result from this Operator evaluation
    /// </summary>
    public override double Result
    {
        get
        {
            // A wrong argument count yields NaN before either operand is read.
            if (!this.ClearErrorAndCheckArgCounts())
            {
                return double.NaN;
            }

            // Get the two operands
            double op1 = base.operandList[0].Result;
            double op2 = base.operandList[1].Result;
            // A NaN operand does not stop the calculation, since the remainder is NaN anyway. Each
            // failed operand's message is appended to this operator's own, joined by a comma when
            // both failed.
            if (double.IsNaN(op1) || double.IsNaN(op2))
            {
                string separator = string.Empty;
                if (double.IsNaN(op1))
                {
                    base.ErrorMessage = base.ErrorMessage + separator + base.operandList[0].ErrorMessage;
                    separator = ", ";
                }

                if (double.IsNaN(op2))
                {
                    base.ErrorMessage = base.ErrorMessage + separator + base.operandList[1].ErrorMessage;
                    separator = ", ";
                }
            }

            return op1 % op2;
        }
    }

    /// <summary>
    /// Returns the contents of this Operator in string form
    /// </summary>
    /// <returns>the operator in string form</returns>
    public override string ToString()
    {
        // Missing operands are printed as placeholders instead of failing, so an incomplete tree
        // can still be shown as text.
        if (base.operandList.Count == 0)
        {
            return "[NO OPERAND]";
        }

        if (1 == base.operandList.Count)
        {
            return "(" + base.operandList[0].ToString() + "%[NO 2ND OPERAND])";
        }
        else
        {
            return "(" + base.operandList[0].ToString() + "%" + base.operandList[1].ToString() + ")";
        }
    }

    public override string ToStringWithEscapedTags()
    {
        if (base.operandList.Count == 0)
        {
            return "[NO OPERAND]";
        }

        if (1 == base.operandList.Count)
        {
            return "(" + base.operandList[0].ToStringWithEscapedTags() + "%[NO 2ND OPERAND])";
        }
        else
        {
            return "(" + base.operandList[0].ToStringWithEscapedTags() + "%" + base.operandList[1].ToStringWithEscapedTags() + ")";
        }
    }
}
