/*
 * Checks whether any DALI device answers by sending one data container read to the broadcast
 * address. RunActivity only starts this asynchronous read, and CommunicationReadDone later
 * finishes the activity. An OK reply ends it with success. Any other result goes through
 * NotifyFailure, which stores a CommunicationError exit code and a step/message pair on the
 * activity content before finishing unsuccessfully.
 */
using ActivitiesInterface;

using CommLayer;

using CommLayerInterface;

using NetworkLayout;

using System;

namespace DevLayer.Activity
{
    public class CheckIfDevicePresentActivity : ActivitiesInterface.Activity
    {
        /// <summary>
        /// Fixed arguments passed to the single DataContainerRead call in RunActivity.
        /// </summary>
        private const ushort MB0_DC = 0;
        private const byte PING_ADDR = 0;
        private const byte PING_NR = 1;

        private readonly ICheckIfDevicePresentActivityContent _activityContent;

        public CheckIfDevicePresentActivity(ICheckIfDevicePresentActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return Strings.DeviceLayer_Activity_CheckIfDevicePresentActivity; }
        }

        protected override void ResetActivity()
        {
            // Reset rewinds the reported step to GetProtocol, while a failure reports the
            // CheckIfDevicePresent step instead.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(CheckIfDevicePresentActivityStep), CheckIfDevicePresentActivityStep.GetProtocol));
        }

        protected override void RunActivity()
        {
            //use broadcast ping
            NetworkNode networkNode = new NetworkNode(ProtocolType.DALI)
            {
                Address = new DaliAddress(DaliAddress.BroadCastAddress.Address)
            };

            // No per-call state is passed (null), so the callback decides solely from
            // message.Result.
            _activityContent.CommunicationManager.DataContainerRead(networkNode, MB0_DC, PING_ADDR, PING_NR,
                   CommunicationReadDone, null);
        }

        private void CommunicationReadDone(CommunicationMessage message)
        {
            // Any result other than OK is reported with the no-device-found message.
            if (message.Result == Result.OK)
            {
                CommunicationReadOk();
                return;
            }

            NotifyFailure(CheckIfDevicePresentActivityStep.CheckIfDevicePresent, ExitCode.CommunicationError,
                Languages.Languages.PrefixWithErrorNumber(Languages.Resources.ComponentStrings.DeviceLayer_Activity_CheckIfDevicePresentActivity_NoDeviceFound));
        }

        private void CommunicationReadOk()
        {
            InvokeDone(new SuccessPurpose());
        }

        private void NotifyFailure(CheckIfDevicePresentActivityStep step, ExitCode code, string guiMessage)
        {
            // The exit code and step/message are stored before FinishAsUnsuccessful, so they are
            // already set when the unsuccessful completion is processed.
            _activityContent.LastExitCode = code;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(CheckIfDevicePresentActivityStep), step), guiMessage);

            FinishAsUnsuccessful();
        }
    }
}
