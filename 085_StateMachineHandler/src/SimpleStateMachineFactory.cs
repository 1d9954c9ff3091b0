/*
 * Minimal workflow factory whose machine runs PrepareSystem and then Stop. It applies no
 * mode-dependent changes and only sets the selected culture.
 */
using ActivitiesExecutor;
using System.Collections.Generic;
using System.Globalization;
using ActivitiesInterface;
using WorkflowActivities;
using FeaturesHandler.Activity;
using WorkflowActivities.Workflow;
using Security.Activity;
using WorkflowActivities.Generic;
using DevLayer.Activity;
using WorkflowActivities.Storage;
using Traceability.Activity;
using Utility;
using StateMachineHandler;

internal class SimpleStateMachineFactory : IAbstractStateMachineFactory
{
    private const string PREPARE_SYSTEM = "PrepareSystem";

    private const string STOP = "Stop";

    /// <summary>
    /// Both outcomes of PrepareSystem lead to Stop, which is also the only final activity and the
    /// shutdown activity. No cancel, skip or retry targets are set, and Stop has none at all.
    /// </summary>
    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        StateMachine stateMachine = new StateMachine();
        Transition transition = new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput));
        transition.OnSuccess = "Stop";
        transition.OnFailure = "Stop";
        stateMachine.StartActivityId = "PrepareSystem";
        stateMachine.FinalActivitiesIds = new List<string>()
        {
            "Stop"
        };
        stateMachine.ShutdownActivityId = "Stop";
        stateMachine.AddTransition("PrepareSystem", transition);
        stateMachine.AddTransition("Stop", new Transition(new StopActivity(workflowStorage, waitForUserInput)));
        return stateMachine;
    }

    public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
        // Same culture rule as the device workflow: a null or empty SelectedLanguage means the
        // invariant culture; otherwise a specific culture is created from the name.
        stateMachine.CurrentCultureInfo = !string.IsNullOrEmpty(workflowStorage.SelectedLanguage) ? CultureInfo.CreateSpecificCulture(workflowStorage.SelectedLanguage) : CultureInfo.InvariantCulture;
    }
}
