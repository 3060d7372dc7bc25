/// <summary>
/// Pieces of the formula text of the binary operators.
/// </summary>
internal static class FunctionEncoding
{
    // Opens a binary operator
    internal const string E_Plus = "(";

    // Closes an operator
    internal const string E_CloseParenth = ")";

    // Addition with its left operand only
    internal const string E_Minus = "+)";

    // Logical AND: no operand, left operand only, between two operands
    internal const string E_NumAndFunc = "(&&)";
    internal const string E_Minus1 = "&&)";
    internal const string E_Minus2 = "&&";

    // Greater than: no operand, left operand only, between two operands
    internal const string E_NumGTFunc = "(>)";
    internal const string E_NumLTFunc = ">)";
    internal const string E_NumLTFuncEq = ">";
}
