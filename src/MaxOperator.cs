/*
 * Returns the largest of one to 1000 operand results, written expect1ton(a, b, ...). Every operand
 * is evaluated even after a failure so that all error messages are collected, and any error makes
 * the whole result NaN.
 */
using System;
using System.Linq;
using System.Text;
using CalcEnginePlus;

sealed class MaxOperator : Operator
{
    public MaxOperator()
    {
        minArgs = 1;
        maxArgs = 1000;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts()) return double.NaN;

            // Starting from double.MinValue lets any finite operand replace it: operands 2, 7, 5
            // move the maximum to 2, then to 7, where it stays.
            double max = double.MinValue, d;
            int errorCount = 0;
            string sep = "";
            for (int i = 0; i < operandList.Count; i++)
            {
                d = operandList[i].Result;
                // A failing operand adds its message, separated by "; " from earlier ones, and is
                // left out of the comparison.
                if (double.IsNaN(d))
                {
                    errorCount++;
                    ErrorMessage = ErrorMessage + sep + operandList[i].ErrorMessage;
                    sep = "; ";
                    continue;
                }

                if (d > max)
                {
                    max = d;
                }
            }

            // When HasError is set, the maximum of the remaining operands is discarded and NaN is
            // returned.
            if (HasError)
            {
                max = double.NaN;
            }
            return max;
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0) return "expect1ton()";

        if( 1 == operandList.Count)
        {
            return "expect1ton(" + operandList[0].ToString() + ")"; 
        }

        // Operands are joined with ", " inside expect1ton(...); the single-operand branch above
        // gives the same text as this loop.
        StringBuilder inputOperandListName = new StringBuilder("expect1ton(");
        string separator = "";
        for (int i = 0; i < operandList.Count; i++)
        {
            inputOperandListName.Append(separator + operandList[i].ToString());
            separator = ", ";
        }
        inputOperandListName.Append(")");

        return (inputOperandListName.ToString());
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0) return "expect1ton()";

        if (1 == operandList.Count)
        {
            return "expect1ton(" + operandList[0].ToStringWithEscapedTags() + ")";
        }

        StringBuilder inputOperandListName = new StringBuilder("expect1ton(");
        string separator = "";
        for (int i = 0; i < operandList.Count; i++)
        {
            inputOperandListName.Append(separator + operandList[i].ToStringWithEscapedTags());
            separator = ", ";
        }
        inputOperandListName.Append(")");

        return (inputOperandListName.ToString());
    }
}
