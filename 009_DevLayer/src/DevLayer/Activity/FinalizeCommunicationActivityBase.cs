/*
 * Finalizes communication at the end of a device write, in two stages. If a write device reports
 * that its memory bank write still needs finalizing, that is started first and its completion
 * event resumes the flow; otherwise the flow goes straight on. The proxy is then asked whether the
 * network layout root requires initialization: if so it finalizes communication, and its done
 * event hands the status to the subclass's OnCommFinalizationDone; if not, the activity ends as a
 * success. The three Proxy_CommFinalizationDone overloads are the shared continuation and the two
 * event handlers, and each handler detaches itself before continuing.
 */
using System;
using ActivitiesInterface;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;

namespace DevLayer.Activity
{
    public abstract class FinalizeCommunicationActivityBase : ActivitiesInterface.Activity
    {
        /// <summary>
        /// Created anew on every RunActivity and used later by the continuation, so the
        /// continuation must never run before RunActivity.
        /// </summary>
        private CommInitializationProxy _proxy;

        protected FinalizeCommunicationActivityBase(IInitializeFinalizeCommunicationActivityContent activityContent,
                                                    bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            ActivityContent = activityContent;
        }

        public override string Name { get { return "Communication Finalization"; } }
        protected IInitializeFinalizeCommunicationActivityContent ActivityContent { get; private set; }

        protected override void ResetActivity()
        {
            // A reset sets the current step name to FinalizeCommunication, the only step this
            // activity reports.
            ActivityContent.SetCurrentStep(Enum.GetName(typeof(InitializeFinalizeCommunicationActivityStep),
                                                        InitializeFinalizeCommunicationActivityStep.FinalizeCommunication));
        }

        protected override void RunActivity()
        {
            _proxy = new CommInitializationProxy(ActivityContent.CommunicationManager);

            //Check for memory bank write

            if (ActivityContent.WriteDevice != null && ActivityContent.WriteDevice.FinalizeMemorybankWriteRequired())
            {
                // The completion handler is attached before FinalizeMemorybankWrite is called, so a
                // write that signals completion synchronously is still heard.
                ActivityContent.WriteDevice.FinalizeMemorybankWriteDone += Proxy_CommFinalizationDone;
                ActivityContent.WriteDevice.FinalizeMemorybankWrite();
                // Nothing more happens here; the flow resumes in the FinalizeMemorybankWriteDone
                // handler.
                return;
            }

            // This is reached when there is no write device or its write needs no finalizing.
            Proxy_CommFinalizationDone();
        }

        /// <summary>
        /// The exit code and the step name with its message are stored on the content before the
        /// base failure, so whoever reads the content after the failure finds them set.
        /// </summary>
        protected void FinishAsUnsuccessful(InitializeFinalizeCommunicationActivityStep step, ExitCode code,
                                            string logMessage)
        {
            ActivityContent.LastExitCode = code;
            ActivityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(InitializeFinalizeCommunicationActivityStep), step), logMessage);

            base.FinishAsUnsuccessful();
        }

        private void Proxy_CommFinalizationDone()
        {
            // The root of the layout for the content's current communication type decides both
            // whether finalization runs and what it covers.
            var nwlRoot = ActivityContent.CommunicationManager.GetNetworkLayout(ActivityContent.CommunicationType).Root;

            if (_proxy.InitializationRequired(nwlRoot))
            {
                // The handler is attached before the call, so a synchronous completion is still
                // received.
                _proxy.CommFinalizationDone += Proxy_CommFinalizationDone;
                _proxy.FinalizeCommunication(nwlRoot);
            }
            else
                InvokeDone(new SuccessPurpose());
        }

        private void Proxy_CommFinalizationDone(object sender, EventArgs e)
        {
            // Detaching here means a later run on the same device does not resume this activity a
            // second time.
            ActivityContent.WriteDevice.FinalizeMemorybankWriteDone -= Proxy_CommFinalizationDone;
            Proxy_CommFinalizationDone();
        }

        private void Proxy_CommFinalizationDone(object sender, StatusEventArgs e)
        {
            // Without this, a later finalization on the same proxy would invoke
            // OnCommFinalizationDone again.
            _proxy.CommFinalizationDone -= Proxy_CommFinalizationDone;

            OnCommFinalizationDone(e);
        }

        protected abstract void OnCommFinalizationDone(StatusEventArgs eventArgs);
    }
}
