namespace StateMachineHandler.WorkflowGuiStateMachineFactories
{
    /// <summary>
    /// The kinds of step a standard state machine may be asked to hold.
    /// </summary>
    public enum ActivitiesTypes
    {
        PrepareSystemActivity,
        CheckSchedulerActivity,
        AllowSelectSchedulerActivity,
        AnyActivity,
        CreateReportActivity,
        ExecuteScheduleActivity,
        FeatureStatusActivity,
        FinalizeCommunicationActivity,
        InitializeCommunicationActivity,
        OpenFileActivity,
        RefreshActivity,
        SchedulerDesignerActivity,
        StopExecuteScheduleActivity,
        ConfigureVelvonixDeviceActivity,
        FieldParameterActivity,
        IdentifyDeviceActivity,
        LogDevicePropertiesActivity,
        ProgramRS232WorkflowDeviceActivity,
        StopActivity,
        TraceabilityActivity,
        SelectExecutionModeActivity,
        DaliFactoryNewActivity,
        LoadScheduleFileActivity
    }
}
