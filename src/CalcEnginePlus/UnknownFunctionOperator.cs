/*
 * Marks a function node as failed. It keeps the given message as its error, accepts 0 to 1000
 * arguments, always evaluates to NaN and prints as its original expression text.
 */
using System;

namespace CalcEnginePlus
{
    public class UnknownFunctionOperator : Operator
    {
        public UnknownFunctionOperator(string msg)
        {
            ErrorMessage = msg;

            minArgs = 0;
            maxArgs = 1000;
        }

        public override double Result
        {
            get
            {
                return Double.NaN;
            }
        }

        public override string ToStringWithEscapedTags()
        {
            return OriginalExpression;
        }

        public override string ToString()
        {
            return OriginalExpression;
        }
    }
}
