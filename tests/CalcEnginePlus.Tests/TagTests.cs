/*
 * Checks how the Parser reads tag values and tag texts through a Tags service, and what it reports
 * when a tag is missing. It also covers calculated tags that come from a sub-expression service or
 * are stored under a name by Parse(name, expression), the errors raised by self-references and
 * loops, and the aggregation of a parent's children. Every test runs its body inside
 * MaintenanceWindow.Run. MaintenanceWindow.Throws returns the captured exception, and the test
 * then checks its Message.
 */
using System.Collections.Generic;
using CalcEnginePlus;
using Xunit;

namespace CalcEnginePlus.Tests
{
    public class TagTests
    {
        [Fact]
        public void Tags_AreReadThroughTheService()
        {
            MaintenanceWindow.Run(() =>
            {
                var tags = new Tags();
                tags.Values["x"] = 16;
                tags.Texts["name"] = "pump 7";
                var parser = new Parser(tags);

                // With x = 16, sqrt(x) is 4, and adding 1 gives 5.
                Assert.Equal(5, parser.Parse("sum(sqrt(x), 1)").Result);
                // A tag that holds only text shows that text on the Result line of FormatResult,
                // and the Error line stays empty.
                Assert.Equal(">Result = pump 7\n>Error = ", parser.Parse("name").FormatResult());

                // A tag known by unique id is read under that id, as number and as text
                var contextual = new ContextualSubExpressions();
                // The entry has no parent (null) and unique id 7, so the name "pump" is looked up
                // under the key "7" in both Values and Texts.
                contextual.Entries.Add((null, new TagTuplet(7, "pump", null)));
                tags.Values["7"] = 3;
                tags.Texts["7"] = "pump 7";
                var byId = new Parser(tags, contextual).Parse("pump");
                Assert.Equal(3, byId.Result);
                Assert.Equal(">Result = pump 7\n>Error = ", byId.FormatResult());
            });
        }

        [Fact]
        public void Tags_NotFoundCarryTheServiceMessageOrTheOperandsOwn()
        {
            MaintenanceWindow.Run(() =>
            {
                // When NotFoundMessage is set, the error for the missing tag y is exactly that
                // text.
                var tags = new Tags { NotFoundMessage = "no such tag" };
                var missing = new Parser(tags).Parse("sqrt(y)");
                Assert.True(double.IsNaN(missing.Result));
                Assert.Equal("no such tag", missing.ErrorMessage);
                Assert.Equal(">Result = NaN\n>Error = no such tag", missing.FormatResult());
                // A missing tag used as an argument to date or futurevalue also yields NaN.
                var date = new Parser(tags).Parse("date(y, 5, 17, 13, 45, 30)");
                Assert.True(double.IsNaN(date.Result));
                Assert.Equal("no such tag", date.ErrorMessage);
                Assert.True(double.IsNaN(new Parser(tags).Parse("futurevalue(0.1, 10, -100, 0, y)").Result));

                // Without a service message, the error still names the missing tag.
                tags.NotFoundMessage = null;
                var silent = new Parser(tags).Parse("sqrt(y)");
                Assert.True(double.IsNaN(silent.Result));
                Assert.Contains("y", silent.ErrorMessage);
            });
        }

        [Fact]
        public void CalculatedTags_AreParsedOnceAndReferenced()
        {
            MaintenanceWindow.Run(() =>
            {
                var tags = new Tags();
                tags.Values["x"] = 16;
                tags.Values["A"] = 100;
                var subs = new SubExpressions();
                subs.Expressions["A"] = "sqrt(x)";
                // The cast picks the constructor overload that takes an ISubExpressionService.
                var parser = new Parser(tags, (ISubExpressionService)subs);

                // A and [A] both resolve to the calculated sqrt(x) = 4, giving a sum of 8, so the
                // stored value 100 is not used for either.
                Assert.Equal(8, parser.Parse("sum(A, [A])").Result);
                // @(A) reads the stored tag value 100 instead of the sub-expression.
                Assert.Equal(100, parser.Parse("@(A)").Result);
                // A was already parsed and kept as sqrt(x), so it stays 4 after the service
                // changes and sum(A, 1) is 5, not 17.
                subs.Expressions["A"] = "x";
                Assert.Equal(5, parser.Parse("sum(A, 1)").Result);

                // Stores T as a calculated tag with value 4 + 2 = 6, which a later parse then
                // reads as 6 + 1 = 7.
                parser.Parse("T", "sum(A, 2)");
                Assert.Equal(7, parser.Parse("sum(T, 1)").Result);

                // With 50 tags kept, a kept tag can still be parsed again; a new one is refused
                var full = new Parser(tags);
                // Fills the parser with 50 kept tags, T0 to T49.
                for (int i = 0; i < 50; i++)
                    full.Parse("T" + i, "1");
                Assert.Equal(2, full.Parse("T0", "2").Result);
                // A 51st name is refused with a message that contains "limits".
                Assert.Contains("limits", MaintenanceWindow.Throws(() => full.Parse("T50", "1")).Message);
            });
        }

        [Fact]
        public void CalculatedTags_LoopsGiveTheirErrors()
        {
            MaintenanceWindow.Run(() =>
            {
                var subs = new SubExpressions();
                subs.Expressions["L1"] = "sum(L2, 1)";
                subs.Expressions["L2"] = "sum(L1, 1)";
                var parser = new Parser(new Tags(), (ISubExpressionService)subs);

                // A named tag whose expression refers to its own name is rejected.
                var self = parser.Parse("T", "sum(T, 1)");
                Assert.Equal("Tagname cannot include itself: \"T\"", self.ErrorMessage);

                // L1 and L2 refer to each other through the service, so L1 comes back to itself.
                var loop = parser.Parse("sum(L1, 1)");
                Assert.StartsWith("Recursive tag reference is not supported: 'L1'", loop.ErrorMessage);

                // A and B are stored first, so redefining A through B would close a loop; this
                // case throws a CalcEngineException instead of returning an error.
                parser.Parse("A", "sum(x, 1)");
                parser.Parse("B", "sum(A, 1)");
                var e = Assert.Throws<CalcEngineException>(() => parser.Parse("A", "sum(B, 1)"));
                Assert.Contains("infinite loop", e.WhatHappened);
            });
        }

        [Fact]
        public void Children_OfAParentAreAggregated()
        {
            MaintenanceWindow.Run(() =>
            {
                var tags = new Tags();
                tags.Values["x"] = 16;
                var subs = new SubExpressions();
                // Parent's sum(children) adds sqrt(16) = 4 and 2, giving 6.
                subs.Children["Parent"] = new List<string> { "C1", "C2" };
                subs.Expressions["C1"] = "sqrt(x)";
                subs.Expressions["C2"] = "2";
                Assert.Equal(6, new Parser(tags, (IHierarchySubExpressionService)subs).Parse("Parent", "sum(children)").Result);

                var contextual = new ContextualSubExpressions();
                // Children are found by the parent's unique id 1: sqrt(16) = 4 plus max(16, 20) =
                // 20 gives 24.
                contextual.Entries.Add((null, new TagTuplet(1, "Parent", "sum(children)")));
                contextual.Entries.Add((1, new TagTuplet(11, "C1", "sqrt(x)")));
                contextual.Entries.Add((1, new TagTuplet(12, "C2", "max(x, 20)")));
                Assert.Equal(24, new Parser(tags, contextual).Parse("Parent", "sum(children)").Result);
            });
        }

        [Fact]
        public void Children_NeedTheirParent()
        {
            MaintenanceWindow.Run(() =>
            {
                var subs = new SubExpressions();
                // Without a parent name, the message depends on the service type: a hierarchy
                // service asks for a name, and a contextual one asks for a unique id.
                var e = MaintenanceWindow.Throws(() => new Parser(new Tags(), (IHierarchySubExpressionService)subs).Parse("sum(children)"));
                Assert.Equal("'children' needs the name of its parent tag", e.Message);

                var contextual = new ContextualSubExpressions();
                e = MaintenanceWindow.Throws(() => new Parser(new Tags(), contextual).Parse("sum(children)"));
                Assert.Equal("'children' needs the unique id of its parent tag", e.Message);
            });
        }
    }
}
