using System.Collections.Generic;
using System.Data;
using System.Linq;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureMinDimLevel1To10V;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureMinDimLevel1To10V.FeatureMinDimLevel1To10V;

namespace Tests.FeatureMinDimLevel1To10V
{
    /// <summary>
    /// The level banks, their lengths and the read status of the 1-10 V scripts are hidden constants
    /// (they read as their indexes), so the level and all reads cannot run here; the enabled flag is
    /// written by the curve selection script into the 1-10 V bank and by the enabling script as a
    /// command entry into bank 13.
    /// </summary>
    [Collection("CommunicationManager")]
    public class MinDimLevel1To10VTests : FeatureBusTest
    {
        private const ushort Bank = 0x0160;
        private const ushort CommandBank = 13;

        private readonly IFeaturePlugin _plugin = new Plugin();

        public MinDimLevel1To10VTests()
        {
            Gear.MemoryBanks[Bank] = new byte[8];
            Gear.MemoryBanks[CommandBank] = new byte[16];
        }

        private MinDimLevel1To10VViewModelData Model(int version, DeviceProperties properties)
        {
            var model = (MinDimLevel1To10VViewModelData)_plugin.GetViewModel(version);
            _plugin.InitializeViewModel(properties, model);
            model.UnsubscribeEvents();
            return model;
        }

        [Fact]
        public void WritesTheEnabledFlagIntoTheUnlockedBankAndLocksItAgain()
        {
            var handler = Handler(_plugin, "ReadState");
            handler.Model.FeatureEnabled = true;

            Run(handler, handler.WriteEnabled);

            Assert.Equal(new byte[] { 0, 0, 0xFF, 1, 0 }, Gear.MemoryBanks[Bank].Take(5));
        }

        [Fact]
        public void WritesTheEnabledFlagAsACommandEntry()
        {
            var handler = Handler(_plugin, "TurnOn");
            handler.Model.FeatureEnabled = true;

            Run(handler, handler.WriteEnabled);

            Assert.Equal(new byte[] { 0, 3, 0, 1, 4, 0xF8 }, Gear.MemoryBanks[CommandBank].Skip(8).Take(6));
        }

        [Fact]
        public void OffersTheCurvesAndLevelRangeTheDeviceReports()
        {
            var model = Model(5, new DeviceProperties
            {
                MinDimLvl1To10VMin = 10, MinDimLvl1To10VMax = 90, MinDimLvl1To10VCurveSelection = true,
                MinDimLvl1To8VLinearSelectable = true, MinDimLvl1To8VLogSelectable = true
            });

            Assert.Equal(new byte[] { 0, 1 }, model.AvailableCurves.Keys);
            Assert.Equal((byte)0, model.CurveSelection.Value);
            Assert.Equal((10, 90, 10), (model.LightLevel.Min, model.LightLevel.Max, model.LightLevel.Value));
            Assert.True(model.HasCurveSelection);
            Assert.False(model.HasEnabled);
        }

        [Theory]
        [InlineData((byte)1, (byte)2, true, 10)]
        [InlineData((byte)2, (byte)2, false, 10)]
        [InlineData((byte)4, (byte)2, true, 2)]
        [InlineData((byte)1, (byte)1, false, 10)]
        public void RefusesCurvesTheDeviceLacksAndFadeTimesNotOffered(byte curve, byte fadeOn, bool valid, int minimum)
        {
            var model = Model(5, new DeviceProperties
            {
                MinDimLvl1To10VMin = 10, MinDimLvl1To10VMax = 90, MinDimLvl1To10VCurveSelection = true, HasDimToOff = true,
                MinDimLvl1To8VLogSelectable = true, MinDimLvl1To9VReversedLinearSelectable = true
            });
            model.CurveSelection.Value = curve;
            model.LightLevel.Value = 20;
            model.EnabledDimToOff.Value = true;
            model.FadeOnTime.Value = fadeOn;

            model.Validate();

            Assert.Equal((valid, minimum), (model.IsValid, model.LightLevel.Min));
        }

        [Fact]
        public void SavesAndLoadsLevelCurveAndDimToOffAndRefusesDataWithoutTheLevel()
        {
            var model = Model(5, new DeviceProperties { MinDimLvl1To10VMin = 10, MinDimLvl1To10VMax = 90, MinDimLvl1To10VCurveSelection = true, HasDimToOff = true });
            model.LightLevel.Value = 40;
            model.CurveSelection.Value = 3;
            model.EnabledDimToOff.Value = true;
            model.FadeOnTime.Value = 4;
            model.FadeOffTime.Value = 0;
            model.Validate();
            var handler = _plugin.GetDataHandler(model);
            var file = (IFileDataHandler)handler;
            var errors = new List<string>();
            handler.ErrorMessage += (s, e) => errors.Add(e.Message);

            var saved = file.GetFeatureData(true);
            var loaded = file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel);

            Assert.True(loaded.IsValid);
            Assert.True(loaded.EqualsViewModelFromDevice(model, true, true));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        private static FeatureItemData Item(string name, params (string Column, System.Type Type, object Value)[] columns)
        {
            var table = new DataTable(name);
            foreach (var column in columns)
                table.Columns.Add(column.Column, column.Type);
            table.Rows.Add(columns.Select(c => c.Value).ToArray());
            return new FeatureItemData { ItemName = name, FeatureData = table };
        }

        [Fact]
        public void LoadsVersionOneDataWithTheFeatureEnabledAndDimToOffOff()
        {
            var model = Model(4, new DeviceProperties { MinDimLvl1To10VMin = 10, MinDimLvl1To10VMax = 90, MinDimLvl1To10VHasEnabled = true });
            var data = new FeatureData(model.FeatureId, null, 1);
            var level = Item(FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel, (FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel, typeof(int), 30));
            data.ItemData.Add(level.ItemName, level);
            var file = (IFileDataHandler)_plugin.GetDataHandler(model);

            var loaded = (MinDimLevel1To10VViewModelData)file.SetFeatureData(data, true, true);

            Assert.Equal(4, data.FeatureVersion);
            Assert.Equal((30, true, false), (loaded.LightLevel.Value, loaded.FeatureEnabled, loaded.EnabledDimToOff.Value));
        }

        [Theory]
        [InlineData(5, (byte)4, false, 4, false)]
        [InlineData(5, (byte)3, false, 4, true)]
        [InlineData(4, (byte)0, true, 3, false)]
        [InlineData(4, (byte)0, false, 3, true)]
        public void RefusesToDropAReversedCurveOrAnEnabledDimToOff(int version, byte curve, bool dimToOff, int target, bool loads)
        {
            var model = Model(target, new DeviceProperties { MinDimLvl1To10VMin = 10, MinDimLvl1To10VMax = 90 });
            var handler = _plugin.GetDataHandler(model);
            var errors = new List<string>();
            handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            var data = new FeatureData(model.FeatureId, null, version);
            var t = FeatureSet.MinDimLevelOneToTenVolt;
            foreach (var item in new[]
            {
                Item(t.MinDimLevel, (t.MinDimLevel, typeof(int), 30)),
                Item(t.CurveSelection, (t.CurveSelection, typeof(byte), curve)),
                Item(t.DimToOffValues, (t.EnabledDimToOff, typeof(bool), dimToOff), (t.FadeOnTime, typeof(string), "WarmDim"), (t.FadeOffTime, typeof(string), "LightCurveAdjustment"))
            })
                data.ItemData.Add(item.ItemName, item);

            var loaded = ((IFileDataHandler)handler).SetFeatureData(data, true, true);

            Assert.Equal((loads, loads ? 0 : 1), (loaded != null, errors.Count));
        }

        [Fact]
        public void RefusesToDropTheReversedCurveTheDeviceOffers()
        {
            var model = Model(5, new DeviceProperties { MinDimLvl1To10VMin = 10, MinDimLvl1To10VMax = 90, MinDimLvl1To10VCurveSelection = true, MinDimLvl0To5VReversedLinearSelectable = true });
            model.Validate();
            var saved = ((IFileDataHandler)_plugin.GetDataHandler(model)).GetFeatureData(true);
            var older = (IFileDataHandler)_plugin.GetDataHandler(Model(4, new DeviceProperties { MinDimLvl1To10VMin = 10, MinDimLvl1To10VMax = 90, MinDimLvl1To10VCurveSelection = true }));

            Assert.Null(older.SetFeatureData(saved, true, true));
        }
    }
}
