using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureOemTraceability;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureOemTraceability.FeatureOemTraceability;

namespace Tests.FeatureOemTraceability
{
    /// <summary>
    /// The OEM bank holds the GTIN at 3, the identification number at 9, the format at 17 and the
    /// additional info from 19; the device UID flag lies in its own bank at 4.
    /// </summary>
    [Collection("CommunicationManager")]
    public class OemTraceabilityTests : FeatureBusTest
    {
        private const ushort OemBank = 256;
        private const ushort UidBank = 0x6434;
        private const string ExtendedScript = "OemTraceabilityApplyLicenseContentScriptId";

        private readonly Plugin _plugin = new Plugin();

        public OemTraceabilityTests()
        {
            Gear.MemoryBanks[OemBank] = new byte[256];
            Gear.MemoryBanks[UidBank] = new byte[8];
        }

        private FeatureDataHandlerBase HandlerFor(string scriptId, int version)
        {
            var handler = Handler(_plugin, scriptId, version);
            _plugin.InitializeViewModel(new DeviceProperties(), handler.Model);
            return handler;
        }

        private static OemTraceabilityViewModelData Data(FeatureViewModel model) => (OemTraceabilityViewModelData)model;

        [Fact]
        public void ReadsTheFieldsFromTheOemBank()
        {
            var bank = Gear.MemoryBanks[OemBank];
            BitConverter.GetBytes(1234567890123L).Take(6).Reverse().ToArray().CopyTo(bank, 3);
            BitConverter.GetBytes(4711UL).Reverse().ToArray().CopyTo(bank, 9);
            Encoding.ASCII.GetBytes("HELLO").CopyTo(bank, 19);

            var read = Data(Read(HandlerFor(ExtendedScript, 2)));

            Assert.Equal(("1234567890123", "4711", (ushort)0, "HELLO"),
                (read.Gtin.Value, read.IdentificationNumber.Value, read.FormatIdentifier.Value, read.AdditionalInfo.Value));
        }

        [Fact]
        public void WritesTheFieldsAndReadsThemBackEqual()
        {
            var handler = HandlerFor(ExtendedScript, 2);
            handler.TempModel = (FeatureViewModel)handler.Model.Clone();
            var model = Data(handler.Model);
            model.Gtin.Value = "0000000012345";
            model.AdditionalInfo.Value = "Lamp 7";
            model.Validate();

            Write(handler);
            var read = Read(handler);

            Assert.Equal(0xFF, Gear.MemoryBanks[OemBank][2]);
            Assert.True(read.EqualsViewModelFromDevice(model, false, true));
        }

        [Fact]
        public void WritesTheDeviceUidFlagIntoItsBankAndReadsItBack()
        {
            var handler = HandlerFor("OpenPortScriptId", 5);
            handler.TempModel = (FeatureViewModel)handler.Model.Clone();
            Data(handler.Model).UseDeviceUid.Value = true;
            handler.Model.Validate();

            Write(handler);
            var read = Data(Read(handler));

            Assert.Equal(1, Gear.MemoryBanks[UidBank][4]);
            Assert.True(read.UseDeviceUid.Value);
        }

        [Fact]
        public void SavesAndLoadsTheFieldsAndRefusesDataWithoutTheFormat()
        {
            var handler = HandlerFor(ExtendedScript, 5);
            var file = (IFileDataHandler)handler;
            var errors = new List<string>();
            handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            var model = Data(handler.Model);
            model.AdditionalInfo.Value = "Saved";
            model.UseDeviceUid.Value = true;
            model.Validate();

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, true, true));
            saved.ItemData.Remove(FeatureSet.OemTraceability.FormatIdentifier);

            Assert.True(loaded.EqualsViewModelFromDevice(model, false, true));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        [Fact]
        public void ConvertsLabelDataAndRefusesToDropASetDeviceUid()
        {
            var file = (IFileDataHandler)HandlerFor(ExtendedScript, 6);
            var label = file.GetFeatureData(true);
            label.FeatureVersion = 1;
            label.ItemData.Remove(FeatureSet.OemTraceability.UseDeviceUid);
            var gtin = new DataTable(FeatureSet.OemTraceability.OemGtin);
            gtin.Columns.Add(FeatureSet.OemTraceability.OemGtin, typeof(long));
            gtin.Rows.Add(12345L);
            label.ItemData[FeatureSet.OemTraceability.OemGtin].FeatureData = gtin;
            var withUid = new FeatureData(label);

            var loaded = Data(file.SetFeatureData(label, true, true));
            withUid.FeatureVersion = 5;
            withUid.ItemData[FeatureSet.OemTraceability.UseDeviceUid] = label.ItemData[FeatureSet.OemTraceability.UseDeviceUid];
            withUid.ItemData[FeatureSet.OemTraceability.UseDeviceUid].FeatureData.Rows[0][0] = true;

            Assert.Equal(("0000000012345", false), (loaded.Gtin.Value, loaded.UseDeviceUid.Value));
            Assert.Null(((IFileDataHandler)HandlerFor(ExtendedScript, 3)).SetFeatureData(withUid, true, true));
        }

        [Theory]
        [InlineData("12345", "0000000012345")]
        [InlineData("123456789012345", "9999999999999")]
        public void PadsOrCapsTheGtinToItsThirteenDigits(string entered, string kept)
        {
            var model = Data(HandlerFor(ExtendedScript, 2).Model);

            model.Gtin.Value = entered;
            model.Validate();

            Assert.Equal(kept, model.Gtin.Value);
            Assert.True(model.IsValid);
        }

        [Fact]
        public void MarksALoadedGtinOfTheWrongLength()
        {
            var file = (IFileDataHandler)HandlerFor(ExtendedScript, 2);
            var saved = file.GetFeatureData(true);
            saved.ItemData[FeatureSet.OemTraceability.OemGtin].FeatureData.Rows[0][0] = "12345";

            var loaded = Data(file.SetFeatureData(saved, true, true));

            Assert.Equal(ParameterStatus.Error, loaded.Gtin.Status);
            Assert.False(loaded.IsValid);
        }

        [Fact]
        public void OffersTheFormatsOfTheVersion()
        {
            var model = Data(_plugin.GetViewModel(5));

            _plugin.InitializeViewModel(new DeviceProperties(), model);

            Assert.Equal(new ushort[] { 0, 1, 3, 200 }, model.SupportedContentFormat.Keys.OrderBy(k => k).ToArray());
            Assert.Equal(("101", true), (model.AdditionalInfo.Max, model.HasUseDeviceUid));
            Assert.Throws<InvalidCastException>(() => _plugin.InitializeViewModel(new DeviceProperties(), new global::FeatureComBox.FeatureComBox().GetViewModel(1)));
        }
    }
}
