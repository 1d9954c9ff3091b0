using System;
using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using FeatureControlsInterfaceSelection;
using FeatureGenerics.DataHandler;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureControlsInterfaceSelection.FeatureControlsInterfaceSelection;

namespace Tests.FeatureControlsInterfaceSelection
{
    [Collection("CommunicationManager")]
    public class ControlsInterfaceSelectionTests : FeatureBusTest
    {
        private const ushort LineSwitchBank = 0x6405;
        private const ushort CodedMainsBank = 0x2400;

        private static readonly List<string> Available = new List<string> { "DALI", FeatureSet.LineSwitch.FeatureId, FeatureSet.CodedMains.FeatureId };

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public ControlsInterfaceSelectionTests()
        {
            Gear.MemoryBanks[LineSwitchBank] = new byte[16];
            Gear.MemoryBanks[CodedMainsBank] = new byte[8];
            _handler = Handler(_plugin, ControlsInterfaceSelectionScripts.ControlsInterfaceSelection, 3);
            _plugin.InitializeViewModel(new DeviceProperties { AvailableInterfaces = Available }, _handler.Model);
        }

        private ControlsInterfaceSelectionViewModelData Model => (ControlsInterfaceSelectionViewModelData)_handler.Model;

        [Fact]
        public void OffersTheInterfacesTheDeviceListsAndRefusesAnotherModel()
        {
            Assert.Equal(Available, Model.AvailableInterfaces.Parameters.Select(p => p.Name));
            Assert.Equal(2, Model.SelectedInterface.Max);
            Assert.Throws<InvalidCastException>(() => _plugin.InitializeViewModel(new DeviceProperties(), new global::FeatureCorridor.FeatureCorridor().GetViewModel(1)));
        }

        [Fact]
        public void ReadsTheEnabledInterfaceAsTheSelection()
        {
            Gear.MemoryBanks[CodedMainsBank][4] = 0x01;

            var read = (ControlsInterfaceSelectionViewModelData)Read(_handler);

            Assert.Equal(2, read.SelectedInterface.Value);
        }

        [Fact]
        public void ReadsTheSelectionOfADeviceWithoutCodedMains()
        {
            var handler = Handler(_plugin, ControlsInterfaceSelectionScripts.ControlsInterfaceSelection, 3);
            _plugin.InitializeViewModel(new DeviceProperties { AvailableInterfaces = new List<string> { "DALI", FeatureSet.LineSwitch.FeatureId } }, handler.Model);
            Gear.MemoryBanks[LineSwitchBank][13] = 0x01;

            var read = (ControlsInterfaceSelectionViewModelData)Read(handler);

            Assert.Equal(1, read.SelectedInterface.Value);
        }

        [Fact]
        public void WritesTheSelectionAsEnableFlagsAndReadsItBack()
        {
            Gear.MemoryBanks[CodedMainsBank][4] = 0x01;
            Read(_handler);
            Model.SetSelectedInterface(1);

            Write(_handler);
            var read = (ControlsInterfaceSelectionViewModelData)Read(_handler);

            Assert.Equal(new byte[] { 0x01, 0x00 }, new[] { Gear.MemoryBanks[LineSwitchBank][13], Gear.MemoryBanks[CodedMainsBank][4] });
            Assert.Equal(1, read.SelectedInterface.Value);
        }

        [Fact]
        public void RefusesTwoEnabledInterfacesWithoutAMatchingOverride()
        {
            Gear.MemoryBanks[LineSwitchBank][13] = 0x01;
            Gear.MemoryBanks[CodedMainsBank][4] = 0x01;

            var read = (ControlsInterfaceSelectionViewModelData)Read(_handler);

            Assert.Equal(-1, read.SelectedInterface.Value);
            Assert.False(_handler.ActionResult);
            Assert.NotEmpty(_handler.StatusMessage);
        }

        [Fact]
        public void SavesAndLoadsTheSelectionAndRefusesDataWithoutIt()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            Model.SetSelectedInterface(2);
            Model.Validate();

            var saved = file.GetFeatureData(true);
            var loaded = (ControlsInterfaceSelectionViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.ControlsInterfaceSelection.SelectedInterface);

            Assert.Equal(2, loaded.SelectedInterface.Value);
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }
    }
}
