using System;
using ActivitiesInterface;
using Utility;
using WorkflowActivities.Storage;

namespace WorkflowActivities.MultiOneExpress
{
    /// <summary>
    /// Decides from the features of the identified device which of its values the read takes:
    /// the LANRALIN current when the user asked for it and the device has it, and the 1-10V
    /// minimum dim level when the device has that feature. A device with neither has nothing
    /// to read.
    /// </summary>
    public class DetermineFeaturesToReadActivity : Activity
    {
        private readonly MultiOneExpressStorage _storage;

        public DetermineFeaturesToReadActivity(MultiOneExpressStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(DetermineFeaturesToReadActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(DetermineFeaturesToReadActivityStep), DetermineFeaturesToReadActivityStep.DetermineFeatures));
        }

        protected override void RunActivity()
        {
            var features = _storage.ReadDevice.Features;
            var hasLanralin = features.Exists(x => x.FeatureId == FeatureSet.Lanralin.FeatureId);
            var hasMinDimLevel1To10V = features.Exists(x => x.FeatureId == FeatureSet.MinDimLevelOneToTenVolt.FeatureId);

            _storage.ReadLanralinValue = _storage.ReadLanralinValue && hasLanralin;
            _storage.ShouldReadMinDimLevel1To10V = hasMinDimLevel1To10V;

            if (!hasLanralin && !hasMinDimLevel1To10V)
            {
                _storage.LastExitCode = ExitCode.LanralinFeatureNotIncluded;
                _storage.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(DetermineFeaturesToReadActivityStep), DetermineFeaturesToReadActivityStep.Error),
                    ((int)ErrorCode.SpecificErrorDeviceDoesNotContainLanralinFeature).ToString());
                FinishAsUnsuccessful();
                return;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
