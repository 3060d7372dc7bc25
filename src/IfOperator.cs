/*
 * Chooses between two values by a Boolean condition and takes exactly three operands, written
 * iif(condition, trueValue, falseValue). The condition must be an operator flagged
 * IsBooleanOperator, such as EqualityOperator, and the result is the value of the selected
 * operand.
 */
using System;
using System.Linq;

using CalcEnginePlus;

sealed class IfOperator : Operator
{
    public IfOperator()
    {
        minArgs = 3;
        maxArgs = 3;
        precedence = 100;
    }

    //For reference, this function takes 3 args ( <true-false operand>, trueValue, falseValue))
    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts()) return double.NaN;
            // The check reads the operand's flag, not its value, so a plain number used as the
            // condition is rejected even when it equals 1; this message replaces any earlier text.
            if (!operandList[0].IsBooleanOperator)
            {
                ErrorMessage = "The first operand must be a Boolean expression.";
                return double.NaN;
            }
            // All three operands are evaluated before the choice; a NaN from the branch not chosen
            // is ignored and its message is not copied.
            double d1 = operandList[0].Result;
            double d2 = operandList[1].Result;
            double d3 = operandList[2].Result;

            if (double.IsNaN(d1))
            {
                ErrorMessage = operandList[0].ErrorMessage;
                return double.NaN;
            }

            //Now return something..
            if (Convert.ToInt32(d1) == 1)
            {
                if (Double.IsNaN(d2)) ErrorMessage += operandList[1].ErrorMessage;
                return d2;
            }
            else
            {
                if (Double.IsNaN(d3)) ErrorMessage += operandList[2].ErrorMessage;
                return d3;
            }
        } // Result
    }

    public override string ToString()
    {
        if (operandList.Count == 0) return "iif()";

        if (1 == operandList.Count)
        {
            return ("iif(" + operandList[0] + ")");
        }

        if (2 == operandList.Count)
        {
            return ("iif(" + operandList[0] + ", " + operandList[1] + ")");
        }

        return ("iif(" + operandList[0] + ", " + operandList[1] + ", " + operandList[2] + ")");
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0) return "iif()";

        if (1 == operandList.Count)
        {
            return ("iif(" + operandList[0].ToStringWithEscapedTags() + ")");
        }

        if (2 == operandList.Count)
        {
            return ("iif(" + operandList[0].ToStringWithEscapedTags() + ", " + operandList[1].ToStringWithEscapedTags() + ")");
        }

        return ("iif(" + operandList[0].ToStringWithEscapedTags() + ", " + operandList[1].ToStringWithEscapedTags() + ", " + operandList[2].ToStringWithEscapedTags() + ")");
    }
}
