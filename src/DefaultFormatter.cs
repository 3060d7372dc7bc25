#region using directives

using CalcEnginePlus;

#endregion

/// <summary>
/// Formats a text with the default format string.
/// </summary>
internal sealed class DefaultFormatter : TextTransform
{
    public DefaultFormatter()
    {
    }

    /// <summary>
    /// Returns the text placed into the default format string.
    /// </summary>
    /// <param name="text">Text to format</param>
    /// <returns>the formatted text</returns>
    public override string Transform(string text)
    {
        return string.Format(Resources.DefaultFormatString, text);
    }
}
