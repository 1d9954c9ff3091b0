namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// The step of the CityTouchClientSerializeViewmodelsActivity.
    /// </summary>
    public enum CityTouchClientSerializeViewmodelsActivityStep
    {
        SerializeViewModels
    }
}
