using System.Linq;
using FeatureDali202;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Xunit;
using Plugin = FeatureDali202.FeatureDali202;

namespace Tests.FeatureDali202
{
    /// <summary>
    /// Emergency level and prolong time sit at address 4 of bank 0xBE05, the test intervals, the
    /// timeout and the two lamp times at address 10. The limits are hidden; their placeholders
    /// give each its own index (most maxima 4, the duration interval's 7).
    /// </summary>
    [Collection("CommunicationManager")]
    public class Dali202Tests : FeatureBusTest
    {
        private const ushort Bank = 0xBE05;

        private readonly Plugin _plugin = new Plugin();

        public Dali202Tests()
        {
            Gear.MemoryBanks[Bank] = new byte[16];
        }

        private FeatureDataHandlerBase Handler() => Handler(_plugin, FeatureScript.ScriptIDs.F202Values);

        private static Dali202ViewModelData Data(FeatureViewModel model) => (Dali202ViewModelData)model;

        private static byte[] Values(Dali202ViewModelData m) => new[] { m.EmergencyLevel, m.ProlongTime, m.FunctionTestInterval,
            m.DurationTestInterval, m.TestExecutionTimeout, m.LampEmergencyTime, m.LampTotalOperationTime }.Select(p => p.Value).ToArray();

        [Fact]
        public void ReadsBothRangesIntoTheModel()
        {
            new byte[] { 2, 3 }.CopyTo(Gear.MemoryBanks[Bank], 4);
            new byte[] { 1, 6, 4, 3, 2 }.CopyTo(Gear.MemoryBanks[Bank], 10);

            var read = Data(Read(Handler()));

            Assert.Equal(new byte[] { 2, 3, 1, 6, 4, 3, 2 }, Values(read));
        }

        [Fact]
        public void WritesTheFiveSettingsAndReadsThemBackEqual()
        {
            var handler = Handler();
            var model = Data(handler.Model);
            model.EmergencyLevel.Value = 3;
            model.ProlongTime.Value = 1;
            model.FunctionTestInterval.Value = 2;
            model.DurationTestInterval.Value = 7;
            model.TestExecutionTimeout.Value = 4;

            Write(handler);
            var read = Data(Read(handler));

            Assert.Equal(Values(model), Values(read));
            Assert.Equal(0xFF, Gear.MemoryBanks[Bank][2]);
        }

        [Fact]
        public void SavesAndLoadsTheSettingsButNothingOfAnInvalidModel()
        {
            var handler = Handler();
            var file = (IFileDataHandler)handler;
            var model = Data(handler.Model);
            string error = null;
            handler.ErrorMessage += (s, e) => error = e.Message;
            model.EmergencyLevel.Value = 1;
            model.DurationTestInterval.Value = 5;
            model.Validate();

            var loaded = Data(file.SetFeatureData(file.GetFeatureData(true), true, true));
            model.UnsubscribeEvents();
            model.DurationTestInterval.Value = 8;
            model.Validate();

            Assert.Equal((1, 5), (loaded.EmergencyLevel.Value, loaded.DurationTestInterval.Value));
            Assert.True(loaded.IsValid);
            Assert.Empty(file.GetFeatureData(true).ItemData);
            Assert.NotNull(error);
        }
    }
}
