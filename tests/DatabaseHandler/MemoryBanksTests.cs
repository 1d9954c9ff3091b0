using DatabaseHandler;
using Xunit;

namespace Tests.DatabaseHandler
{
    [Collection("CommunicationManager")]
    public class MemoryBanksTests
    {
        private readonly IMemoryBanksDatabaseHandler _handler = MemoryBanksDatabaseHandler.Instance;

        public MemoryBanksTests()
        {
            _handler.ValidateDatabaseConnection();
        }

        [Fact]
        public void ReadsTheLayoutOfABankParameter()
        {
            var values = _handler.GetParameterValues(25655, 1, 56, "LookupString34754");

            Assert.Equal(9, values.Offset);
            Assert.Equal(2, values.BytesToRead);
            Assert.Equal(3, _handler.GetParameterValues(25655, 1, "LookupString34759").Offset);
        }

        // The stored version 1.23 serves a request for it or a later minor of the same major.
        [Theory]
        [InlineData(22, 1, 23, true)]
        [InlineData(22, 1, 30, true)]
        [InlineData(22, 1, 22, false)]
        [InlineData(22, 2, 23, false)]
        [InlineData(99, 1, 23, false)]
        public void BankVersionIsSupportedFromItsStoredMinorOn(int bank, int major, int minor, bool supported)
        {
            Assert.Equal(supported, _handler.CheckIfMemoryBankIsSupported(bank, major, minor));
            Assert.Equal(supported, _handler.GetParameterValues(bank, major, minor, "GetString12699") != null);
        }

        [Fact]
        public void UnknownParameterHasNoLayout()
        {
            Assert.Null(_handler.GetParameterValues(22, 1, 23, "Unknown"));
        }
    }
}
