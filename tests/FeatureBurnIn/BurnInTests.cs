using System;
using FeatureBurnIn;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureBurnIn.FeatureBurnIn;

namespace Tests.FeatureBurnIn
{
    /// <summary>
    /// The burn-in script's banks, places and codes are hidden constants; their placeholders give
    /// each constant its own index (bank 9, command bank 11, command 12, ...), and the script id
    /// is the hidden string's placeholder.
    /// </summary>
    [Collection("CommunicationManager")]
    public class BurnInTests : FeatureBusTest
    {
        private const ushort SettingsBank = 9;
        private const ushort CommandBank = 11;
        private const string ScriptId = "GetString28013";

        private readonly Plugin _plugin = new Plugin();

        public BurnInTests()
        {
            Gear.MemoryBanks[SettingsBank] = new byte[16];
            Gear.MemoryBanks[CommandBank] = new byte[16];
        }

        private static BurnInViewModelData Data(FeatureViewModel model) => (BurnInViewModelData)model;

        private FeatureDataHandlerBase SwitchableHandler()
        {
            var handler = Handler(_plugin, ScriptId);
            handler.Model.HasEnabled = true;
            return handler;
        }

        [Fact]
        public void ReadsTheEnabledFlagAndThenLevelAndTime()
        {
            var bank = Gear.MemoryBanks[SettingsBank];
            bank[5] = 1;
            bank[2] = 12;
            bank[10] = 3;
            bank[11] = 4;

            var read = Data(Read(SwitchableHandler()));

            Assert.Equal((true, 12, 3 * 13 + 4), (read.FeatureEnabled, read.BurnInLevel.Value, read.BurnInTime.Value));
            Assert.False(read.DefaultLevel.Value || read.DefaultTime.Value);
        }

        [Fact]
        public void WritesTheEnabledFlagAsACommandEntryAndLocksTheBankAgain()
        {
            var handler = SwitchableHandler();
            handler.Model.FeatureEnabled = true;

            Run(handler, handler.WriteEnabled);

            Assert.Equal(new byte[] { 3, 12 }, new ArraySegment<byte>(Gear.MemoryBanks[CommandBank], 11, 2));
            Assert.Equal(0xFF, Gear.MemoryBanks[CommandBank][2]);
        }

        [Fact]
        public void SavesAndLoadsTheFiveSettingsAndRefusesDataMissingOne()
        {
            var handler = SwitchableHandler();
            var file = (IFileDataHandler)handler;
            var model = Data(handler.Model);
            model.FeatureEnabled = true;
            model.BurnInLevel.Value = 10;
            model.BurnInTime.Value = 5;
            model.DefaultTime.Value = true;
            model.Validate();

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, true, true));
            saved.ItemData.Remove(FeatureSet.BurnIn.DefaultBurnInTime);

            Assert.Equal((true, 10, true), (loaded.FeatureEnabled, loaded.BurnInLevel.Value, loaded.DefaultTime.Value));
            Assert.Null(file.SetFeatureData(saved, true, true));
        }

        [Fact]
        public void RefusesABurnInTimeAbove40800Minutes()
        {
            var handler = SwitchableHandler();
            handler.Model.UnsubscribeEvents();
            Data(handler.Model).DefaultLevel.Value = true;
            Data(handler.Model).BurnInTime.Value = 40801;

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        }

        [Fact]
        public void WritesTheBurnInLevelAsACommandEntry()
        {
            var handler = SwitchableHandler();
            Data(handler.Model).BurnInLevel.Value = 7;
            Data(handler.Model).DefaultTime.Value = true;

            Run(handler, handler.WriteConfiguration);

            Assert.Equal(new byte[] { 7, 5 }, new ArraySegment<byte>(Gear.MemoryBanks[CommandBank], 9, 2));
        }
    }
}
