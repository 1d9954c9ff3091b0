using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DaliCommunicationModule;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;
using Moq;
using Security.Activity;
using Tests.Features;
using Utility;

namespace Tests.Security
{
    /// <summary>
    /// A driver at short address 3 of the DALI stand-in whose write protection (OWP feature
    /// version 4) protects coded mains when bit 0 of byte 8 of bank 0x2B00 is set, with the four
    /// password bytes at 4 of bank 0x2C00, and which takes access levels in bank 0x9001. The
    /// connection the strategies are chosen by is selected as it is named, over a handler of its
    /// own; messages to the driver go by its node type to the DALI one.
    /// </summary>
    public abstract class OwpBusTest : FeatureBusTest, IHandleOwpActivityContent
    {
        protected const int OwpVersion = 4;

        protected OwpBusTest()
        {
            Gear.MemoryBanks[0x2B00] = new byte[16];
            Gear.MemoryBanks[0x2C00] = new byte[16];
            Gear.MemoryBanks[0x9001] = new byte[16];
            WriteDevice = Device(Node, new FeatureSettings(FeatureSet.Owp.FeatureId, OwpVersion));
        }

        protected void Select(CommType connection)
        {
            Manager.InitProtocol(connection, DaliCommunicationFactory.CreateDaliCommHandler());
            Manager.SwitchToProtocol(connection);
        }

        protected void Protect(params byte[] password)
        {
            Gear.MemoryBanks[0x2B00][8] = 1;
            Array.Copy(password, 0, Gear.MemoryBanks[0x2C00], 4, 4);
        }

        protected static IDevice Device(global::NetworkLayout.NetworkNode node, params IFeatureSettings[] features)
        {
            return Mock.Of<IDevice>(d => d.Node == node && d.Features == new List<IFeatureSettings>(features));
        }

        protected static IFeatureInfo Selected(IFeatures feature)
        {
            return Mock.Of<IFeatureInfo>(i => i.Selected == true && i.Feature == feature);
        }

        /// <summary>
        /// Runs the step and gives how it finished.
        /// </summary>
        protected static IMessagePurpose Run(ActivitiesInterface.Activity activity)
        {
            var done = new BlockingCollection<IMessagePurpose>();
            activity.Done += (s, e) => done.Add(e.Purpose);
            activity.Run();
            return Next(done);
        }

        public UserAction UserAction { get; set; }
        public event EventHandler StorageChangedEvent;
        public bool EarlierActivityFailed { get; set; }
        public ExitCode LastExitCode { get; set; }
        public List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; } = new List<IFeatureSettings>();
        public OemWriteProtection OemWriteProtection { get; set; } = new OemWriteProtection();
        public ICommunicationManager CommunicationManager { get; set; } = global::CommLayer.CommunicationManager.Instance;
        public IDevice WriteDevice { get; set; }
        public Tuple<string, string> StepAndGuiMessage { get; set; }
        public Tuple<string, string, object[]> StepAndGuiMessageParams { get; set; }
        public List<IFeatureInfo> FeatureInfos { get; } = new List<IFeatureInfo> { Selected(FeatureSet.CodedMains) };
        public Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; } = new Dictionary<IDevice, LinkedList<IMasterFeatureHandler>>();
        public void SetCurrentStep(string step) { }
    }
}
