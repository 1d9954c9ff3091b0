using System.Data;
using System.IO;
using System.Linq;
using DatabaseHandler;
using Utility;
using Xunit;

namespace Tests.DatabaseHandler
{
    /// <summary>
    /// Runs on the catalogue the build ships beside DatabaseHandler.dll. The handlers are
    /// singletons over that one file, so these tests run one at a time.
    /// </summary>
    [Collection("CommunicationManager")]
    public class CatalogueTests
    {
        private readonly SqliteDatabaseHandler _handler = SqliteDatabaseHandler.Instance;

        public CatalogueTests()
        {
            _handler.ValidateDatabaseConnection();
        }

        [Fact]
        public void LooksUpADeviceWithItsFeaturesAccessLevelsAndParameters()
        {
            var device = _handler.GetDeviceIdAndDataContainerFile("DALI driver", "1.0", "DALI");
            Assert.Equal(1, device.Rows[0]["ID"]);
            Assert.Contains("<MemoryDatabase>", (string)device.Rows[0]["dataContainer"]);

            var features = _handler.GetFeaturesForDeviceEngineering(1, "DALI");
            var feature = Assert.Single(features.Rows.Cast<DataRow>());
            Assert.Equal(new object[] { "ACTCOOL", "ActiveCooling", 1, 1, 1, System.DBNull.Value, System.DBNull.Value }, feature.ItemArray);
            // The expert list adds the device's command scripts.
            Assert.Equal(new[] { "ACTCOOL", "RESET" }, _handler.GetFeaturesForDeviceExpert(1, "DALI").Rows.Cast<DataRow>().Select(r => (string)r["FEATURE_NAME"]));

            var levels = _handler.GetAccessLevelsForDevice(1).Rows.Cast<DataRow>();
            Assert.Equal(new[] { "User", "Service", "Engineering" }, levels.Select(r => (string)r["NAME"]));

            Assert.Equal("254", _handler.GetDeviceParameters(1)["MaxPowerLevel"]);
            Assert.Equal("254", _handler.GetFeatureParameters(1)["ACTCOOL"]["MaxPowerLevel"]);
            Assert.Equal("diagnostics", _handler.GetDiagnosticsFileForDevice(1));
        }

        [Fact]
        public void ReadsDevicePropertiesAndTheFirmwareUpdateAccessLevel()
        {
            _handler.GetDeviceProperties(1, out var traceability, out var readoutProtection, out var firmwareUpdate);
            Assert.True(traceability);
            Assert.False(readoutProtection);
            Assert.True(firmwareUpdate);

            Assert.True(_handler.GetFirmwareUpdateAccessLevel(1, out var level, out var password));
            Assert.Equal(2, level);
            Assert.Equal("2222", password);
        }

        [Fact]
        public void ListsFeatureTypesScriptsAndSupportedDrivers()
        {
            Assert.Equal(new[] { "ACTCOOL", "CLO", "AOCC" }, _handler.GetFeatureTypeByFeatures().Rows.Cast<DataRow>().Select(r => (string)r["NEW_FEATURE"]));
            Assert.Equal("ActiveCooling", _handler.GetFeatureScriptsAndAccess("ACTCOOL", 1).Rows[0]["NAME"]);

            var drivers = _handler.GetSupportedDriversByProtocol("NFC", ApplicationProfile.WorksDorbelia);
            Assert.Equal("NFC driver", Assert.Single(drivers.Rows.Cast<DataRow>())["NAME"]);
            Assert.Equal(new[] { "ACTCOOL", "AOCC", "CLO", "RESET" },
                _handler.GetSupportedDriversAndItsSupportedFeatures(ApplicationProfile.WorksVenusPump).Rows.Cast<DataRow>().Select(r => (string)r["FEATURE_NAME"]).OrderBy(n => n));
        }

        [Fact]
        public void UnknownDeviceIsNotFound()
        {
            Assert.Equal(0, _handler.GetDeviceIdAndDataContainerFile("DALI driver", "9.9", "DALI").Rows.Count);
            Assert.Equal(-1, _handler.GetDeviceIdByName("Unknown"));
            Assert.False(_handler.IsDevicePresent(99));
            Assert.Null(_handler.GetDeviceInformationByDeviceId(99).Name);
            Assert.Null(_handler.GetDiagnosticsFileForDevice(99));

            // A device without the feature keeps the default level and password.
            Assert.False(_handler.GetFirmwareUpdateAccessLevel(2, out var level, out var password));
            Assert.Equal(1, level);
            Assert.Equal(string.Empty, password);
        }

        [Fact]
        public void MissingCatalogueFileIsReported()
        {
            var file = Path.Combine(Path.GetDirectoryName(typeof(SqliteDatabaseHandler).Assembly.Location), "resources", "database.db3");
            File.Move(file, file + ".moved");
            try
            {
                Assert.False(global::DatabaseHandler.DatabaseHandler.ValidateDatabaseConnections());
                var e = Assert.Throws<FileNotFoundException>(() => _handler.ValidateDatabaseConnection());
                Assert.Equal("LookupString36001", e.Message);
            }
            finally
            {
                File.Move(file + ".moved", file);
            }
            Assert.True(global::DatabaseHandler.DatabaseHandler.ValidateDatabaseConnections());
        }
    }
}
