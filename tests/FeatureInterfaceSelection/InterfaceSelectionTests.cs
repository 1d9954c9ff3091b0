using System;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureInterfaceSelection;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureInterfaceSelection.FeatureInterfaceSelection;

namespace Tests.FeatureInterfaceSelection
{
    /// <summary>
    /// The script's bank, place and commands are hidden constants whose placeholders give each its
    /// own index: the interface is byte 6 of bank 5, and the dimming curve goes through commands 7
    /// to 9, which the stand-in gear does not know (a read gives 0). The script id is the hidden
    /// string's placeholder.
    /// </summary>
    [Collection("CommunicationManager")]
    public class InterfaceSelectionTests : FeatureBusTest
    {
        private const ushort Bank = 5;
        private const string ScriptId = "LookupString29498";

        private readonly Plugin _plugin = new Plugin();

        public InterfaceSelectionTests()
        {
            Gear.MemoryBanks[Bank] = new byte[8];
        }

        private static InterfaceSelectionViewModelData Data(FeatureViewModel model) => (InterfaceSelectionViewModelData)model;

        [Fact]
        public void TakesTheDeviceCapabilitiesAndSelects1To10VWhereSupported()
        {
            var model = Data(_plugin.GetViewModel(1));

            _plugin.InitializeViewModel(new DeviceProperties { SupportsAmpDim = true, SupportsMinDimLevel = true, SupportsLineSwitch = false }, model);

            Assert.Equal((true, true, false, 1), (model.HasAmpDim, model.Has1To10V, model.HasLineSwitch, model.SelectedInterface.Value));
        }

        [Theory]
        [InlineData(3, 3)]
        [InlineData(9, -1)]
        public void ReadsTheSelectedInterfaceAndMarksAnUnknownOne(byte stored, int selected)
        {
            Gear.MemoryBanks[Bank][6] = stored;

            Assert.Equal(selected, Data(Read(Handler(_plugin, ScriptId))).SelectedInterface.Value);
        }

        [Fact]
        public void WritesTheInterfaceAndReadsItBackEqual()
        {
            var handler = Handler(_plugin, ScriptId);
            Data(handler.Model).HasLineSwitch = true;
            Data(handler.Model).SelectedInterface.Value = 4;

            Write(handler);
            var read = Read(handler);

            Assert.Equal(new byte[] { 0xFF, 0, 0, 0, 4 }, new ArraySegment<byte>(Gear.MemoryBanks[Bank], 2, 5));
            Assert.True(read.EqualsViewModelFromDevice(handler.Model, false, true));
        }

        [Theory]
        [InlineData(1, false, true, true)]
        [InlineData(3, true, false, true)]
        [InlineData(4, true, true, false)]
        [InlineData(5, true, true, true)]
        public void WarnsOfAnInterfaceTheDeviceDoesNotHave(int selected, bool has1To10V, bool hasAmpDim, bool hasLineSwitch)
        {
            var model = Data(_plugin.GetViewModel(1));
            model.Has1To10V = has1To10V;
            model.HasAmpDim = hasAmpDim;
            model.HasLineSwitch = hasLineSwitch;

            model.SelectedInterface.Value = selected;

            Assert.False(model.SelectedInterface.IsValid);
            Assert.StartsWith("LookupString", model.SelectedInterface.StatusMessage);
        }

        [Fact]
        public void RefusesToWriteADimmingCurveOutOfRangeWithTheDaliInterface()
        {
            var handler = Handler(_plugin, ScriptId);
            handler.Model.UnsubscribeEvents();
            Data(handler.Model).SelectedDimmingCurve.Value = 2;

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        }

        [Fact]
        public void SavesAndLoadsTheSettingsKeepingTheDeviceCapabilities()
        {
            var handler = Handler(_plugin, ScriptId);
            var file = (IFileDataHandler)handler;
            Data(handler.Model).SelectedDimmingCurve.Value = 1;
            var saved = file.GetFeatureData(true);
            Data(handler.Model).HasAmpDim = true;

            var loaded = Data(file.SetFeatureData(saved, false, true));
            saved.ItemData.Remove(FeatureSet.InterfaceSelection.DaliDimmingCurve);

            Assert.Equal((0, 1, true), (loaded.SelectedInterface.Value, loaded.SelectedDimmingCurve.Value, loaded.HasAmpDim));
            Assert.Null(file.SetFeatureData(saved, false, true));
        }
    }
}
