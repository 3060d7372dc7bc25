/// <summary>
/// Tokens that the expression parser looks for.
/// </summary>
internal static class Helper
{
    internal const string ParenthesisOpenedToken = "(";
    internal const string ParenthesisClosedToken = ")";

    // Quote at both ends of a string literal
    internal const string QuoteToken = "'";

    // The argument that stands for all child tags
    internal const string ChildrenToken = "children";

    internal const string ConstantEToken = "E";
    internal const string ConstantPIToken = "PI";
    internal const string ConstantTrueToken = "TRUE";
    internal const string ConstantFalseToken = "FALSE";
    internal const string ConstantOneToken = "ONE";
    internal const string ConstantTwoToken = "TWO";

    internal const string ArgumentTextPrefix = "Argument '";

    // @(name) reads name straight from the tag value service
    internal const string DirectTagToken = "@";

    // [name] reads a tag or calculated tag
    internal const string BracketOpenedToken = "[";
    internal const string BracketClosedToken = "]";
}
