/// <summary>
/// Pieces of the formula text of the binary operators.
/// </summary>
internal static class FunctionEncoding
{
    // Opens a binary operator
    internal const string OpenParenthesis = "(";

    // Closes an operator
    internal const string CloseParenthesis = ")";

    // Addition with its left operand only
    internal const string AddLeftOperandOnly = "+)";

    // Logical AND: no operand, left operand only, between two operands
    internal const string AndNoOperand = "(&&)";
    internal const string AndLeftOperandOnly = "&&)";
    internal const string AndSymbol = "&&";

    // Greater than: no operand, left operand only, between two operands
    internal const string GreaterThanNoOperand = "(>)";
    internal const string GreaterThanLeftOperandOnly = ">)";
    internal const string GreaterThanSymbol = ">";
}
