using System.Collections.Generic;
using DatabaseHandler.CalmeVio;
using Xunit;

namespace Tests.DatabaseHandler
{
    /// <summary>
    /// The cache file lies in the application-data folder of the running program.
    /// </summary>
    [Collection("CommunicationManager")]
    public class CloudDatabaseHandlerTests
    {
        [Fact]
        public void CachesAndReadsFixtureTypes()
        {
            var handler = new CloudDatabaseHandler(DatabaseEnvironment.TEST);
            var fixture = new FixtureType
            {
                CommercialName = "O'Line", MinLumenOutput = 100, MaxLumenOutput = 2000, NominalPower = 30,
                NominalLanralin = 700, Variant = 2, Version = "1.0", OemCustomData1 = "a", OemCustomData2 = "b",
                OemCustomData3 = "c", Uid12Nc = "929000000001"
            };
            try
            {
                handler.SaveFixtureTypes(new List<FixtureType> { fixture, fixture });
                handler.SaveFixtureTypes(new List<FixtureType> { fixture });

                var read = Assert.Single(handler.GetFixtureTypes());
                Assert.Equal("O'Line", read.CommercialName);
                Assert.Equal(2000, read.MaxLumenOutput);
                Assert.Equal(2, read.Variant);
                Assert.Equal("929000000001", read.Uid12Nc);
            }
            finally
            {
                Assert.True(handler.CleanUp());
            }
        }

#pragma warning disable 612, 618
        [Fact]
        public void CachesAndReadsLuminaireTypes()
        {
            var handler = new CloudDatabaseHandler(DatabaseEnvironment.DEV);
            try
            {
                handler.SaveLuminaireTypes(new List<LuminaireType> { new LuminaireType { IdLuminaire12Nc = "929000000002", LuminaireVersion = "2" } });

                var read = Assert.Single(handler.GetLuminaireTypes());
                Assert.Equal("929000000002", read.IdLuminaire12Nc);
                Assert.Equal("2", read.LuminaireVersion);
            }
            finally
            {
                Assert.True(handler.CleanUp());
            }
        }
#pragma warning restore 612, 618
    }
}
