/*
 * Returns its single operand's value unchanged, at precedence 100, and copies the operand's error
 * message when the value is NaN. Its text forms print only the operand, so the operator leaves no
 * mark in the printed expression.
 */
#region using directives

using CalcEnginePlus;

#endregion

/// <summary>
/// Passes the value of its single operand through unchanged.
/// </summary>
internal sealed class PassThroughOperator : Operator
{
    public PassThroughOperator()
    {
        this.minArgs = 1;
        this.maxArgs = 1;
        this.precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!this.ClearErrorAndCheckArgCounts())
            {
                return double.NaN;
            }

            double op = base.operandList[0].Result;
            if (double.IsNaN(op))
            {
                // The message is replaced, not appended to whatever this operator already holds.
                base.ErrorMessage = base.operandList[0].ErrorMessage;
            }

            return op;
        }
    }

    public override string ToString()
    {
        if (base.operandList.Count == 0)
        {
            return "(INVALID TRIM ARGUMENT)";
        }
        else
        {
            return base.operandList[0].ToString();
        }
    }

    public override string ToStringWithEscapedTags()
    {
        if (base.operandList.Count == 0)
        {
            return "(INVALID TRIM ARGUMENT)";
        }
        else
        {
            return base.operandList[0].ToStringWithEscapedTags();
        }
    }
}
