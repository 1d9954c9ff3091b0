internal static class LookupStrings
{
    /// <summary>
    /// Each access asks StringResolver again by numeric id, so no text is cached in this class.
    /// </summary>
    public static string DisplayLabelOne => StringResolver.GetString(12885);

    public static string DisplayLabelTwo => StringResolver.GetString(12895);

    public static string DisplayLabelThree => StringResolver.GetString(12595);

    public static string DisplayLabelFour => StringResolver.GetString(12960);

    public static string DisplayLabelFive => StringResolver.GetString(12972);

    public static string DisplayLabelSix => StringResolver.GetString(13027);

    public static string DisplayLabelSeven => StringResolver.GetString(15722);

    public static string DisplayLabelEight => StringResolver.GetString(13045);
}
