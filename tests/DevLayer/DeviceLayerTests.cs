using System.Collections.Concurrent;
using System.Linq;
using CommLayerInterface;
using DeviceLayerInterface;
using DevLayer;
using NetworkLayout;
using Xunit;

namespace Tests.DevLayer
{
    [Collection("CommunicationManager")]
    public class DeviceLayerTests : DevLayerTest
    {
        [Fact]
        public void LoadsDevicesFromTheCatalogueOrTheirCapabilitiesAndSelectsOne()
        {
            var known = AddNode(3, CatalogueName);
            var unknown = AddNode(4, "Unknown driver");
            var selected = new BlockingCollection<DeviceEventArgs>();
            Layer.DeviceSelectedEvent += (s, e) => selected.Add(e);

            var devices = LoadDevices();

            var device = devices.Single(d => d.Node == known);
            Assert.Equal("ActiveCooling", device.GetFeatureScriptId("ACTCOOL"));
            Assert.Equal(1, device.Features.Single(f => f.FeatureId == "ACTCOOL").FeatureVersion);
            Assert.True(device.DeviceProperties.AccessLevelRequired);
            Assert.Equal(SupportStatus.Supported, known.SupportStatus);
            Assert.True(known.IsInitialized);
            var other = devices.Single(d => d.Node == unknown);
            Assert.Equal(SupportStatus.NotSupported, unknown.SupportStatus);
            Assert.Equal(DeviceLayerInterface.DeviceState.DeviceUnknown, ((Device)other).State);
            Assert.Null(other.MbContent);

            Layer.SetSelectedDevice(known);
            Assert.Same(device, Layer.SelectedDevice);
            Assert.Equal(MbFileSource.Device, Layer.MemBankLoader.PreferredMemoryBankSource);
            Assert.True(Layer.MemBankLoader.MemoryLayout.ItemExists("MB0", "LastAccessibleMemoryBank"));
            Assert.Null(Next(selected).PreviousDevice);

            Layer.ResetSelectedDevice();
            Assert.Null(Layer.SelectedDevice);
            Assert.Equal(MbFileSource.Default, Layer.MemBankLoader.PreferredMemoryBankSource);
            Assert.True(Layer.MemBankLoader.MemoryLayout.ItemExists("MB0", "Gtin"));

            Layer.SetSelectedDevice(known);
            Assert.Same(device, Layer.SelectedDevice);
        }

        [Fact]
        public void AnAbortWhileNoLoadRunsDoesNotCarryOverIntoTheNextLoad()
        {
            var node = AddNode(3, "Unknown driver");
            Layer.AbortLoadDevices(true);

            LoadDevices();

            Assert.True(node.IsInitialized);
        }

        [Fact]
        public void ReadsAFieldOfTheSelectedCatalogueDevice()
        {
            var node = AddNode(3, CatalogueName);
            LoadDevices();
            Layer.SetSelectedDevice(node);

            var replies = new BlockingCollection<byte[]>();
            Assert.True(Layer.MemBankLoader.DataContainerRead(node, "MB0", "LastAccessibleMemoryBank", (s, e) => replies.Add(e.CommunicationMessage.Data)));
            Assert.Equal(new byte[] { 0x01 }, Next(replies));
        }
    }
}
