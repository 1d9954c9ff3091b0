namespace FeatureClo
{
    /// <summary>
    /// How the schedule graph joins the scenes: version 0 of the feature holds each level until the
    /// next scene, later versions draw a line between them.
    /// </summary>
    public enum CloScheduleGraphLine
    {
        Step = 0,
        Linear = 1
    }
}
