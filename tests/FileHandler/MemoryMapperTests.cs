using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileHandler.MemoryMap;
using Xunit;

namespace Tests.FileHandler
{
    public class MemoryMapperTests
    {
        internal const string MemoryBanks = "\uFEFF<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<MemoryDatabase><Settings><Endianness>Big Endian</Endianness></Settings>" +
            "<SectionList><DALIMemoryBankID>0</DALIMemoryBankID><MainEntry><Name>MB0</Name></MainEntry>" +
            "<EntryList><Name>LAMB</Name><LongName>LastAccessibleMemoryBank</LongName><Offset>2</Offset><Size>1</Size><Access>Read</Access></EntryList>" +
            "</SectionList>" +
            "<SectionList><DALIMemoryBankID>1</DALIMemoryBankID><MainEntry><Name>MB1</Name></MainEntry>" +
            "<EntryList><LongName>Min</LongName><Offset>3</Offset><Access>Read/Writable</Access><Max>254</Max></EntryList>" +
            "<EntryList><LongName>Min</LongName><Offset>4</Offset><Access>Read/Writable</Access></EntryList>" +
            "</SectionList></MemoryDatabase>";

        private static MemoryMapper Load()
        {
            var mapper = new MemoryMapper();
            mapper.Initialize(MemoryBanks);
            return mapper;
        }

        [Fact]
        public void LoadsBanksAndFindsItemsByContainerFieldNameAndAddress()
        {
            var mapper = Load();

            Assert.True(mapper.BigEndian);
            Assert.Equal(new[] { "MB0", "MB1" }, mapper.GetDataContainers().Keys.ToArray());
            var lamb = mapper.GetItem("MB0", "LastAccessibleMemoryBank");
            Assert.Equal(2, lamb.Addr);
            Assert.Equal(AccessType.ReadOnly, lamb.Access);
            Assert.Same(lamb, mapper.GetItem("LastAccessibleMemoryBank"));
            Assert.Equal(254, mapper.GetItem("MB1", "Min").Max);
            Assert.Equal(AccessType.Writable, mapper.GetItem("MB1", "Min").Access);
            // A second "Min" in the same bank is renamed "Min1".
            Assert.Equal("Min1", mapper.GetItem(1, 4).Identifier);
            Assert.Equal(4, mapper.GetItem("MB1", "Min1").Addr);
            Assert.True(mapper.GetDataContainers()["MB1"].HasDuplicates);
        }

        [Fact]
        public void LoadsBanksFromFile()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, MemoryBanks);
            var mapper = new MemoryMapper();

            mapper.Initialize(path, false);

            Assert.True(mapper.ItemExists("MB0", "LastAccessibleMemoryBank"));
            File.Delete(path);
        }

        [Fact]
        public void MissingItemIsNotFound()
        {
            var mapper = Load();

            Assert.False(mapper.ItemExists("MB0", "Min"));
            Assert.False(mapper.ItemExists("Unknown"));
            Assert.False(mapper.ItemExists(0, 3));
            Assert.Null(mapper.GetItem(0, 3));
            Assert.Throws<KeyNotFoundException>(() => mapper.GetItem("MB0", "Min"));
            Assert.Throws<KeyNotFoundException>(() => mapper.GetItem("Unknown"));
        }
    }
}
