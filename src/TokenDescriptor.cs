/// <summary>
/// Describes one token as its text plus a Kind code and a flag. Number, Sign, OperatorSymbol and
/// OpaqueArgument are distinct bits, so Sign and OperatorSymbol can be combined with |.
/// IsDroppedBeforeNumber defaults to false unless the three-argument constructor sets it.
/// </summary>
sealed class TokenDescriptor
{
    public static int None = 0;
    public static int OpenParenthesis = 1;
    public static int CloseParenthesis = 2;
    public static int Comma = 3;
    public static int Number = 4;
    public static int Sign = 8;
    public static int OperatorSymbol = 16;
    public static int OpaqueArgument = 32;

    public string Text;
    public int Kind;
    public bool IsDroppedBeforeNumber;

    public TokenDescriptor(string text)
    {
        Text = text;
        Kind = None;
        IsDroppedBeforeNumber = false;
    }

    public TokenDescriptor(string text, int kind)
    {
        Text = text;
        Kind = kind;
        IsDroppedBeforeNumber = false;
    }

    public TokenDescriptor(string text, int kind, bool isDroppedBeforeNumber)
    {
        Text = text;
        Kind = kind;
        IsDroppedBeforeNumber = isDroppedBeforeNumber;
    }

    public override string ToString()
    {
        return Text;
    }
}
