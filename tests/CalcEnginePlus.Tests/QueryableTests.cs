/*
 * Tests Parser.CreateQueryable, which filters an in-memory sequence with a condition written as
 * expression text. The cases cover numeric and quoted-string comparisons, a nested property path,
 * an empty filter, and ExpandoObject items whose members exist only at run time. A filter that
 * fails to parse must throw CalcEngineException. Both tests run inside MaintenanceWindow.Run, so
 * between 01:00 and 05:00 they expect the refusal instead.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using CalcEnginePlus;
using Xunit;

namespace CalcEnginePlus.Tests
{
    public class QueryableTests
    {
        public class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }
            public Person Boss { get; set; }
        }

        [Fact]
        public void CreateQueryable_KeepsTheMatchingItems()
        {
            MaintenanceWindow.Run(() =>
            {
                var boss = new Person { Name = "z", Age = 50 };
                var people = new List<Person>
                {
                    new Person { Name = "x", Age = 30, Boss = boss },
                    new Person { Name = "y", Age = 40, Boss = boss },
                    new Person { Name = "w", Age = 30, Boss = new Person { Name = "v" } }
                };
                var parser = new Parser();

                // The matches keep their list order: x and w are the two people aged 30.
                Assert.Equal(new[] { "x", "w" }, parser.CreateQueryable(people, "Age == 30").Select(p => p.Name));
                Assert.Equal(new[] { "x" }, parser.CreateQueryable(people, "Name == 'x'").Select(p => p.Name));
                // The path follows Boss into Name. w's boss is named v, so only x and y match.
                Assert.Equal(new[] { "x", "y" }, parser.CreateQueryable(people, "Boss.Name == 'z'").Select(p => p.Name));
                // An empty filter keeps all three items.
                Assert.Equal(3, parser.CreateQueryable(people, "").Count());

                dynamic first = new ExpandoObject();
                first.Age = 31;
                dynamic second = new ExpandoObject();
                second.Age = 32;
                var items = new List<ExpandoObject> { first, second };
                // Same checks that the original instance comes back, not a copy.
                Assert.Same(first, parser.CreateQueryable(items, "Age == 31").Single());
            });
        }

        [Fact]
        public void CreateQueryable_FilterThatDoesNotParseThrows()
        {
            MaintenanceWindow.Run(() =>
            {
                var people = new List<Person>();
                // "Age ==" lacks its right operand, so the filter cannot be parsed.
                MaintenanceWindow.Throws(() => new Parser().CreateQueryable(people, "Age =="));
            });
        }
    }
}
