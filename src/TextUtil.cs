using System.Text.RegularExpressions;

public static class TextUtil
{
    /// <summary>
    /// Puts the value into the text's "{0}" placeholder.
    /// </summary>
    public static string toRichText(string text, string value)
    {
        return toRichText(text, new string[] { value });
    }

    /// <summary>
    /// Puts values[i] into each "{i}" placeholder of the text.
    /// </summary>
    public static string toRichText(string text, string[] values)
    {
        for (int i = 0; i < values.Length; i++)
            text = text.Replace("{" + i + "}", values[i]);
        return text;
    }

    /// <summary>
    /// The "&lt;color=…&gt;…&lt;/color&gt;" runs of a text: group 1 the colour, group 2 the coloured text.
    /// </summary>
    public static MatchCollection analyseColorText(string text)
    {
        return Regex.Matches(text, "<color=([^>]*)>(.*?)</color>");
    }
}
