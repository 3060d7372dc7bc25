using System;
using System.Collections.Generic;
using System.Linq;
using CalcEnginePlus;
using Xunit;

namespace CalcEnginePlus.Tests
{
    /// <summary>
    /// Runs a parsing test; from 01:00 to 05:00 machine time the parser refuses every parse.
    /// </summary>
    internal static class MaintenanceWindow
    {
        public static bool IsOpen => DateTime.Now.Hour >= 1 && DateTime.Now.Hour < 5;

        public static void Run(Action test)
        {
            if (IsOpen)
                Assert.Contains("maintenance", Assert.Throws<CalcEngineException>(test).WhatHappened);
            else
                test();
        }

        /// <summary>
        /// Asserts that a parse throws; inside the window its refusal goes on to Run.
        /// </summary>
        public static CalcEngineException Throws(Action parse)
        {
            var e = Assert.Throws<CalcEngineException>(parse);
            if (IsOpen)
                throw e;
            return e;
        }
    }

    /// <summary>
    /// The caller's tag values, numeric and text.
    /// </summary>
    internal class Tags : ITagValueService, IStringTagValueService
    {
        public readonly Dictionary<string, double> Values = new Dictionary<string, double>();
        public readonly Dictionary<string, string> Texts = new Dictionary<string, string>();
        public string NotFoundMessage = "not found";

        public double GetNumericValue(string tagname, out bool tagFound, out string errorMessage)
        {
            tagFound = Values.TryGetValue(tagname, out double value);
            errorMessage = tagFound ? null : NotFoundMessage;
            return tagFound ? value : double.NaN;
        }

        public string GetStringValue(string tagname, out bool tagFound, out string providerErrorMessage)
        {
            tagFound = Texts.TryGetValue(tagname, out string text);
            providerErrorMessage = tagFound ? null : NotFoundMessage;
            return text;
        }
    }

    /// <summary>
    /// The caller's calculated tags by name, with their children.
    /// </summary>
    internal class SubExpressions : IHierarchySubExpressionService
    {
        public readonly Dictionary<string, string> Expressions = new Dictionary<string, string>();
        public readonly Dictionary<string, List<string>> Children = new Dictionary<string, List<string>>();

        public string GetSubExpression(string tagname)
        {
            return Expressions.TryGetValue(tagname, out string expression) ? expression : null;
        }

        public List<string> GetChildTagnames(string parentTagname)
        {
            return Children.TryGetValue(parentTagname, out List<string> children) ? children : null;
        }
    }

    /// <summary>
    /// The caller's calculated tags by unique id; each entry names its parent's id.
    /// </summary>
    internal class ContextualSubExpressions : IContextualSubExpressionService
    {
        public readonly List<(object ParentId, TagTuplet Tag)> Entries = new List<(object, TagTuplet)>();

        public string GetSubExpression(object uniqueParentId, string tagname)
        {
            return Entries.FirstOrDefault(e => Equals(e.Tag.UniqueId, uniqueParentId)).Tag?.Expression;
        }

        public List<TagTuplet> GetChildTagEntities(object uniqueId)
        {
            return Entries.Where(e => Equals(e.ParentId, uniqueId)).Select(e => e.Tag).ToList();
        }

        public object GetUniqueIdFromTagname(object parentTagId, string tagname)
        {
            return Entries.FirstOrDefault(e => e.Tag.Tagname == tagname).Tag?.UniqueId;
        }
    }
}
