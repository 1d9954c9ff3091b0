using ActivitiesInterface;
using CommLayerInterface;
using MultiOneExpress.Factories;
using Xunit;

namespace Tests.MultiOneExpress
{
    public class MultiOneExpressStorageFactoryTests
    {
        [Fact]
        public void TheProgramStartsFromOneLocalDeviceAValidConfigurationAndNoDeviceConnected()
        {
            var storage = new MultiOneExpressStorageFactory().GetMultiOneExpressStorage();

            Assert.Equal(CommType.LocalDeviceBidirectional, storage.CommunicationType);
            Assert.True(storage.WorkflowConfiguration.IsValid);
            Assert.False(storage.WorkflowConfiguration.MultipleDeviceConfiguring);
            Assert.Equal(ExitCode.Success, storage.LastExitCode);
            Assert.False(storage.DeviceConnected);
            Assert.Null(storage.FileLocation);
        }
    }
}
