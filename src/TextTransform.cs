abstract class TextTransform
{
    public abstract string Transform(string input);
}
