/// <summary>
/// A TextTransform whose Transform returns its input unchanged, null included.
/// </summary>
sealed class IdentityTransform : TextTransform
{
    public override string Transform(string input)
    {
        return input;
    }
}
