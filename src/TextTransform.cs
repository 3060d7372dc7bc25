/// <summary>
/// Abstract base for string transforms, which implement Transform; it also declares the FormatKind
/// enumeration.
/// </summary>
abstract class TextTransform
{
    public enum FormatKind { None, RealUnaryPlus, Neg, Name, Default, String, Integer, Double }

    public abstract string Transform(string input);
}
