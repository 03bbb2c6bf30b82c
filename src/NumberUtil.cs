public static class NumberUtil
{
    /// <summary>
    /// Whole seconds as zero-padded parts joined by ':', the last part seconds: 3 parts give
    /// "hh:mm:ss", 2 give "mm:ss". The first part takes all that is left (e.g. 75 minutes in 2
    /// parts is "75:00").
    /// </summary>
    public static string numberToTime(float seconds, int parts)
    {
        int left = (int)seconds;
        string str = "";
        for (int i = 0; i < parts; i++)
        {
            int val = i == parts - 1 ? left : left % 60;
            str = val.ToString("00") + (i > 0 ? ":" : "") + str;
            left /= 60;
        }
        return str;
    }
}
