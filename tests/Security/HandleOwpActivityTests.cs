using ActivitiesInterface;
using CommLayerInterface;
using ConversionWrapper;
using NetworkLayout;
using NfcCommunication;
using NfcReaderLibrary;
using Security.Activity;
using Utility;
using Xunit;

namespace Tests.Security
{
    [Collection("CommunicationManager")]
    public class HandleOwpActivityTests : OwpBusTest
    {
        [Theory]
        [InlineData(true, new byte[] { 1, 2, 3, 4 }, typeof(SuccessPurpose))]
        [InlineData(true, new byte[] { 4, 3, 2, 1 }, typeof(FailurePurpose))]
        [InlineData(false, new byte[] { 1, 2, 3, 4 }, typeof(FailurePurpose))]
        public void TheConfiguredPasswordIsVerifiedBeforeWriting(bool isProtected, byte[] password, System.Type outcome)
        {
            if (isProtected)
                Protect(1, 2, 3, 4);
            Select(CommType.IP);
            OemWriteProtection.Password = ConversionDllWrapper.Convert(password);

            Assert.IsType(outcome, Run(new HandleOwpActivity(this, false)));
        }

        [Fact]
        public void OverDaliThePasswordIsNotCheckedAndTheDeviceIsPreparedForWriting()
        {
            Protect(1, 2, 3, 4);
            OemWriteProtection.Password = ConversionDllWrapper.Convert(new byte[] { 4, 3, 2, 1 });

            Assert.IsType<SuccessPurpose>(Run(new HandleOwpActivity(this, false)));
            Assert.IsType<SuccessPurpose>(Run(new HandleOwpSimplifiedWorkflowActivity(this, false)));
        }

        [Fact]
        public void ADeviceWithoutWriteProtectionNeedsNoPreparationButCannotBeVerified()
        {
            WriteDevice = Device(Node);

            Assert.IsType<SuccessPurpose>(Run(new HandleOwpSimplifiedWorkflowActivity(this, false)));
            Assert.IsType<FailurePurpose>(Run(new HandleOwpActivity(this, false)));
            Assert.Equal(ExitCode.NullDataInCommunicationPackage, LastExitCode);
        }

        [Fact]
        public void WithoutAnNfcReaderNeitherStepCanPrepareTheDevice()
        {
            ReaderLibrary.Reset();
            Manager.InitProtocol(CommType.Nfc, NfcCommunicationFactory.CreateNfcCommHandler());
            Manager.SwitchToProtocol(CommType.Nfc);
            WriteDevice = Device(new DeviceNode(ProtocolType.Nfc), new FeatureSettings(FeatureSet.Owp.FeatureId, OwpVersion));
            try
            {
                Assert.IsType<FailurePurpose>(Run(new HandleOwpSimplifiedWorkflowActivity(this, false)));
                Assert.Equal(ExitCode.RouterResetNotSupported, LastExitCode);
                Assert.IsType<FailurePurpose>(Run(new HandleOwpActivity(this, false)));
                Assert.Equal(ExitCode.OwpInitializationFailed, LastExitCode);
            }
            finally
            {
                ReaderLibrary.Reset();
            }
        }
    }
}
