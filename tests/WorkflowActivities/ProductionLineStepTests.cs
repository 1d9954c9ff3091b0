using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using ActivitiesInterface;
using FeaturesHandler.Activity;
using FeaturesHandler.FileHandler;
using FileHandler.XML;
using Languages.Resources;
using NetworkLayout;
using Tests.FeaturesHandler;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;
using WorkflowDataHandler;
using Xunit;

namespace Tests.WorkflowActivities
{
    [Collection("CommunicationManager")]
    public class ProductionLineStepTests
    {
        private readonly WorkflowStorage _storage = new WorkflowStorage();

        /// <summary>
        /// Runs the step as the executor does and gives how it finished; a step waiting for the
        /// user gets the answer until it finishes.
        /// </summary>
        internal static IMessagePurpose Run(Activity activity, WorkflowStorage storage, UserAction answer = UserAction.Initial)
        {
            var done = new BlockingCollection<IMessagePurpose>();
            activity.Done += (s, e) => done.Add(e.Purpose);
            Task.Run(() => activity.Run());
            IMessagePurpose purpose;
            for (var i = 0; !done.TryTake(out purpose, 50); i++)
            {
                Assert.True(i < 200, "not done");
                if (answer != UserAction.Initial)
                    storage.UserAction = answer;
            }
            return purpose;
        }

        [Fact]
        public void ABatchIsConfiguredCountedAndFinished()
        {
            _storage.BatchProgress = 7;
            _storage.BatchSize = 2;

            Assert.IsType<SuccessPurpose>(Run(new ConfigureBatchActivity(_storage, true), _storage, UserAction.FailureOk));
            Assert.Equal(0u, _storage.BatchProgress);

            _storage.BatchProgress = 1;
            Assert.IsType<FailurePurpose>(Run(new BatchCompleteGuardActivity(_storage, false), _storage));
            _storage.BatchProgress = 2;
            Assert.IsType<SuccessPurpose>(Run(new BatchCompleteGuardActivity(_storage, false), _storage));

            Assert.IsType<SuccessPurpose>(Run(new FinishBatchActivity(_storage, false), _storage));
            Assert.Equal(0u, _storage.BatchProgress);
            Assert.True(_storage.FirstTimeOrBatchCanceled);
        }

        [Theory]
        [InlineData(0u, UserAction.FailureRetry, typeof(RetryPurpose))]
        [InlineData(2u, UserAction.Cancel, typeof(CancelPurpose))]
        public void AnEmptyOrCancelledBatchDoesNotStart(uint batchSize, UserAction answer, System.Type outcome)
        {
            _storage.BatchSize = batchSize;
            _storage.BatchProgress = 7;

            Assert.IsType(outcome, Run(new ConfigureBatchActivity(_storage, true), _storage, answer));

            Assert.Equal(7u, _storage.BatchProgress);
            Assert.Equal(answer == UserAction.Cancel, _storage.FirstTimeOrBatchCanceled);
            if (batchSize == 0)
                Assert.Equal(global::Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.ProjectFileValidation_Activity_InvalidBatchSize), _storage.GuiMessage);
        }

        [Fact]
        public void ADeviceWhoseIdWasConfiguredIsRefused()
        {
            _storage.ReadDevice = new TestDevice(new DeviceNode(ProtocolType.Nfc) { NodeInfo = new NfcNodeInfo { DeviceIdentifier = "04A1B2" } });

            Assert.IsType<SuccessPurpose>(Run(new UniqueIdCheckActivity(_storage, false), _storage));
            _storage.UniqueDeviceIds.Add("04A1B2");

            Assert.IsType<FailurePurpose>(Run(new UniqueIdCheckActivity(_storage, false), _storage));
            Assert.Equal(ExitCode.Failure, _storage.LastExitCode);
            Assert.Equal(global::Languages.Languages.PrefixWithErrorNumber(ComponentStrings.WorkflowCore_Activity_UniqueIdCheckActivity_DeviceAlreadyConfigured), _storage.GuiMessage);
        }

        [Theory]
        [InlineData(UserAction.FailureOk, typeof(SuccessPurpose), ConfigurationResult.Success)]
        [InlineData(UserAction.Cancel, typeof(CancelPurpose), ConfigurationResult.Failure)]
        public void TheNextDeviceStartsWithoutTheFailuresOfTheLast(UserAction answer, System.Type outcome, ConfigurationResult next)
        {
            _storage.EarlierActivityFailed = true;
            Run(new AssignConfigurationResultActivity(_storage, false), _storage);
            Assert.Equal(ConfigurationResult.Failure, _storage.ConfigurationResult);

            Assert.IsType(outcome, Run(new DoneAndConnectNextDeviceActivity(_storage, true), _storage, answer));

            Assert.IsType<SuccessPurpose>(Run(new AssignConfigurationResultActivity(_storage, false), _storage));
            Assert.Equal(next, _storage.ConfigurationResult);
        }

        [Fact]
        public void TheProjectFileIsLoadedIntoTheStorage()
        {
            _storage.FileLocation = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prj");
            File.WriteAllText(_storage.FileLocation, XMLHandler.SerializeObject(new ProjectFile { LanralinCurrent = 350 }, typeof(ProjectFile)).TrimStart('\uFEFF'));
            try
            {
                Assert.IsType<SuccessPurpose>(Run(new LoadProjectFileActivity(_storage, false), _storage));
                Assert.Equal(350, _storage.ProjectFile.LanralinCurrent);
            }
            finally
            {
                File.Delete(_storage.FileLocation);
            }
        }
    }
}
