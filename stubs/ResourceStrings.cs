// Stand-in for the hidden string table of the library. It decodes nothing: every id comes back
// as a placeholder, "#" followed by the id, which can never equal a token of an expression nor a
// file name. What rests on those strings stays unavailable.
internal static class ResourceStrings
{
    internal static string GetString(int id)
    {
        return "#" + id;
    }

    internal static string io(int id)
    {
        return GetString(id);
    }
}
