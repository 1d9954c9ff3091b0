using System.Collections.Concurrent;
using DeviceLayerInterface;
using NetworkLayout;
using Xunit;

namespace Tests.DevLayer
{
    [Collection("CommunicationManager")]
    public class MemoryBankLoaderTests : DevLayerTest
    {
        /// <summary>
        /// Bank 1 as one big-endian word at offset 3 and two words from offset 4.
        /// </summary>
        private const string Map = "<?xml version=\"1.0\" encoding=\"utf-8\"?><MemoryDatabase><Settings><Endianness>Big Endian</Endianness></Settings>" +
            "<SectionList><DALIMemoryBankID>1</DALIMemoryBankID><MainEntry><Name>MB1</Name></MainEntry>" +
            "<EntryList><LongName>Word</LongName><Offset>3</Offset><Size>2</Size><Count>1</Count><Access>Read/Writable</Access></EntryList>" +
            "<EntryList><LongName>Words</LongName><Offset>4</Offset><Size>2</Size><Count>2</Count><Access>Read/Writable</Access></EntryList>" +
            "</SectionList></MemoryDatabase>";

        private readonly DeviceNode _node;

        public MemoryBankLoaderTests()
        {
            _node = AddNode(3, "gear");
        }

        private byte[] Read(string field)
        {
            var replies = new BlockingCollection<byte[]>();
            Assert.True(Layer.MemBankLoader.DataContainerRead(_node, "MB1", field, (s, e) => replies.Add(e.CommunicationMessage.Data)));
            return Next(replies);
        }

        [Fact]
        public void ReadsAndWritesFieldsByNameSwappingTheBytesOfEachElement()
        {
            var loader = Layer.MemBankLoader;
            loader.LoadMbFileAsPreferred(Map, false, MbFileSource.Device);

            Assert.Equal(new byte[] { 0x14, 0x13 }, Read("Word"));
            Assert.Equal(new byte[] { 0x15, 0x14, 0x17, 0x16 }, Read("Words"));

            var written = new BlockingCollection<bool>();
            Assert.True(loader.DataContainerWrite(_node, "MB1", "Word", new byte[] { 0xAA, 0xBB }, (s, e) => written.Add(true)));
            Next(written);
            Assert.Equal(new byte[] { 0xBB, 0xAA }, new[] { Gear.MemoryBanks[1][3], Gear.MemoryBanks[1][4] });

            Assert.False(loader.DataContainerRead(_node, "MB1", "Unknown"));
            Assert.False(loader.DataContainerWriteArray(_node, "MB1", "Words", new byte[] { 1, 2 }));
        }
    }
}
