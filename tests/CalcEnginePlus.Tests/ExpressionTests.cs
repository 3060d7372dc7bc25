/*
 * Tests Parser through its results: evaluation, built-in functions, error messages, formula text,
 * formatting, dependency sets and expression splitting. Every test that parses runs inside
 * MaintenanceWindow.Run. Between 01:00 and 05:00 local time, Run expects a CalcEngineException
 * mentioning maintenance instead of the assertions passing. The tests that never parse, such as
 * the custom-function printing and the splitter, call the code directly.
 */
using System;
using System.Collections.Generic;
using CalcEnginePlus;
using Xunit;

namespace CalcEnginePlus.Tests
{
    public class ExpressionTests
    {
        [Fact]
        public void Parse_EvaluatesNumbersConstantsParenthesesAndPlainOperators()
        {
            MaintenanceWindow.Run(() =>
            {
                var parser = new Parser();
                // Parentheses, a leading minus, a dropped plus and the constant pi are checked
                // together.
                Assert.Equal(4, parser.Parse("(4)").Result);
                Assert.Equal(-2.5, parser.Parse("-2.5").Result);
                Assert.Equal(3, parser.Parse("max(+3, -2)").Result);
                Assert.Equal(Math.PI, parser.Parse("pi").Result);
                // Comparisons give 1 for true and 0 for false.
                Assert.Equal(1, parser.Parse("2 == 2").Result);
                Assert.Equal(0, parser.Parse("2 == 3").Result);
                // Bitwise AND: 6 is 110 and 3 is 011, which leaves 010, that is 2.
                Assert.Equal(2, parser.Parse("6 & 3").Result);
                Assert.False(parser.Parse("6 & 3").HasError);
            });
        }

        [Fact]
        public void Parse_EmptyTextGivesErrorOperand()
        {
            MaintenanceWindow.Run(() =>
            {
                // Empty text does not throw; it yields an operand whose error message says the
                // postfix expression is empty.
                var result = new Parser().Parse("");
                Assert.True(result.HasError);
                Assert.Equal("Post Fix Expression is empty", result.ErrorMessage);
            });
        }

        [Fact]
        public void Parse_StrayCharacterThrowsWithWhatHappenedAffectedAndToDo()
        {
            MaintenanceWindow.Run(() =>
            {
                // Inside the maintenance window, Throws rethrows the refusal so that Run checks it
                // instead.
                var e = MaintenanceWindow.Throws(() => new Parser().Parse("2 $ 3"));
                Assert.Contains("$", e.WhatHappened);
                Assert.False(string.IsNullOrEmpty(e.WhatIsAffected));
                Assert.False(string.IsNullOrEmpty(e.WhatToDo));
            });
        }

        /// <summary>
        /// Angles are in radians, so atan(1) is pi/4. log takes the base second, so log(8, 2) is 3.
        /// netpresentvalue(0.1, 110, 121) is 110/1.1 + 121/1.21 = 100 + 100 = 200. futurevalue(0,
        /// 10, -100) at zero rate is 10 payments of 100.
        /// </summary>
        [Theory]
        [InlineData("sin(0)", 0)]
        [InlineData("cos(0)", 1)]
        [InlineData("tan(0)", 0)]
        [InlineData("asin(1)", Math.PI / 2)]
        [InlineData("acos(1)", 0)]
        [InlineData("atan(1)", Math.PI / 4)]
        [InlineData("sinh(0)", 0)]
        [InlineData("cosh(0)", 1)]
        [InlineData("tanh(0)", 0)]
        [InlineData("ln(e)", 1)]
        [InlineData("log(8, 2)", 3)]
        [InlineData("log10(100)", 2)]
        [InlineData("exp(0)", 1)]
        [InlineData("pow(2, 10)", 1024)]
        [InlineData("sqrt(16)", 4)]
        [InlineData("abs(-3.5)", 3.5)]
        [InlineData("floor(-2.1)", -3)]
        [InlineData("ceiling(2.1)", 3)]
        [InlineData("round(2.567, 2)", 2.57)]
        [InlineData("truncate(-3.7)", -3)]
        [InlineData("min(3, 1, 2)", 1)]
        [InlineData("max(-2, 5)", 5)]
        [InlineData("sum(1, 2, 3)", 6)]
        [InlineData("average(1, 2, 6)", 3)]
        [InlineData("iif(2 == 2, 10, 20)", 10)]
        [InlineData("iif(2 == 3, 10, 20)", 20)]
        [InlineData("minimum(5, 2, 10)", 3)]
        [InlineData("futurevalue(0, 10, -100)", 1000)]
        [InlineData("netpresentvalue(0.1, 110, 121)", 200)]
        [InlineData("year(date(2024, 5, 17, 13, 45, 30))", 2024)]
        [InlineData("month(date(2024, 5, 17, 13, 45, 30))", 5)]
        [InlineData("day(date(2024, 5, 17, 13, 45, 30))", 17)]
        [InlineData("hourofday(date(2024, 5, 17, 13, 45, 30))", 13)]
        [InlineData("minute(date(2024, 5, 17, 13, 45, 30))", 45)]
        [InlineData("secondofday(date(2024, 5, 17, 13, 45, 30))", 30)]
        [InlineData("day(makedate(2020, 2, 29))", 29)]
        public void Parse_BuiltInFunctions(string expression, double expected)
        {
            MaintenanceWindow.Run(() =>
            {
                var result = new Parser().Parse(expression);
                // Compares to 9 decimal places, so the results of pi-based and exponential
                // functions need not match exactly.
                Assert.Equal(expected, result.Result, 9);
                // The operand's message is shown as the failure text when an error is reported.
                Assert.False(result.HasError, result.ErrorMessage);
            });
        }

        [Fact]
        public void Parse_RandomAndNow()
        {
            MaintenanceWindow.Run(() =>
            {
                var parser = new Parser();
                var random = parser.Parse("random()").Result;
                // InRange is inclusive at both ends.
                Assert.InRange(random, 0, 1);
                // now() yields an OLE Automation date number, which is converted back and must lie
                // within a minute of the local clock.
                var now = DateTime.FromOADate(parser.Parse("now()").Result);
                Assert.InRange(now, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            });
        }

        [Fact]
        public void Parse_FunctionErrors()
        {
            MaintenanceWindow.Run(() =>
            {
                var parser = new Parser();

                // An unknown name does not throw. It parses to UnknownFunctionOperator, and
                // reading its Result gives NaN.
                var unknown = parser.Parse("nosuchfunction(1, 2)");
                Assert.IsType<UnknownFunctionOperator>(unknown);
                Assert.Equal("Unknown function: 'nosuchfunction'", unknown.ErrorMessage);
                Assert.True(double.IsNaN(unknown.Result));

                var tooMany = parser.Parse("sqrt(1, 2)");
                // The message is read without evaluating Result first, so the count error is
                // present right after parsing.
                Assert.Equal("Error: Too many operands. Maximum is 1", tooMany.ErrorMessage);

                var tooFew = parser.Parse("pow(2)");
                Assert.True(double.IsNaN(tooFew.Result));
                Assert.Equal("Too few arguments -- 2 at least required", tooFew.ErrorMessage);

                // A nonzero literal is still rejected, because the first operand must be a
                // comparison.
                var notAComparison = parser.Parse("iif(1, 10, 20)");
                Assert.True(double.IsNaN(notAComparison.Result));
                Assert.Equal("The first operand must be a Boolean expression.", notAComparison.ErrorMessage);

                var negativeDecimals = parser.Parse("round(25, -1)");
                Assert.True(double.IsNaN(negativeDecimals.Result));
                Assert.Contains("digits", negativeDecimals.ErrorMessage);
            });
        }

        [Fact]
        public void FormulaTextAndFormatting()
        {
            MaintenanceWindow.Run(() =>
            {
                var tags = new Tags();
                // Gives the tag x the value 16, so sqrt(x) evaluates to 4.
                tags.Values["x"] = 16;
                var parser = new Parser(tags);

                var sqrt = parser.Parse("sqrt(x)");
                // The function name is printed capitalised, and the escaped form puts the tag in
                // angle brackets.
                Assert.Equal("Sqrt(x)", sqrt.ToString());
                Assert.Equal("Sqrt(<x>)", sqrt.ToStringWithEscapedTags());
                // With no argument and no FormatString set, the default layout shows the result
                // and an empty error line. Once FormatString is set, it replaces that layout.
                Assert.Equal(">Result = 4\n>Error = ", sqrt.FormatResult());
                Assert.Equal("4.00", sqrt.FormatResult("{0:0.00}"));
                sqrt.FormatString = "[{0}]";
                Assert.Equal("[4]", sqrt.FormatResult());

                var date = parser.Parse("date(2024, 5, 17, 13, 45, 30)");
                // A date result accepts a date format string instead of a numeric one.
                Assert.Equal("2024-05-17 13:45", date.FormatResult("yyyy-MM-dd HH:mm"));

                Assert.Contains("digits", parser.Parse("round(x, digits)").ToString());
                // makedate with a literal 0 zone and with an unset tag named zone must print
                // identically, in both the plain and escaped forms.
                var utc = parser.Parse("makedate(2024, 5, 17, 0)");
                var noZone = parser.Parse("makedate(2024, 5, 17, zone)");
                Assert.Equal(utc.ToString(), noZone.ToString());
                Assert.Equal(utc.ToStringWithEscapedTags(), noZone.ToStringWithEscapedTags());
            });
        }

        private class Scale : CustomFunction
        {
            /// <summary>
            /// Used only for printing, so its result is a constant.
            /// </summary>
            public override double Result => 0;
        }

        [Fact]
        public void CustomFunction_PrintsAMissingOperand()
        {
            var function = new Scale();
            // A null operand is printed as "[NO ARGUMENT]" inside the class name's call text.
            function.operandList.Add(null);
            Assert.Equal("Scale([NO ARGUMENT])", function.ToString());
            Assert.Equal("Scale([NO ARGUMENT])", function.ToStringWithEscapedTags());
        }

        [Fact]
        public void DependencyAnalysis()
        {
            MaintenanceWindow.Run(() =>
            {
                var subs = new SubExpressions();
                // A sub-expression service maps A to "sqrt(y)".
                subs.Expressions["A"] = "sqrt(y)";
                var parser = new Parser(new Tags(), (ISubExpressionService)subs);

                var result = parser.Parse("max(x, A, 2)");
                // RequiredTags expands A into its own tag y, while RequiredEntities keeps A as
                // named.
                Assert.Equal(new HashSet<string> { "x", "y" }, result.RequiredTags);
                Assert.Equal(new HashSet<string> { "x", "A" }, result.RequiredEntities);
                Assert.Equal(3, result.OperandsOfType<Operand>().Count);
                Assert.Null(result.As<DateOperator>());
                // now() parses to a DateOperator, which max does not.
                Assert.NotNull(parser.Parse("now()").As<DateOperator>());
            });
        }

        [Fact]
        public void SeparateExpressions_GivesEachExpressionOfTheList()
        {
            var expressions = new TagExpressionSplitter().SeparateExpressions("max(a, b), c");
            // Only the top-level comma splits the text, so "max(a, b)" stays whole, with its inner
            // space removed.
            Assert.Equal(new List<string> { "max(a,b)", "c" }, expressions);
        }

        [Fact]
        public void MaintenanceWindow_From1To5EveryParseIsRefused()
        {
            // Checks the window directly rather than through Run. Inside it, even "1" is refused
            // with a WhatHappened text; outside it, "1" parses to 1.
            if (MaintenanceWindow.IsOpen)
            {
                var e = Assert.Throws<CalcEngineException>(() => new Parser().Parse("1"));
                Assert.False(string.IsNullOrEmpty(e.WhatHappened));
            }
            else
            {
                Assert.Equal(1, new Parser().Parse("1").Result);
            }
        }
    }
}
