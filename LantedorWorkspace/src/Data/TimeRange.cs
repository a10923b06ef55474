namespace Lantedor.Workspace.Data
{
    /// <summary>
    /// The periods a report can be filtered on.
    /// </summary>
    public enum TimeRange
    {
        Unspecified,
        AnyTime,
        PreciseHour,
        PreciseToday,
        PreciseYesterday,
        PreciseWeek,
        PreciseMonth,
        Precise14Days,
        Precise30Days,
        PreciseYear,
        PreciseLastYear,
        Custom,
        FilterSpecificTime
    }

    /// <summary>
    /// The unit of a duration.
    /// </summary>
    public enum DurationUnit
    {
        Minutes,
        Hours,
        Days
    }
}
