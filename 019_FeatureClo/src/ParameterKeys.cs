/// <summary>
/// Dictionary keys for CLO parameters; ScheduleKey names the schedule container in
/// CLOViewModelData.
/// </summary>
internal static class ParameterKeys
{
    // Burning time
    public const string ScheduleKey = @"Sched";

    public const string StepKey = @"StepKey";
    public const string DimLevelKey = @"DimLevelKey";
    public const string WorkingHoursKey = @"WorkingHoursKey";
}
