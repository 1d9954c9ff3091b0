using System.Collections.Generic;
using System.IO;
using FileHandler.XML;
using Xunit;

namespace Tests.FileHandler
{
    public class XMLHandlerTests
    {
        public class Settings
        {
            public string Name { get; set; }
            public int Level { get; set; }
            public List<string> Items { get; set; }
        }

        [Fact]
        public void SavesAndLoadsAnObject()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            var saved = new Settings { Name = "Driver", Level = 3, Items = new List<string> { "a", "b" } };

            XMLHandler.SaveObjectToXml(path, saved, typeof(Settings));
            var loaded = (Settings)XMLHandler.Load(path, typeof(Settings));

            Assert.Equal("Driver", loaded.Name);
            Assert.Equal(3, loaded.Level);
            Assert.Equal(new[] { "a", "b" }, loaded.Items);
            File.Delete(path);
        }

        [Fact]
        public void LoadOfAnEmptyFileThrows()
        {
            var path = Path.GetTempFileName();

            Assert.Throws<IOException>(() => XMLHandler.Load(path, typeof(Settings)));
            File.Delete(path);
        }
    }
}
