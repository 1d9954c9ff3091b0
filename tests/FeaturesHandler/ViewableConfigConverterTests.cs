using System;
using System.Collections.Generic;
using DeviceLayerInterface;
using FeatureDynadimmer;
using FeatureLanralin;
using FeaturesHandler;
using NetworkLayout;
using Utility;
using Xunit;

namespace Tests.FeaturesHandler
{
    public class ViewableConfigConverterTests
    {
        [Fact]
        public void BuildsTheLanralinViewModelOfADeviceWithTheCurrentSet()
        {
            var device = new TestDevice(new DeviceNode(ProtocolType.Dali), new FeatureSettings(FeatureSet.Lanralin.FeatureId, 1, null))
            {
                DeviceProperties = new DeviceProperties
                {
                    LanralinEnablingMode = LanralinEnablingMode.LanralinOn,
                    LanralinMinCurrent = 100,
                    LanralinMaxCurrent = 1000
                }
            };

            var result = ViewableConfigConverter.GetLanralinViewModel(device, true, null, 700);

            Assert.True(result.Succeeded);
            var model = Assert.IsAssignableFrom<LanralinViewModelData>(Assert.Single(result.FeatureViewModels));
            Assert.True(model.FeatureEnabled);
            Assert.Equal(700, model.LanralinValue.Value);
            Assert.Equal(1000, model.LanralinValue.Max);

            var noDevice = ViewableConfigConverter.GetMtpIndoorViewModel(null, true, null, string.Empty, null, null, null, null, null);
            Assert.False(noDevice.Succeeded);
            Assert.Equal("No device is given.", noDevice.ErrorMessage);
            Assert.Empty(noDevice.FeatureViewModels);
        }

        [Fact]
        public void LeavesTheCurveAndTheNtcAsTheyAreWhenNoneIsGiven()
        {
            var device = new TestDevice(new DeviceNode(ProtocolType.Dali),
                new FeatureSettings(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, 3, null), new FeatureSettings(FeatureSet.MtpIndoor.FeatureId, 3, null));

            Assert.True(ViewableConfigConverter.GetZeroToTenVViewModel(device, true, null, null).Succeeded);
            Assert.True(ViewableConfigConverter.GetMtpIndoorViewModel(device, true, null, null, null, null, null, null, null).Succeeded);
        }

        [Fact]
        public void WorksOutTheDynadimmerMidnightOffsetFromThePlace()
        {
            var device = new TestDevice(new DeviceNode(ProtocolType.Dali), new FeatureSettings(FeatureSet.Dynadim.FeatureId, 4, null));

            // Lisbon, 38°43'N 9°08'W, UTC+0 in winter: sunset 17:25 on 1 January, sunrise 07:55 on
            // 2 January (published sunrise and sunset tables, e.g. timeanddate.com, 2024), so the
            // middle of the night is at 00:40.
            var result = ViewableConfigConverter.GetDynadimmerViewModel(device, null, null, null, null, null,
                38, 43, 0, 9, 8, 0, 0, false, true, false, false, true);

            Assert.True(result.Succeeded);
            var model = Assert.IsAssignableFrom<DynadimmerViewModelData>(Assert.Single(result.FeatureViewModels));
            Assert.InRange(model.MidnightOffset.Value, 38, 42);
        }
    }
}
