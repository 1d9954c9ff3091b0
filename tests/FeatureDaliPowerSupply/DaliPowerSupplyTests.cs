using FeatureGenerics.DataHandler;
using Utility;
using Xunit;
using Plugin = FeatureDaliPowerSupply.FeatureDaliPowerSupply;

namespace Tests.FeatureDaliPowerSupply
{
    /// <summary>
    /// The script's bank, address, length and flag bytes are hidden; with their placeholders a
    /// read asks for no bytes and a write fills a buffer of none, so only the feature data is
    /// tested here.
    /// </summary>
    public class DaliPowerSupplyTests
    {
        [Fact]
        public void SavesAndLoadsTheEnabledFlagAndRefusesDataWithoutIt()
        {
            var plugin = new Plugin();
            var handler = plugin.GetDataHandler(plugin.GetViewModel(1));
            var file = (IFileDataHandler)handler;
            string error = null;
            handler.ErrorMessage += (s, e) => error = e.Message;
            handler.Model.HasEnabled = true;
            handler.Model.FeatureEnabled = false;

            var saved = file.GetFeatureData(true);
            handler.Model.FeatureEnabled = true;
            var loaded = file.SetFeatureData(saved, true, true);
            var kept = file.SetFeatureData(saved, false, true);
            saved.ItemData.Remove(FeatureSet.DaliPowerSupply.Enabled);

            Assert.Equal((false, true), (loaded.FeatureEnabled, kept.FeatureEnabled));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.NotNull(error);
        }
    }
}
