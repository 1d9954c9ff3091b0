using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using CapabilitiesModule;
using DeviceLayerInterface;
using NetworkLayout;
using Tests.DaliCommunicationModule;
using Xunit;

namespace Tests.CapabilitiesModule
{
    /// <summary>
    /// Opens access levels on the gear at short address 3 of the stand-in DALI bus, which takes
    /// them in its memory bank 0x9001.
    /// </summary>
    [Collection("CommunicationManager")]
    public class AccessControlTests : DaliBusTest, IDisposable
    {
        private readonly BlockingCollection<AccessLevelSetEventArgs> _set = new BlockingCollection<AccessLevelSetEventArgs>();
        private readonly DeviceNode _node = Device(3);

        public AccessControlTests()
        {
            Connect();
            Gear.MemoryBanks[0x9001] = new byte[16];
            AccessControl.ClearAccessLevels();
            AccessControl.AddLevel(new AccessLevel(2, "Engineering", new SimpleAccessLevelPassword("eng"), false));
            AccessControl.AddLevel(new AccessLevel(5, "Service", new SimpleAccessLevelPassword("svc"), false));
            AccessControl.AccessLevelSet += OnSet;
        }

        public new void Dispose()
        {
            AccessControl.AccessLevelSet -= OnSet;
            AccessControl.ClearAccessLevels();
            base.Dispose();
        }

        private void OnSet(object sender, AccessLevelSetEventArgs e)
        {
            _set.Add(e);
        }

        private byte[] Written(int count)
        {
            return Gear.MemoryBanks[0x9001].Take(count).ToArray();
        }

        private static byte[] Bytes(byte id, string password)
        {
            return new[] { id }.Concat(Encoding.ASCII.GetBytes(password)).ToArray();
        }

        [Fact]
        public void OpensTheDefaultANamedAndACustomLevelAndClosesIt()
        {
            AccessControl.SetDefaultAccessLevel(_node);
            var byDefault = Next(_set);
            var defaultWritten = Written(4);
            AccessControl.SetAccessLevel("Service", _node);
            var named = Next(_set);
            var namedWritten = Written(4);
            var custom = new AccessLevel(12, "OEM", new ExtendedAccessLevelPassword(new byte[] { 1, 2, 3, 4, 5 }), true);
            AccessControl.SetCustomAccessLevel(custom, _node);
            var byCustom = Next(_set);
            var customWritten = Written(6);
            var loggedIn = AccessControl.AccessLevelPasswordPairForLoggedInUser;
            AccessControl.ResetAccessLevel(_node);
            var reset = Next(_set);

            Assert.True(byDefault.Result);
            Assert.Equal(2, byDefault.AccessLevel.Id);
            Assert.Equal(Bytes(2, "eng"), defaultWritten);
            Assert.True(named.Result);
            Assert.Equal(Bytes(5, "svc"), namedWritten);
            Assert.True(byCustom.Result);
            Assert.Equal(new byte[] { 12, 1, 2, 3, 4, 5 }, customWritten);
            Assert.Equal(12, loggedIn.AccessLevelId);
            Assert.True(reset.Result);
            Assert.Null(reset.AccessLevel);
            Assert.Equal(0, Gear.MemoryBanks[0x9001][0]);
        }

        [Fact]
        public void AnUnknownLevelIsReportedNotTakenAndNotWritten()
        {
            AccessControl.SetAccessLevel("Nobody", _node);
            var byName = Next(_set);
            AccessControl.SetAccessLevel(7, _node);
            var byId = Next(_set);

            Assert.False(byName.Result);
            Assert.False(byId.Result);
            Assert.All(Gear.MemoryBanks[0x9001], b => Assert.Equal(0, b));
        }
    }
}
