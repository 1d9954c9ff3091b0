using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommLayerInterface;
using DeviceLayerInterface;
using FeaturesHandler;
using Moq;
using Security.Factory;
using SecurityInterface;
using Utility;
using Xunit;

namespace Tests.Security
{
    [Collection("CommunicationManager")]
    public class OemProtectionStrategyTests : OwpBusTest
    {
        private readonly BlockingCollection<OemProtectionEventArgs> _outcomes = new BlockingCollection<OemProtectionEventArgs>();

        private OemProtectionStatus Verify(byte[] password, ApplicationProfile profile = ApplicationProfile.OptimaPlus)
        {
            var strategy = OemProtectionStrategyFactory.GetOwpStrategy(Manager, OwpVersion, FeatureInfos);
            strategy.PasswordVerified += (s, e) => _outcomes.Add(e);
            strategy.VerifyPassword(password, profile, Manager, true, Node);
            return Next(_outcomes).Status;
        }

        private byte[] AccessLevelWritten(int count) => Gear.MemoryBanks[0x9001].Take(count).ToArray();

        private static byte[] Level(byte id, string password) => new[] { id }.Concat(Encoding.ASCII.GetBytes(password)).ToArray();

        [Theory]
        [InlineData(true, new byte[] { 1, 2, 3, 4 }, OemProtectionStatus.ProtectionEnabled)]
        [InlineData(true, new byte[] { 1, 2, 3, 5 }, OemProtectionStatus.InvalidPassword)]
        [InlineData(false, new byte[] { 1, 2, 3, 4 }, OemProtectionStatus.ProtectionDisabled)]
        public void OverIpThePasswordIsComparedWithTheOneReadFromTheDevice(bool isProtected, byte[] password, OemProtectionStatus expected)
        {
            if (isProtected)
                Protect(1, 2, 3, 4);
            Select(CommType.IP);

            Assert.Equal(expected, Verify(password));
        }

        [Fact]
        public void OverIpAVersion7DeviceIsReadWithTheLayoutThatHoldsDriverTemperatureProtection()
        {
            Protect(1, 2, 3, 4);
            Gear.MemoryBanks[0x2B00][8] = 4;
            Select(CommType.IP);
            var strategy = OemProtectionStrategyFactory.GetOwpStrategy(Manager, 7, new List<IFeatureInfo> { Selected(FeatureSet.DriverTemperatureProtection) });
            strategy.PasswordVerified += (s, e) => _outcomes.Add(e);

            strategy.VerifyPassword(new byte[] { 1, 2, 3, 5 }, ApplicationProfile.OptimaPlus, Manager, true, Node);

            Assert.Equal(OemProtectionStatus.InvalidPassword, Next(_outcomes).Status);
        }

        [Fact]
        public void OverHarmonyUsbThePasswordOpensAnAccessLevelAndEndingClosesIt()
        {
            Select(CommType.HARMONY_USB);
            Assert.Equal(OemProtectionStatus.ProtectionEnabled, Verify(new byte[] { 9, 8, 7, 6 }));
            Assert.Equal(new byte[] { 255, 9, 8, 7, 6 }, AccessLevelWritten(5));
            Assert.Equal(OemProtectionStatus.ProtectionEnabled, Verify(null, ApplicationProfile.Manufacturing));
            Assert.Equal(Level(10, "MFG_PWD"), AccessLevelWritten(8));

            var strategy = OemProtectionStrategyFactory.GetOwpStrategy(Manager, OwpVersion, FeatureInfos);
            strategy.PasswordVerified += (s, e) => _outcomes.Add(e);
            strategy.EndCommunication(Manager, Mock.Of<IDeviceLayer>(l => l.SelectedDevice == WriteDevice));

            Assert.Equal(OemProtectionStatus.ProtectionEnabled, Next(_outcomes).Status);
            Assert.Equal(Level(12, "DEF_PWD"), AccessLevelWritten(8));
        }

        [Fact]
        public void OtherConnectionsDoNotCheck()
        {
            Protect(1, 2, 3, 4);

            Assert.Equal(OemProtectionStatus.OwpDisableSucess, Verify(new byte[] { 4, 4, 4, 4 }));
            Assert.All(Gear.MemoryBanks[0x9001], b => Assert.Equal(0, b));
        }

        [Theory]
        [InlineData(ApplicationProfile.Service, new byte[] { 5, 6, 7 }, new byte[] { 7, 5, 6, 7 })]
        [InlineData(ApplicationProfile.Manufacturing, null, new byte[] { 10, (byte)'M', (byte)'F', (byte)'G', (byte)'_', (byte)'P', (byte)'W', (byte)'D' })]
        public void OverHarmonyUsbTheReadProtectionPasswordIsSetAsAnAccessLevel(ApplicationProfile profile, byte[] password, byte[] written)
        {
            Select(CommType.HARMONY_USB);
            var strategy = OemProtectionStrategyFactory.GetOrpStrategy(Manager);
            strategy.PasswordSet += (s, e) => _outcomes.Add(e);

            strategy.SetPassword(7, password, profile, Node);

            Assert.Equal(OemProtectionStatus.ProtectionEnabled, Next(_outcomes).Status);
            Assert.Equal(written, AccessLevelWritten(written.Length));
        }

        [Fact]
        public void WithoutAPasswordNoReadProtectionIsSet()
        {
            Select(CommType.HARMONY_USB);
            var strategy = OemProtectionStrategyFactory.GetOrpStrategy(Manager);
            strategy.PasswordSet += (s, e) => _outcomes.Add(e);

            strategy.SetPassword(7, null, ApplicationProfile.Service, Node);

            Assert.Equal(OemProtectionStatus.NoProtection, Next(_outcomes).Status);
            Assert.True(strategy.UserNeedToPresentPassword(ApplicationProfile.Service));
            Assert.All(Gear.MemoryBanks[0x9001], b => Assert.Equal(0, b));
        }
    }
}
