/*
 * Creates default storage for a local bidirectional device session: no file location, a
 * single-device configuration marked valid with an empty error message, a success exit code, and
 * no device connected.
 */
using WorkflowActivities.Storage;
using WorkflowDataHandler;
using CommLayerInterface;
using ActivitiesInterface;

namespace MultiOneExpress.Factories
{
  public class MultiOneExpressStorageFactory
  {
    public MultiOneExpressStorage GetMultiOneExpressStorage()
    {
      var storage = new MultiOneExpressStorage
      {
        CommunicationType = CommType.LocalDeviceBidirectional,
        FileLocation = null,
        WorkflowConfiguration = new WorkflowConfiguration
        {
          MultipleDeviceConfiguring = false,
          IdentifyAlways = false,
          WriteAndVerify = false,
          IsValid = true,
          ErrorMessage = string.Empty,
          CommissionAll = false
        },
        LastExitCode = ExitCode.Success,
        DeviceConnected = false
      };
      // Each call returns a new instance, so separate callers never share storage.
      return storage;
    }
  }
}
