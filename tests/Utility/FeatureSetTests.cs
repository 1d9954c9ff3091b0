using System.Collections.Generic;
using Utility;
using Xunit;

namespace Tests.Utility
{
    public class FeatureSetTests
    {
        [Fact]
        public void CatalogueInitialisesAndGivesAKeyAsItsOwnDisplayName()
        {
            // A duplicate key in the catalogue would make every FeatureSet member throw here.
            Assert.Equal(FeatureSet.Dali102.MinLevel, FeatureSet.GetDisplayName(FeatureSet.Dali102.MinLevel));
            Assert.Equal(FeatureSet.ActiveCooling.FeatureId, FeatureSet.GetDisplayName(FeatureSet.ActiveCooling.FeatureId));
        }

        [Fact]
        public void DisplayNameOfAnUnlistedKeyThrows()
        {
            Assert.Throws<KeyNotFoundException>(() => FeatureSet.GetDisplayName("not a key"));
        }

        [Fact]
        public void ShortNameByFeatureIdFindsTheGroupOrGivesNull()
        {
            Assert.Equal("CLO", FeatureSet.GetShortNameByFeatureId(FeatureSet.CloHid.FeatureId));
            Assert.Equal(FeatureSet.CodedLightPwm.ShortName, FeatureSet.GetShortNameByFeatureId(FeatureSet.CodedLightPwm.FeatureId));
            Assert.Null(FeatureSet.GetShortNameByFeatureId("not an id"));
        }

        [Theory]
        [InlineData("CLO", 2, null, true)]
        [InlineData("CLO", 2, 1, false)]
        [InlineData("CLO", 3, null, false)]
        [InlineData("AMP", 2, null, false)]
        public void FeatureSettingsAreEqualOnlyWhenIdVersionAndExtensionMatch(string id, int version, int? extension, bool equal)
        {
            Assert.Equal(equal, new FeatureSettings("CLO", 2).Equals(new FeatureSettings(id, version, extension)));
        }
    }
}
