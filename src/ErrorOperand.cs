/*
 * Carries a fixed error message as an operand that always evaluates to NaN and needs no tags,
 * entities or objects, so a parse failure can sit in the tree and surface its text when evaluated
 * or printed.
 */
using System.Collections.Generic;
using CalcEnginePlus;

/// <summary>
/// Operand that only carries an error message.
/// </summary>
internal sealed class ErrorOperand : Operand
{
    public ErrorOperand(string message) : base(message)
    {
    }

    public ErrorOperand(string source, string message)
    {
        if (string.IsNullOrEmpty(source))
        {
            ErrorMessage = message;
            return;
        }

        // A non-empty source is placed between two resource strings ahead of the message; a null
        // or empty source leaves the message bare.
        ErrorMessage = ResourceStrings.io(1745994105) + source + ResourceStrings.io(1745994097) + message;
    }

    public override double Result
    {
        get { return double.NaN; }
    }

    public override HashSet<string> RequiredTags
    {
        get { return emptyHashset; }
    }

    public override HashSet<string> RequiredEntities
    {
        get { return emptyHashset; }
    }

    internal override HashSet<object> CollectObjects()
    {
        return emptyObjectset;
    }

    public override string ToString()
    {
        return ResourceStrings.io(1745994011) + ErrorMessage + ResourceStrings.io(1745994003);
    }

    public override string ToStringWithEscapedTags()
    {
        return ToString();
    }
}
