/// <summary>
/// Tokens that the expression parser looks for.
/// </summary>
internal static class Helper
{
    internal const string ParenthesisOpenedToken = "(";
    internal const string ParenthesisClosedToken = ")";

    // Quote at both ends of a string literal
    internal const string DelimEqual = "'";

    // The argument that stands for all child tags
    internal const string ChildrenToken = "children";

    internal const string ConstantEToken = "E";
    internal const string ConstantPIToken = "PI";
    internal const string ConstantTrueToken = "TRUE";
    internal const string ConstantFalseToken = "FALSE";
    internal const string ConstantOneToken = "ONE";
    internal const string ConstantTwoToken = "TWO";

    internal const string OpenOperatorFormat = "Argument '";

    // @(name) reads name straight from the tag value service
    internal const string MockUnaryPlusToken = "@";

    // [name] reads a tag or calculated tag
    internal const string UnaryMinusToken = "[";
    internal const string UnaryMinusOperatorToken = "]";
}
