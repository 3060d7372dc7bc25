/*
 * Sorts the command-line arguments into numeric tag values and expressions, then parses and
 * evaluates each expression against those tags and prints its result and error text. Every
 * assignment is read before any expression is parsed, so an assignment may come after the
 * expression that uses it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CalcEnginePlus;

/// <summary>
/// Parses every argument as an expression; NAME=VALUE arguments give the values of tags.
/// </summary>
internal static class Program
{
    private class TagValues : ITagValueService
    {
        /// <summary>
        /// Names match without regard to case, so a later "X=2" replaces an earlier "x=1".
        /// </summary>
        public readonly Dictionary<string, double> Values = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);

        public double GetNumericValue(string tagname, out bool tagFound, out string errorMessage)
        {
            tagFound = Values.TryGetValue(tagname, out double value);
            errorMessage = tagFound ? null : "Tag not found: " + tagname;
            // A missing tag returns NaN with the message set, so the operators above it report it
            // as an error.
            return tagFound ? value : double.NaN;
        }
    }

    private static void Main(string[] args)
    {
        var tags = new TagValues();
        var expressions = new List<string>();
        foreach (var arg in args)
        {
            var parts = arg.Split('=');
            // A value counts only with exactly one '=' and a number after it, so "a=b=c" and
            // "x=abc" are treated as expressions.
            if (parts.Length == 2 && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                tags.Values[parts[0].Trim()] = value;
            else
                expressions.Add(arg);
        }

        var parser = new Parser(tags);
        foreach (var expression in expressions)
        {
            // A CalcEngineException ends only the current expression, and the loop goes on to the
            // next one.
            try
            {
                var operand = parser.Parse(expression);
                var result = operand.Result;
                Console.WriteLine(expression + "  Result = " + result.ToString(CultureInfo.InvariantCulture) + "  ErrorMessage = " + operand.ErrorMessage);
            }
            catch (CalcEngineException e)
            {
                Console.WriteLine(expression + "  " + e.Message);
            }
        }
    }
}
