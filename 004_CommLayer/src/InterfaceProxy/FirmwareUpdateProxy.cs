/*
 * Wraps whichever communication handler the manager returns for a comm type, forwarding
 * firmware-update calls only when that handler implements IFirmwareUpdate and otherwise doing
 * nothing or returning false. During an update it listens to the handler's progress and completion
 * events, re-raises them with itself as sender, and unsubscribes when completion arrives.
 */
using System;
using CommLayerInterface;
using Utility.EventArgs;

namespace CommLayer.InterfaceProxy
{
    public class FirmwareUpdateProxy
    {
        readonly IFirmwareUpdate _firmwareUpdate;

        public FirmwareUpdateProxy(ICommunicationManager commManager, CommType commType)
        {
            var firmwareUpdate = commManager.GetCommunicationHandler(commType);
            // The 'as' cast leaves the field null for handlers without firmware support, which
            // every member checks before use.
            _firmwareUpdate = firmwareUpdate as IFirmwareUpdate;
        }

        public event EventHandler<FirmwareUpdateProgressEventArgs> FirmwareUpdateProgress;

        public event EventHandler<ResultEventArgs> FirmwareUpdated;



        public void UpdateFirmware(string updateFile)
        {
            if (_firmwareUpdate == null)
                return;

            // Handlers are attached before the update starts so early progress is not missed; they
            // stay attached until FirmwareUpdated fires.
            _firmwareUpdate.FirmwareUpdateProgress += OnFirmwareUpdateProgress;
            _firmwareUpdate.FirmwareUpdated += OnFirmwareUpdated;

            _firmwareUpdate.UpdateFirmware(updateFile);
        }

        public bool FirmwareUpdateRequired()
        {
            return _firmwareUpdate == null ? false : _firmwareUpdate.FirmwareUpdateRequired();
        }

        public bool FallbackInstalled(string fallbackDirectory)
        {
            return _firmwareUpdate == null ? false : _firmwareUpdate.FallbackInstalled(fallbackDirectory);
        }

        public bool InstallFallbackFlag(string fallbackFlagDirectory)
        {
            return _firmwareUpdate == null ? false : _firmwareUpdate.InstallFallbackFlag(fallbackFlagDirectory);
        }

        void OnFirmwareUpdated(object sender, ResultEventArgs args)
        {
            // Detaching on completion lets the next UpdateFirmware call start with a fresh
            // subscription.
            _firmwareUpdate.FirmwareUpdateProgress -= OnFirmwareUpdateProgress;
            _firmwareUpdate.FirmwareUpdated -= OnFirmwareUpdated;

            RaiseFirmwareUpdated(args.Result);
        }

        void OnFirmwareUpdateProgress(object sender, FirmwareUpdateProgressEventArgs args)
        {
            RaiseFirmwareUpdateProgress(args.Progress);
        }

        void RaiseFirmwareUpdated(bool result)
        {
            // Only the boolean result is carried over; the other two arguments are passed as null.
            if (FirmwareUpdated != null)
                FirmwareUpdated(this, new ResultEventArgs(result, null, null));
        }

        void RaiseFirmwareUpdateProgress(int progress)
        {
            if (FirmwareUpdateProgress != null)
                FirmwareUpdateProgress(this, new FirmwareUpdateProgressEventArgs(progress));
        }
    }
}
