using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using Moq;
using NetworkLayout;
using NfcCommunication;
using NfcReaderLibrary;
using Utility;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.MultiOneExpress;
using WorkflowActivities.Storage;
using Xunit;

namespace Tests.WorkflowActivities
{
    /// <summary>
    /// The steps that begin and end a run of the Express program, over the NFC stand-in reader
    /// with a tag in its field.
    /// </summary>
    [Collection("CommunicationManager")]
    public class RunStepsTests : IDisposable
    {
        private readonly ICommunicationManager _manager = CommunicationManager.Instance;
        private readonly MultiOneExpressStorage _storage = new MultiOneExpressStorage();

        public RunStepsTests()
        {
            Assert.True(global::DatabaseHandler.DatabaseHandler.ValidateDatabaseConnections());
            ReaderLibrary.Reset();
            ReaderLibrary.Tag = new byte[320];
            ReaderLibrary.TagUid = "04A1B2C3D4E5F6";
            _manager.InitProtocol(CommType.Nfc, NfcCommunicationFactory.CreateNfcCommHandler());
            _storage.CommunicationType = CommType.LocalDeviceBidirectional;
        }

        public void Dispose()
        {
            _manager.StopServices();
            ReaderLibrary.Reset();
        }

        private static IMessagePurpose Run(ActivitiesInterface.Activity activity)
        {
            var done = new BlockingCollection<IMessagePurpose>();
            activity.Done += (s, e) => done.Add(e.Purpose);
            activity.Run();
            Assert.True(done.TryTake(out var purpose, 20000), "no outcome");
            return purpose;
        }

        /// <summary>
        /// Runs a step that waits for the user, answering until it is done.
        /// </summary>
        private IMessagePurpose RunAnswering(ActivitiesInterface.Activity activity, UserAction answer)
        {
            var done = new BlockingCollection<IMessagePurpose>();
            activity.Done += (s, e) => done.Add(e.Purpose);
            Task.Run(() => activity.Run());
            Assert.False(done.TryTake(out _, 100), "done without an answer");
            IMessagePurpose purpose;
            for (var i = 0; !done.TryTake(out purpose, 50); i++)
            {
                Assert.True(i < 400, "no outcome");
                _storage.UserAction = answer;
            }
            return purpose;
        }

        [Theory]
        [InlineData(new string[0], typeof(FailurePurpose), ErrorCode.SpecificErrorNoInterfacesConnected)]
        [InlineData(new[] { "CR95HF" }, typeof(SuccessPurpose), null)]
        [InlineData(new[] { "CR95HF", "Zentevik LCN9610" }, typeof(FailurePurpose), ErrorCode.FailedMultipleInterfacesConnected)]
        public void PreparingConnectsTheOneNfcReaderThere(string[] readers, Type outcome, ErrorCode? error)
        {
            foreach (var reader in readers)
                ReaderLibrary.Readers.Add(new SimulatedReader("R" + ReaderLibrary.Readers.Count, reader));

            Assert.IsType(outcome, Run(new PrepareBasicSystemActivity(_storage, false)));

            Assert.Equal(error == null ? null : ((int)error).ToString(), _storage.GuiMessage);
            Assert.Equal(error == null, _manager.GetCurrentCommunicationLayer.GetConnectionStatus().InterfaceConnectionStatus == InterfaceConnectionStatus.CONNECTED);
            Assert.Equal(error == null ? CommType.Nfc : CommType.LocalDeviceBidirectional, _storage.CommunicationType);
        }

        [Fact]
        public void WithoutTheCatalogueNoRunIsPrepared()
        {
            ReaderLibrary.Readers.Add(new SimulatedReader("R1", "CR95HF"));
            _storage.CommunicationType = CommType.Nfc;
            var file = Path.Combine(Path.GetDirectoryName(typeof(global::DatabaseHandler.SqliteDatabaseHandler).Assembly.Location), "resources", "database.db3");
            File.Move(file, file + ".moved");
            try
            {
                Assert.IsType<FailurePurpose>(Run(new PrepareBasicSystemActivity(_storage, false)));
                Assert.Equal(((int)ErrorCode.FailedDatabaseError).ToString(), _storage.GuiMessage);
                Assert.IsType<FailurePurpose>(Run(new PrepareSystemActivity(_storage, false)));
                Assert.Equal(global::Languages.Resources.ComponentStrings.WorkflowCore_Activity_PrepareSystemActivity_DatabaseErrorOccured, _storage.GuiMessage);
            }
            finally
            {
                File.Move(file + ".moved", file);
            }
            Assert.IsType<SuccessPurpose>(Run(new PrepareSystemActivity(_storage, false)));
            Assert.Equal(CommType.Nfc, _manager.CurrentCommType);
        }

        [Theory]
        [InlineData(BasicUserAction.Read, typeof(SuccessPurpose))]
        [InlineData(BasicUserAction.Start, typeof(SuccessPurpose))]
        [InlineData(BasicUserAction.ReadWrite, typeof(FailurePurpose))]
        public void TheUserChoosesToReadOrToStart(BasicUserAction choice, Type outcome)
        {
            _storage.BasicUserAction = BasicUserAction.ReadWrite;
            var step = new ChooseActionActivity(_storage, true);
            _storage.StorageChangedEvent += (s, e) =>
            {
                if (_storage.UserAction != UserAction.Initial)
                    _storage.BasicUserAction = choice;
            };

            Assert.IsType(outcome, RunAnswering(step, UserAction.Skip));
            Assert.Equal(choice, _storage.BasicUserAction);
        }

        [Fact]
        public void TheDevicePropertiesOfTheTagInTheFieldAreReadIntoItsNode()
        {
            ReaderLibrary.Readers.Add(new SimulatedReader("R1", "CR95HF"));
            Assert.IsType<SuccessPurpose>(Run(new PrepareBasicSystemActivity(_storage, false)));
            Assert.IsType<SuccessPurpose>(Run(new global::DevLayer.Activity.WaitForDeviceToReadActivity(_storage, false)));
            var node = new DeviceNode(ProtocolType.Nfc) { NodeInfo = new NfcNodeInfo() };
            _storage.ReadDevice = Mock.Of<IDevice>(d => d.Node == node);

            Assert.IsType<SuccessPurpose>(Run(new GetDevicePropertiesActivity(_storage, false)));
            Assert.False(string.IsNullOrEmpty(node.NodeInfo.DeviceIdentifier));

            _storage.ReadDevice = null;
            Assert.IsType<FailurePurpose>(Run(new GetDevicePropertiesActivity(_storage, false)));
            Assert.Equal(ExitCode.NoDeviceFound, _storage.LastExitCode);
            Assert.Equal(((int)ErrorCode.FailedReadingUnknownProduct).ToString(), _storage.GuiMessage);
        }

        [Theory]
        [InlineData(true, true, true, true, true)]
        [InlineData(false, true, true, false, true)]
        [InlineData(true, false, true, false, true)]
        [InlineData(true, true, false, true, false)]
        public void TheReadTakesTheValuesTheDeviceHas(bool lanralinAsked, bool hasLanralin, bool hasMinDimLevel, bool readsLanralin, bool readsMinDimLevel)
        {
            var features = new List<IFeatureSettings>();
            if (hasLanralin)
                features.Add(new FeatureSettings(FeatureSet.Lanralin.FeatureId, 1));
            if (hasMinDimLevel)
                features.Add(new FeatureSettings(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, 1));
            _storage.ReadDevice = Mock.Of<IDevice>(d => d.Features == features);
            _storage.ReadLanralinValue = lanralinAsked;

            Assert.IsType<SuccessPurpose>(Run(new DetermineFeaturesToReadActivity(_storage, false)));
            Assert.Equal(readsLanralin, _storage.ShouldReadLanralinValue);
            Assert.Equal(readsMinDimLevel, _storage.ShouldReadMinDimLevel1To10V);
        }

        [Fact]
        public void ADeviceWithNeitherValueHasNothingToRead()
        {
            _storage.ReadDevice = Mock.Of<IDevice>(d => d.Features == new List<IFeatureSettings>());
            _storage.ReadLanralinValue = true;

            Assert.IsType<FailurePurpose>(Run(new DetermineFeaturesToReadActivity(_storage, false)));
            Assert.Equal(((int)ErrorCode.SpecificErrorDeviceDoesNotContainLanralinFeature).ToString(), _storage.GuiMessage);
        }

        [Theory]
        [InlineData(false, ExitCode.Failure, ExitCode.Success)]
        [InlineData(true, ExitCode.Success, ExitCode.Failure)]
        [InlineData(true, ExitCode.ReadFailed, ExitCode.ReadFailed)]
        public void StoppingReportsTheOutcomeOfTheRunAndDisconnects(bool failed, ExitCode before, ExitCode after)
        {
            ReaderLibrary.Readers.Add(new SimulatedReader("R1", "CR95HF"));
            Assert.IsType<SuccessPurpose>(Run(new PrepareBasicSystemActivity(_storage, false)));
            _storage.EarlierActivityFailed = failed;
            _storage.LastExitCode = before;

            Assert.IsType<SuccessPurpose>(Run(new StopActivity(_storage, false)));
            Assert.Equal(after, _storage.LastExitCode);
            Assert.Equal(InterfaceConnectionStatus.NOT_CONNECTED, _manager.GetCurrentCommunicationLayer.GetConnectionStatus().InterfaceConnectionStatus);
        }

        [Fact]
        public void TheBasicStopWaitsUntilTheUserHasSeenTheResult()
        {
            Assert.IsType<SuccessPurpose>(RunAnswering(new MultiOneBasicStopActivity(_storage, true), UserAction.FailureOk));
        }
    }
}
