/*
 * Shared base for activities that wait for a device. It holds the activity content, the cancel
 * flag and a communication-initialization proxy. RunActivity ends with exactly one purpose:
 * termination wins over cancel, and success is reported only when neither flag is set. The helpers
 * resolve the root node of the layout for the content's communication type. A device counts as
 * present when its initialization needs no user action. Subclasses must implement ResetActivity,
 * which is where InitializeCommProxy is meant to be called.
 */
using ActivitiesInterface;
using CommLayer;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using DeviceLayerInterface;
using Languages;
using NetworkLayout;

namespace DevLayer.Activity
{
    public abstract class WaitForDeviceActivityBase : ActivitiesInterface.Activity
    {
        /// <summary>
        /// Stays null until InitializeCommProxy runs. DevicePresent dereferences it.
        /// </summary>
        private CommInitializationProxy _comProxy;
        protected IWaitForDeviceActivityBaseContent ActivityContent { get; set; }
        protected bool Canceling { get; set; }

        protected WaitForDeviceActivityBase(IWaitForDeviceActivityBaseContent activityContent, bool waitForUserInput, bool ignoreWarnings) : base(activityContent, waitForUserInput, ignoreWarnings)
        {
            ActivityContent = activityContent;
        }

        protected WaitForDeviceActivityBase(IWaitForDeviceActivityBaseContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            ActivityContent = activityContent;
        }

        public override string Name => Strings.Message22;

        protected override void RunActivity()
        {
            if (Terminating)
            {
                InvokeDone(new TerminatedPurpose());
            }
            else if (Canceling)
            {
                InvokeDone(new CancelPurpose());
            }
            else
            {
                InvokeDone(new SuccessPurpose());
            }
        }

        protected void InitializeCommProxy()
        {
            _comProxy = new CommInitializationProxy(ActivityContent.CommunicationManager);
        }

        protected NetworkNode GetNetworkNode()
        {
            // Uses the root node of the layout selected by the content's communication type.
            return ActivityContent.CommunicationManager.GetNetworkLayout(ActivityContent.CommunicationType).Root;
        }

        protected bool DevicePresent(NetworkNode node)
        {
            // The returned OIDs are not used. Only the boolean result matters.
            string initProgramOid;
            string initParamOid;
            // Present means the proxy reports that initialization does not require a user action.
            return !_comProxy.InitializationRequiresUserAction(node,
                out initProgramOid,
                out initParamOid);
        }

        protected abstract override void ResetActivity();
    }
}
