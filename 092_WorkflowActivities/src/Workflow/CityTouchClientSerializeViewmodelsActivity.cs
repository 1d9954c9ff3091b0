using System;
using ActivitiesInterface;
using Languages.Resources;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Serializes the feature view models of the configured device and leaves them in the storage
    /// for the CityTouch client.
    /// </summary>
    public class CityTouchClientSerializeViewmodelsActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public CityTouchClientSerializeViewmodelsActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(CityTouchClientSerializeViewmodelsActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(CityTouchClientSerializeViewmodelsActivityStep), CityTouchClientSerializeViewmodelsActivityStep.SerializeViewModels));
        }

        protected override void RunActivity()
        {
            _storage.CityTouchClientViewModelData = null;
            try
            {
                _storage.CityTouchClientViewModelData = _storage.SerializeDeviceFeatures();
            }
            catch (Exception e)
            {
                string message = Languages.Languages.PrefixWithErrorNumber(ComponentStrings.WorkflowCore_Activity_CityTouchClientSerializeViewmodelsActivity_SerializationError);
                InvokeLoggableEvent(message + " " + e.Message, LoggableEventArgs.Levels.Error);
                _storage.LastExitCode = ExitCode.Failure;
                _storage.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(CityTouchClientSerializeViewmodelsActivityStep), CityTouchClientSerializeViewmodelsActivityStep.SerializeViewModels), message);
                FinishAsUnsuccessful();
                return;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
