using System;
using FeatureAloMin;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using Tests.Features;
using Xunit;
using AloMinPlugin = FeatureAloMin.FeatureAloMin;

namespace Tests.FeatureAloMin
{
    [Collection("CommunicationManager")]
    public class AloMinTests : FeatureBusTest
    {
        private readonly IFeaturePlugin _plugin = new AloMinPlugin();

        private AloMinViewModelData Model(int value)
        {
            var model = (AloMinViewModelData)_plugin.GetViewModel(1);
            model.AloMinValue.Value = value;
            return model;
        }

        [Fact]
        public void RefusesAMinimumAboveTheHighestAloLevel()
        {
            var handler = Handler(_plugin, "ALOM");
            ((AloMinViewModelData)handler.Model).AloMinValue.Value = 4;

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        }

        [Fact]
        public void SavesAndLoadsTheMinimum()
        {
            var file = (IFileDataHandler)_plugin.GetDataHandler(Model(2));

            var loaded = (AloMinViewModelData)file.SetFeatureData(file.GetFeatureData(true), true, true);

            Assert.Equal(2, loaded.AloMinValue.Value);
            Assert.True(loaded.IsValid);
        }
    }
}
