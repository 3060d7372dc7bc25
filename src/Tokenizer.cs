/*
 * Splits an expression into tokens. The whole text is read once at construction, and a single
 * position walks through it. NextToken first drains queued tokens, then skips whitespace and
 * classifies by the current character: number, name, bracket, comma, sign, quoted literal, special
 * marker, or a run of operator characters. When a name from the opaque lists is followed by '(',
 * the whole call is scanned at once: its parentheses, commas and raw argument text are queued and
 * handed out by later NextToken calls. Any character it cannot classify throws FormatException.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reads the tokens of an expression: numbers, names, string literals, parentheses, commas,
/// operators and the raw arguments of the custom functions that take opaque strings.
/// </summary>
internal sealed class Tokenizer
{
    /// <summary>
    /// A run of these characters becomes one token, so "&lt;=" and "==" come out whole. '+' and '-'
    /// are absent and always stand alone.
    /// </summary>
    private const string OperatorCharacters = "*/\\^%<>=!&|~";

    private readonly string text;
    private readonly List<string> singleArgOpaqueNames;
    private readonly List<string> multiArgOpaqueNames;
    private readonly bool allowSpacesInNames;
    private readonly Queue<TokenDescriptor> pendingTokens = new Queue<TokenDescriptor>();
    /// <summary>
    /// Index of the next unread character. _codePeek mirrors it only after SkipWhiteSpace runs.
    /// </summary>
    private int position;

    // The character the tokenizer stands at, -1 at the end of the text
    internal int _codePeek = -1;

    public Tokenizer(TextReader reader, List<string> singleArgOpaqueNames, List<string> multiArgOpaqueNames, bool allowSpacesInNames)
    {
        this.text = reader.ReadToEnd();
        this.singleArgOpaqueNames = singleArgOpaqueNames;
        this.multiArgOpaqueNames = multiArgOpaqueNames;
        this.allowSpacesInNames = allowSpacesInNames;
    }

    /// <summary>
    /// Returns the next token, or null at the end of the text.
    /// </summary>
    public TokenDescriptor NextToken()
    {
        // Queued opaque tokens must come out before any new reading, so they follow their function
        // name in order.
        if (pendingTokens.Count > 0)
            return pendingTokens.Dequeue();

        SkipWhiteSpace();
        if (_codePeek == -1)
            return null;

        char c = (char)_codePeek;
        // Numbers are tried before names because digits and '.' are also name characters. ".5" is
        // a number, while "a.b" is one name.
        if (char.IsDigit(c) || (c == '.' && IsDigitAt(position + 1)))
            return new TokenDescriptor(ReadNumber(), TokenDescriptor.Number);
        if (IsNameCharacter(c))
            return ReadName();

        switch (c)
        {
            case '(':
            // Braces produce the same tokens as parentheses.
            case '{':
                position++;
                return new TokenDescriptor(Helper.ParenthesisOpenedToken, TokenDescriptor.OpenParenthesis);
            case ')':
            case '}':
                position++;
                return new TokenDescriptor(Helper.ParenthesisClosedToken, TokenDescriptor.CloseParenthesis);
            case ',':
                position++;
                return new TokenDescriptor(",", TokenDescriptor.Comma);
            case '+':
                // A plus sign before a number is dropped
                position++;
                // Both signs carry Sign|OperatorSymbol (value 24), so the consumer decides whether
                // the sign is unary or binary.
                return new TokenDescriptor("+", TokenDescriptor.Sign | TokenDescriptor.OperatorSymbol, true);
            case '-':
                position++;
                return new TokenDescriptor("-", TokenDescriptor.Sign | TokenDescriptor.OperatorSymbol);
            case '\'':
                // The token keeps both quotes, so 'x' yields the text "'x'" with Kind None.
                return new TokenDescriptor(ReadString());
        }

        foreach (string token in new[] { Helper.DirectTagToken, Helper.BracketOpenedToken, Helper.BracketClosedToken })
        {
            // Each marker is matched case-insensitively at the current position, in list order,
            // and the first match wins.
            if (string.Compare(text, position, token, 0, token.Length, StringComparison.OrdinalIgnoreCase) == 0)
            {
                position += token.Length;
                return new TokenDescriptor(token);
            }
        }

        if (OperatorCharacters.IndexOf(c) >= 0)
        {
            int start = position;
            while (position < text.Length && OperatorCharacters.IndexOf(text[position]) >= 0)
                position++;
            return new TokenDescriptor(text.Substring(start, position - start), TokenDescriptor.OperatorSymbol);
        }

        // For example, "2 $ 3" stops here at '$'.
        throw new FormatException("Unexpected character '" + c + "' at position " + position);
    }

    private void SkipWhiteSpace()
    {
        while (position < text.Length && char.IsWhiteSpace(text[position]))
            position++;
        _codePeek = position < text.Length ? text[position] : -1;
    }

    private bool IsDigitAt(int index)
    {
        return index < text.Length && char.IsDigit(text[index]);
    }

    private static bool IsNameCharacter(char c)
    {
        return char.IsLetterOrDigit(c) || c == '_' || c == '.';
    }

    private string ReadNumber()
    {
        int start = position;
        // Dots are not counted, so "1.2.3" comes back as one token.
        while (position < text.Length && (char.IsDigit(text[position]) || text[position] == '.'))
            position++;

        // An exponent such as e5, e+5 or e-5
        if (position < text.Length && char.ToLower(text[position]) == 'e')
        {
            // Checks for a sign after 'e'. "2e+5" consumes all four characters, but in "2ex" no
            // digit follows, so only "2" is read and "ex" becomes a name.
            int sign = position + 1 < text.Length && (text[position + 1] == '+' || text[position + 1] == '-') ? 1 : 0;
            if (IsDigitAt(position + 1 + sign))
            {
                position += 1 + sign;
                while (IsDigitAt(position))
                    position++;
            }
        }

        return text.Substring(start, position - start);
    }

    private TokenDescriptor ReadName()
    {
        int start = position;
        int end = position;
        // With spaces allowed, "max value + 1" scans to the '+' and is then rewound to just after
        // "value", giving the name "max value".
        while (position < text.Length)
        {
            if (IsNameCharacter(text[position]))
            {
                position++;
                end = position;
            }
            else if (allowSpacesInNames && text[position] == ' ')
            {
                position++;
            }
            else
            {
                break;
            }
        }

        // Spaces after the last name character don't belong to the name
        position = end;
        string name = text.Substring(start, end - start);

        // The name is lowercased before the lookup, so the opaque lists only match if their
        // entries are lowercase.
        bool singleArg = singleArgOpaqueNames.Contains(name.ToLower());
        if (singleArg || multiArgOpaqueNames.Contains(name.ToLower()))
        {
            SkipWhiteSpace();
            // Without a following '(', the opaque name is returned as an ordinary name token.
            if (_codePeek == '(')
                ReadOpaqueArguments(singleArg);
        }

        return new TokenDescriptor(name);
    }

    private void ReadOpaqueArguments(bool singleArg)
    {
        int depth = 0;
        int argumentStart = position + 1;
        // Only the outermost parentheses become tokens, and nested ones stay inside the raw text.
        // For example, multi-argument f(a, g(b, c)) queues "(", "a", ",", "g(b, c)", ")".
        for (int i = position; i < text.Length; i++)
        {
            if (text[i] == '(')
            {
                if (depth++ == 0)
                    pendingTokens.Enqueue(new TokenDescriptor(Helper.ParenthesisOpenedToken, TokenDescriptor.OpenParenthesis));
            }
            else if (text[i] == ')' && --depth == 0)
            {
                AddOpaqueArgument(argumentStart, i);
                pendingTokens.Enqueue(new TokenDescriptor(Helper.ParenthesisClosedToken, TokenDescriptor.CloseParenthesis));
                position = i + 1;
                return;
            }
            else if (text[i] == ',' && depth == 1 && !singleArg)
            {
                AddOpaqueArgument(argumentStart, i);
                pendingTokens.Enqueue(new TokenDescriptor(",", TokenDescriptor.Comma));
                argumentStart = i + 1;
            }
        }

        // Reached when the text ends before depth returns to zero.
        throw new FormatException("Closing parenthesis missing after position " + position);
    }

    private void AddOpaqueArgument(int start, int end)
    {
        string argument = text.Substring(start, end - start).Trim();
        // Empty arguments are dropped but their commas are kept. "f(a,,b)" queues "(", "a", ",",
        // ",", "b", ")", and "f()" queues only the two parentheses.
        if (argument.Length > 0)
            pendingTokens.Enqueue(new TokenDescriptor(argument, TokenDescriptor.OpaqueArgument));
    }

    private string ReadString()
    {
        // No escaping exists, so the next quote always ends the literal.
        int end = text.IndexOf('\'', position + 1);
        if (end < 0)
            throw new FormatException("String literal not closed at position " + position);

        string literal = text.Substring(position, end + 1 - position);
        position = end + 1;
        return literal;
    }
}
