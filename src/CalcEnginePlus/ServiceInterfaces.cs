/*
 * Declares the lookup contracts the engine evaluates against. Numeric and string tag values come
 * back with a found flag and an error message through out parameters. Other members return
 * sub-expression text by tag name, child tag names in a hierarchy, and context-aware lookups keyed
 * by a parent identity object.
 */
using System;
using System.Collections.Generic;

namespace CalcEnginePlus
{
    public interface ITagValueService
    {
        Double GetNumericValue(String tagname, out Boolean tagFound, out String errorMessage);
    }

    public interface IStringTagValueService
    {
        String GetStringValue(String tagname, out Boolean tagFound, out String providerErrorMessage);
    }

    public interface ISubExpressionService
    {
        String GetSubExpression(String tagname);
    }

    public interface IHierarchySubExpressionService : ISubExpressionService
    {
        List<String> GetChildTagnames(String parentTagname);
    }

    public interface IContextualSubExpressionService
    {
        String GetSubExpression(Object uniqueParentId, String tagname);
        List<TagTuplet> GetChildTagEntities(Object uniqueId);
        Object GetUniqueIdFromTagname(Object parentTagId, string tagname);
    }
}
