/// <summary>
/// Error texts of the expression tree builders.
/// </summary>
internal static class ErrorStrings
{
    // The two halves of the message around a custom function met where an expression tree is built
    internal const string C_ErrCustomFncWrongPlace = "A user defined function, ";
    internal const string C_ErrCustomFncWrongPlaceEnd = ", cannot be used in an expression tree.";
}
