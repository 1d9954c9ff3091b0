/*
 * Resets the short address of the content's ReadDevice through an AddressingProxy and reports the
 * result. Non-DeviceNode nodes fail with Code27. Uncommissioned devices, or a CommissionAll run,
 * succeed without a reset. Otherwise the outcome arrives asynchronously through the proxy's
 * AddressReset event, whose handler unsubscribes itself and maps a true result to success and
 * false to failure.
 */
using System;
using ActivitiesInterface;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using Languages;
using Utility.EventArgs;
using NetworkLayout;
using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Loggable activity to reset the short address of a device.
    /// </summary>
    public class ResetShortAddressActivity : ActivitiesInterface.Activity
    {
        private readonly IResetShortAddressActivityContent _activityContent;
        /// <summary>
        /// Created on each run that performs a reset and kept so the handler can unsubscribe from
        /// that same instance.
        /// </summary>
        private AddressingProxy _addressingProxy;

        /// <summary>
        /// Creates a ResetShortAddressActivity object.
        /// </summary>
        /// <param name="activityContent">The activity content.</param>
        /// <param name="waitForUserInput">true if the activity waits for a user action</param>
        public ResetShortAddressActivity(IResetShortAddressActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        /// <inheritdoc />
        public override string Name
        {
            get { return Strings.Message16; }
        }

        protected override void ResetActivity()
        {
            // Marks StartResetShortAddress as the current step before RunActivity starts.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(ResetShortAddressActivityStep), ResetShortAddressActivityStep.StartResetShortAddress));
        }

        protected override void RunActivity()
        {
            var deviceNode = _activityContent.ReadDevice.Node as DeviceNode;
            // A node that is not a DeviceNode cannot be reset, so the run fails immediately.
            if (deviceNode == null)
            {
                NotifyErrorAndFailure(ResetShortAddressActivityStep.StartResetShortAddress, ExitCode.Code27_ResetShortAddressOperationFailed, Languages.Languages.PrefixWithErrorNumber(ComponentStrings.DeviceLayer_Activity_ResetShortAddressActivity_ResetFailure));
                return;
            }
            // Nothing to reset when the device is not commissioned, or when CommissionAll is set;
            // both count as success.
            if (!deviceNode.IsCommissioned || _activityContent.CommissionAll)
            {
                NotifySuccess();
                return;
            }
            InvokeLoggableEvent(string.Format(Strings.ResetShortAddressMessage, _activityContent.ReadDevice.DisplayName));
            _addressingProxy = new AddressingProxy(_activityContent.CommunicationManager);
            // Subscribing before ResetAddress means a result raised during the call is still
            // received.
            _addressingProxy.AddressReset += DevicePropertiesProxyAddressReset;
            _addressingProxy.ResetAddress(deviceNode);
        }

        private void DevicePropertiesProxyAddressReset(object sender, ResultEventArgs args)
        {
            // Detaching first means a later AddressReset from the same proxy cannot complete the
            // activity twice.
            _addressingProxy.AddressReset -= DevicePropertiesProxyAddressReset;
            if (args.Result)
            {
                NotifySuccess();
            }
            else
            {
                NotifyErrorAndFailure(ResetShortAddressActivityStep.StartResetShortAddress, ExitCode.Code27_ResetShortAddressOperationFailed, Languages.Languages.PrefixWithErrorNumber(ComponentStrings.DeviceLayer_Activity_ResetShortAddressActivity_ResetFailure));
            }
        }

        private void NotifySuccess()
        {
            InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// Sets the exit code and the (step name, message) pair before FinishAsUnsuccessful, so
        /// both are already in the content when the failure is processed.
        /// </summary>
        private void NotifyErrorAndFailure(ResetShortAddressActivityStep step, ExitCode code, string logMessage)
        {
            _activityContent.LastExitCode = code;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(ResetShortAddressActivityStep), step), logMessage);
            FinishAsUnsuccessful();           
        }
    }
}
