using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using FeatureOwp;
using NetworkLayout;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureOwp.FeatureOwp;

namespace Tests.FeatureOwp
{
    /// <summary>
    /// The enabled flag or the protected features' bit mask lie at 4 of their bank, the password's
    /// four bytes at 4 of its own bank.
    /// </summary>
    [Collection("CommunicationManager")]
    public class OwpTests : FeatureBusTest
    {
        private const ushort EnabledBank = 0x2B00;
        private const ushort PasswordBank = 0x2C00;

        /// <summary>
        /// The plug-in with the user's privileges handed to its data handler, as the features handler does.
        /// </summary>
        private sealed class WithPrivileges : IFeaturePlugin
        {
            private readonly Plugin _plugin = new Plugin();

            public string FeatureId => _plugin.FeatureId;
            public FeatureScript GetScript(string scriptId, ICommunicationManager commManager) => _plugin.GetScript(scriptId, commManager);
            public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null) => _plugin.GetViewModel(featureVersion);
            public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null) { }
            public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null) =>
                _plugin.GetDataHandler(viewModel, featureSet, new PrivilegesData { AllowEnabledWrite = true, AllowConfigurationWrite = true });
        }

        private static readonly string[] Protected = { FeatureSet.CodedMains.FeatureId, FeatureSet.StepDimming.FeatureId, FeatureSet.DriverTemperatureProtection.FeatureId };

        public OwpTests()
        {
            Gear.MemoryBanks[EnabledBank] = new byte[16];
            Gear.MemoryBanks[PasswordBank] = new byte[16];
        }

        private FeatureDataHandlerBase HandlerFor(string scriptId, int version, params string[] selected)
        {
            var handler = Handler(new WithPrivileges(), scriptId, version);
            var model = Data(handler.Model);
            model.HasEnabled = true;
            model.Features.AddRange(Protected.Select(id => new OwpFeature(id, selected.Contains(id))));
            return handler;
        }

        private static OwpViewModelData Data(FeatureViewModel model) => (OwpViewModelData)model;

        private static void SetPassword(OwpViewModelData model, params string[] digits)
        {
            var fields = new[] { model.Password0, model.Password1, model.Password2, model.Password3 };
            var verify = new[] { model.Verify0, model.Verify1, model.Verify2, model.Verify3 };
            for (var i = 0; i < 4; i++)
                fields[i].Value = verify[i].Value = digits[i];
        }

        private static string[] Selected(OwpViewModelData model) => model.Features.Where(f => f.Selected).Select(f => f.FeatureId).ToArray();

        [Fact]
        public void ReadsTheEnabledFlag()
        {
            Gear.MemoryBanks[EnabledBank][4] = 1;

            Assert.True(Read(HandlerFor("OWPSCRIPTV1", 1)).FeatureEnabled);
        }

        [Fact]
        public void WritesThePasswordAndThenSwitchesProtectionOn()
        {
            var handler = HandlerFor("OWPSCRIPTV1", 1);
            handler.Model.FeatureEnabled = true;
            SetPassword(Data(handler.Model), "1", "2", "3", "4");

            Write(handler);

            Assert.Equal(new byte[] { 1, 2, 3, 4 }, Gear.MemoryBanks[PasswordBank].Skip(4).Take(4));
            Assert.Equal(1, Gear.MemoryBanks[EnabledBank][4]);
        }

        [Fact]
        public void WritesTheProtectedFeaturesAsBitsAndReadsThemBack()
        {
            var handler = HandlerFor("OwpEnumerationScript", 6, Protected[0], Protected[2]);
            handler.TempModel = (FeatureViewModel)handler.Model.Clone();
            SetPassword(Data(handler.Model), "5", "6", "7", "0");

            Write(handler);
            var read = Data(Read(handler));

            Assert.Equal(0b101, Gear.MemoryBanks[EnabledBank][8]);
            Assert.Equal(new byte[] { 5, 6, 7, 0 }, Gear.MemoryBanks[PasswordBank].Skip(4).Take(4));
            Assert.Equal(new[] { Protected[0], Protected[2] }, Selected(read));
        }

        [Fact]
        public void SavesAndLoadsTheFeaturesAndPasswordAndRefusesANewerVersion()
        {
            var handler = HandlerFor("OwpEnumerationScript", 6, Protected[1]);
            var file = (IFileDataHandler)handler;
            var errors = new List<string>();
            handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            SetPassword(Data(handler.Model), "3", "1", "4", "1");

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(new FeatureData(saved), true, true));

            Assert.Equal(new[] { Protected[1] }, Selected(loaded));
            Assert.Equal(new[] { "3", "1", "4", "1" }, new[] { loaded.Password0.Value, loaded.Password1.Value, loaded.Password2.Value, loaded.Verify3.Value });
            Assert.Null(((IFileDataHandler)HandlerFor("OwpEnumerationScript", 5)).SetFeatureData(saved, true, true));
        }

        [Fact]
        public void ConvertsEnabledDataOfVersionTwoToTheFeaturesItProtected()
        {
            var older = HandlerFor("OWPSCRIPTV1", 2);
            older.Model.FeatureEnabled = true;
            SetPassword(Data(older.Model), "2", "2", "2", "3");
            var saved = ((IFileDataHandler)older).GetFeatureData(true);
            var handler = Handler(new WithPrivileges(), "OwpEnumerationScript", 6);
            var model = Data(handler.Model);
            model.Features.Add(new OwpFeature(FeatureSet.Lanralin.FeatureId));
            model.Features.Add(new OwpFeature(FeatureSet.CodedMains.FeatureId));

            var loaded = Data(((IFileDataHandler)handler).SetFeatureData(saved, true, true));

            Assert.Equal(new[] { FeatureSet.Lanralin.FeatureId }, Selected(loaded));
            Assert.Equal("3", loaded.Password3.Value);
        }

        [Fact]
        public void LoadsVersionSixDataIntoAVersionSevenModel()
        {
            var saved = ((IFileDataHandler)HandlerFor("OwpEnumerationScript", 6, Protected[2])).GetFeatureData(true);

            var loaded = Data(((IFileDataHandler)HandlerFor("OwpEnumerationScript", 7)).SetFeatureData(saved, true, true));

            Assert.Equal(7, saved.FeatureVersion);
            Assert.Equal(new[] { Protected[2] }, Selected(loaded));
        }

        [Theory]
        [InlineData("8", "1", "2", "3")]
        [InlineData("7", "7", "7", "7")]
        [InlineData("0", "0", "0", "0")]
        public void RefusesADigitAboveSevenAndTheReservedPasswords(params string[] digits)
        {
            var model = Data(HandlerFor("OwpEnumerationScript", 6, Protected[0]).Model);
            model.FeatureEnabled = true;

            SetPassword(model, digits);

            Assert.Equal(ParameterStatus.Invalid, model.Password0.Status);
            Assert.False(model.IsValid);
        }

        [Fact]
        public void MarksAPasswordFieldThatIsNotANumber()
        {
            var model = Data(HandlerFor("OwpEnumerationScript", 6, Protected[0]).Model);
            model.FeatureEnabled = true;

            SetPassword(model, "a", "1", "2", "3");

            Assert.Equal(ParameterStatus.Invalid, model.Password0.Status);
            Assert.False(model.IsValid);
        }

        [Fact]
        public void MarksAVerifyFieldThatDoesNotMatch()
        {
            var model = Data(HandlerFor("OwpEnumerationScript", 6, Protected[0]).Model);
            model.FeatureEnabled = true;
            SetPassword(model, "1", "2", "3", "4");

            model.Verify2.Value = "5";

            Assert.Equal((ParameterStatus.Invalid, ParameterStatus.Valid), (model.Verify2.Status, model.Verify1.Status));
        }
    }
}
