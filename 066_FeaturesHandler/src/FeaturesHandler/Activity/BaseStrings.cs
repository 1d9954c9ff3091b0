namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The numbers of the step messages the user interface shows for an activity.
    /// </summary>
    public enum BaseStrings
    {
        ActivitiesInterfaceStrings_Step_Error_NotSupported,
        ActivitiesInterfaceStrings_Step_Skipping
    }
}
