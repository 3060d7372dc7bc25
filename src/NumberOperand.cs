/*
 * Holds a constant leaf, either a number or a raw string literal, and turns it into a LINQ
 * constant expression or back into formula text.
 */
using System;
using System.Linq.Expressions;
using System.Globalization;
using CalcEnginePlus;

internal sealed class NumberOperand : Operand    // Constant double type or string literal
{
    private readonly double number;

    public NumberOperand(double d)
    {
        number = d;
        // Invariant culture keeps the decimal point a period, so 1.5 prints as 1.5 in any locale.
        OriginalExpression = d.ToString(CultureInfo.InvariantCulture);
    }

    public NumberOperand(string literal)
    {
        // A string literal has no numeric value, so Result reads NaN and the text itself is kept
        // verbatim.
        number = double.NaN;
        OriginalExpression = literal;
        IsStringLiteral = true;
    }

    public override double Result => number;

    internal override Expression BuildExpression(System.Collections.Generic.Dictionary<string, ParameterExpression> parameters)
    {
        if (!ClearErrorAndCheckArgCounts())
            return null;

        // String literals become string-typed constants and numbers become double-typed ones; null
        // is returned when the inherited check fails.
        if (IsStringLiteral)
            return Expression.Constant(OriginalExpression, typeof(string));

        return Expression.Constant(number, typeof(double));
    }

    public override System.Collections.Generic.HashSet<string> RequiredTags => emptyHashset;
    public override System.Collections.Generic.HashSet<string> RequiredEntities => emptyHashset;

    internal override System.Collections.Generic.HashSet<object> CollectObjects()
        => emptyObjectset;

    public override string ToString()
    {
        // Attention! "orginalExpression" must not go to the specialized NumberFormatInfo that just outputs 2 decimal places here as we have to re-parse this output!

        if (IsStringLiteral)
            return OriginalExpression;
        return number.ToString(CultureInfo.InvariantCulture).Replace(',', '.');
    }

    public override string ToStringWithEscapedTags() => ToString();
};
