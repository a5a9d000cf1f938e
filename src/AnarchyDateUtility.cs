using System.Globalization;

public static class AnarchyDateUtility
{
    /// <summary>
    /// Season 1 is spring (March to May), 2 summer (June to September), 3 autumn (October to
    /// December) and 4 winter (January and February).
    /// </summary>
    static readonly string[] SeasonNames = { "Spring", "Summer", "Autumn", "Winter" };
    /// <summary>
    /// Month 1 is January.
    /// </summary>
    public static string MonthNameFromNumber(int month) => CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(month);
    public static string SeasonNameFromNumber(int season) => SeasonNames[season - 1];
}
