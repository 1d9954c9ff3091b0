using System.Data;
using System.IO;
using FeatureGenerics.DataHandler;
using FeatureGenerics.FileHandler;
using FileHandler.XML;
using Xunit;

namespace Tests.FeatureGenerics
{
    public class SaveDataTests
    {
        private static FeatureItemData Item(string name, params object[] row)
        {
            var table = new DataTable(name);
            table.Columns.Add("Level", typeof(int));
            table.Columns.Add("Label", typeof(string));
            table.Columns.Add("Enabled", typeof(bool));
            table.Rows.Add(row);
            return new FeatureItemData { ItemName = name, FeatureData = table };
        }

        [Fact]
        public void AFeatureFileIsWrittenAndReadBackEqual()
        {
            var feature = new FeatureData("ALO", 2, 3);
            feature.ItemData.Add("Values", Item("Values", 42, "low", true));
            feature.ItemData.Add("Limits", Item("Limits", 7, "high", false));
            var saved = new SaveData
            {
                DeviceInfo = new DeviceInfo { DeviceName = "Driver", DeviceVersion = "1.2" },
                OemWriteProtection = new OemWriteProtection { Password = "secret" }
            };
            saved.Features.Add(feature);
            saved.Features.Add(new FeatureData("CLO", null, 1));
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");

            XMLHandler.SaveObjectToXml(path, saved, typeof(SaveData));
            var loaded = (SaveData)XMLHandler.Load(path, typeof(SaveData));
            File.Delete(path);

            Assert.Equal(SaveData.SAVE_DATA_VERSION, loaded.Version);
            Assert.Equal("Driver", loaded.DeviceInfo.DeviceName);
            Assert.Equal("1.2", loaded.DeviceInfo.DeviceVersion);
            Assert.Equal("secret", loaded.OemWriteProtection.Password);
            Assert.Equal(2, loaded.Features.Count);
            var alo = loaded.Features[0];
            Assert.Equal("ALO", alo.FeatureId);
            Assert.Equal(2, alo.FeatureIdExtension);
            Assert.Equal(3, alo.FeatureVersion);
            Assert.Equal(new[] { "Values", "Limits" }, alo.ItemKeys);
            var values = alo.ItemData["Values"].FeatureData;
            Assert.Equal("Values", values.TableName);
            Assert.Equal(typeof(bool), values.Columns["Enabled"].DataType);
            Assert.Equal(new object[] { 42, "low", true }, values.Rows[0].ItemArray);
            Assert.Equal(new object[] { 7, "high", false }, alo.ItemData["Limits"].FeatureData.Rows[0].ItemArray);
            Assert.Null(loaded.Features[1].FeatureIdExtension);
            Assert.Empty(loaded.Features[1].ItemData);
        }
    }
}
