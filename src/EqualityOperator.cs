/*
 * Compares two operands for equality and returns 1 or 0, either by evaluating them directly or by
 * building a LINQ expression tree. The constructor marks it as a Boolean operator, which
 * IfOperator requires of its condition. String literals are compared by their text ignoring case,
 * and numbers exactly. The static CustomEqualityCompare overloads reduce Guid, object and string
 * inputs to the same case-insensitive text comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using CalcEnginePlus;

sealed class EqualityOperator : Operator
{
    public EqualityOperator()
    {
        minArgs = 2;
        maxArgs = 2;
        precedence = 9;
        IsBooleanOperator = true;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts()) return double.NaN;
            Operand op1 = operandList[0];
            Operand op2 = operandList[1];

            // If either side is a string literal, both sides are compared as text without being
            // evaluated, so "ABC" and "abc" give 1.
            if (op1.IsStringLiteral || op2.IsStringLiteral)
            {
                return CustomEqualityCompare(op1.ToString(), op2.ToString()) ? 1D : 0D;
            }

            double d1 = op1.Result;
            double d2 = op2.Result;
            if (double.IsNaN(d1) || double.IsNaN(d2))
            {
                string sep = string.Empty;
                if (double.IsNaN(d1))
                {
                    ErrorMessage = ErrorMessage + sep + operandList[0].ErrorMessage;
                    sep = "; ";
                }
                if (double.IsNaN(d2)) ErrorMessage = ErrorMessage + sep + operandList[1].ErrorMessage;
                return double.NaN;
            }

            // This is exact double equality: 0.1 + 0.2 compared with 0.3 gives 0, because the sum
            // differs in its last bit.
            return (d1 == d2) ? 1d : 0d;
        }
    }

    internal override Expression BuildExpression(Dictionary<string, ParameterExpression> parameters)
    {
        if (!ClearErrorAndCheckArgCounts())
        {
            return null;
        }

        Operand op1 = this.operandList[0];
        Operand op2 = this.operandList[1];
        // A user-defined function on either side is rejected with CalcEngineException before
        // either side is built.
        if (op1 is CustomFunction)
        {
            throw new CalcEngineException("A user defined function, " + op1.ToString() +
                ", cannot be used in boolean expressions.");
        }
        if (op2 is CustomFunction)
        {
            throw new CalcEngineException("A user defined function, " + op2.ToString() +
                ", cannot be used in boolean expressions.");
        }

        Expression expr1 = op1.BuildExpression(parameters);
        Expression expr2 = op2.BuildExpression(parameters);

        // Both expressions pass by reference through AlignParameters, which may replace either
        // one, before Expression.Equal combines them.
        AlignParameters(ref expr1, ref expr2);

        return Expression.Equal(expr1, expr2);
    }

    internal static bool CustomEqualityCompare(string input1, Guid input2)
    {
        return CustomEqualityCompare(input1, input2.ToString());
    }

    internal static bool CustomEqualityCompare(Guid input1, string input2)
    {
        return CustomEqualityCompare(input1.ToString(), input2);
    }

    internal static bool CustomEqualityCompare(string input1, string input2)
    {
        // The third argument true ignores case under the current culture; two nulls compare equal,
        // and a null never equals a non-null string.
        return string.Compare(input1, input2, true) == 0;
    }

    internal static bool CustomEqualityCompare(object inputObject1, object inputObject2)
    {
        // The inputs compare as doubles when NormalizeTypeCode reports Double for both. Otherwise
        // null matches only null, and anything else falls back to a case-insensitive comparison of
        // the ToString results.
        if (Operator.NormalizeTypeCode(inputObject1) == TypeCode.Double && Operator.NormalizeTypeCode(inputObject2) == TypeCode.Double)
        {
            return Convert.ToDouble(inputObject1) == Convert.ToDouble(inputObject2);
        }

        if (inputObject1 == null)
        {
            if (inputObject2 == null)
            {
                return true;
            }
            return false;
        }

        if (inputObject2 == null)
        {
            return false;
        }

        return CustomEqualityCompare(inputObject1.ToString(), inputObject2.ToString());
    }

    public override string ToString()
    {
        if (operandList.Count == 0) return "(==)";

        if (1 == operandList.Count)
        {
            return "(" + operandList[0].ToString() + "==)";
        }

        return "(" + operandList[0] + "==" + operandList[1] + ")";
    }

    public override string ToStringWithEscapedTags()
    {
        if (operandList.Count == 0) return "(==)";

        if (1 == operandList.Count)
        {
            return "(" + operandList[0].ToStringWithEscapedTags() + "==)";
        }

        return "(" + operandList[0].ToStringWithEscapedTags() + "==" + operandList[1].ToStringWithEscapedTags() + ")";
    }
}
