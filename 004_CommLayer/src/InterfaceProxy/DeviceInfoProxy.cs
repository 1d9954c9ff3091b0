/*
 * Relays software version and device info requests for a node to the communication handler chosen
 * by that node's DALI type. Results come back as this object's own SwVersionReturned and
 * DeviceInfoReturned events. When the handler lacks IDeviceInfo, failure is reported at once and
 * synchronously. Otherwise a one-shot subscription carries the handler's asynchronous answer back.
 */
using CommLayerInterface;
using NetworkLayout;
using System;

namespace CommLayer.InterfaceProxy
{
    public class DeviceInfoProxy
    {
        private readonly ICommunicationManager _commManager;
        /// <summary>
        /// Holds the handler from the latest request only; the callbacks detach through the event
        /// sender, not this field, so a newer request replacing it does not leave an older
        /// subscription attached.
        /// </summary>
        private IDeviceInfo _deviceInfo;

        public DeviceInfoProxy(ICommunicationManager commManager)
        {
            _commManager = commManager;
        }

        public event EventHandler<StringEventArgs> SwVersionReturned;
        public event EventHandler<DeviceInfoEventArgs> DeviceInfoReturned;

        public void GetSoftwareVersion(NetworkNode node) 
        {
            ICommHandler commHandler = _commManager.GetCommunicationHandler(node.Type.DaliType());

            _deviceInfo = commHandler as IDeviceInfo;
            if (_deviceInfo is null)
            {
                // Failure is signalled with an empty version and a false result, raised before
                // returning, so the caller's handler runs inside this call.
                SoftwareVersionReturned(string.Empty, false);
                return;
            }

            _deviceInfo.SwVersionReturned += DeviceInfo_SwVersionReturned;
            _deviceInfo.GetSoftwareVersion(node);
        }

        public void GetDeviceInfo(NetworkNode node)
        {
            ICommHandler commHandler = _commManager.GetCommunicationHandler(node.Type.DaliType());

            _deviceInfo = commHandler as IDeviceInfo;
            if (_deviceInfo is null)
            {
                // With no handler to ask, the failure event carries DeviceInfo.LedModule as a
                // placeholder type, false and an empty model identifier; subscribers must check
                // the result before using the type.
                DeviceInfoReturnedFired(DeviceInfo.LedModule, false, string.Empty);
                return;
            }

            _deviceInfo.DeviceInfoReturned += DeviceInfo_DeviceInfoReturned;
            _deviceInfo.GetDeviceInfo(node);
        }

        private void DeviceInfo_DeviceInfoReturned(object sender, DeviceInfoEventArgs args)
        {
            // Events whose sender is not an IDeviceInfo are ignored and not forwarded.
            if (sender is IDeviceInfo deviceInfo)
            {
                deviceInfo.DeviceInfoReturned -= DeviceInfo_DeviceInfoReturned;
                DeviceInfoReturnedFired(args.Type, args.Result, args.ModelIdentifier);
            }
        }

        private void DeviceInfoReturnedFired(DeviceInfo deviceInfo, bool result, string modelIdentifier)
        {
            DeviceInfoReturned?.Invoke(this, new DeviceInfoEventArgs(deviceInfo, result, modelIdentifier));
        }

        private void DeviceInfo_SwVersionReturned(object sender, StringEventArgs args)
        {
            if (sender is IDeviceInfo deviceInfo)
            {
                deviceInfo.SwVersionReturned -= DeviceInfo_SwVersionReturned;
                SoftwareVersionReturned(args.Value, args.Result);
            }
        }

        private void SoftwareVersionReturned(string version, bool result)
        {
            SwVersionReturned?.Invoke(this, new StringEventArgs(version, result));
        }
    }
}
