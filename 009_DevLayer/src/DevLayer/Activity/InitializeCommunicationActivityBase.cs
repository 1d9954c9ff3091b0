/*
 * Starts communication initialization for the network layout root of the current communication
 * type, but only when the proxy says the root requires it; otherwise the activity succeeds at
 * once. While initialization is pending, storage changes are watched, and a CancelOperation user
 * action asks the proxy to abort. When the proxy reports completion, both handlers are detached
 * and the status goes to the subclass's OnCommInitializationDone, which decides the outcome.
 */
using System;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using Utility.Types;
using NetworkLayout;
using ActivitiesInterface;

namespace DevLayer.Activity
{
    public abstract class InitializeCommunicationActivityBase : ActivitiesInterface.Activity
    {
        /// <summary>
        /// Each run creates a new proxy; the done handler and the abort both use the proxy from the
        /// current run.
        /// </summary>
        private CommInitializationProxy _proxy;
        /// <summary>
        /// The token is replaced each time initialization starts, so a cancel flag from an earlier
        /// run does not carry over.
        /// </summary>
        private CancellationToken _cancellationToken;

        protected InitializeCommunicationActivityBase(IInitializeFinalizeCommunicationActivityContent
                                                          activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            ActivityContent = activityContent;
        }

        public override string Name { get { return "Communication Initialization"; } }
        protected IInitializeFinalizeCommunicationActivityContent ActivityContent { get; private set; }

        protected override void ResetActivity()
        {
            ActivityContent.SetCurrentStep(Enum.GetName(typeof(InitializeFinalizeCommunicationActivityStep),
                                                        InitializeFinalizeCommunicationActivityStep.
                                                            InitializeCommunication));
        }

        protected override void RunActivity()
        {
            
            _proxy = new CommInitializationProxy(ActivityContent.CommunicationManager);

            var nwlRoot = ActivityContent.CommunicationManager.GetNetworkLayout(ActivityContent.CommunicationType).Root;

            if (_proxy.InitializationRequired(nwlRoot))
            {
                _cancellationToken = new CancellationToken();

                // The handlers are attached before InitializeCommunication is started, so a
                // completion raised synchronously is not missed. Storage changes are watched only
                // while initialization is pending, so a cancel is checked only during that time.
                _proxy.CommInitializationDone += CommInitializationDone;
                ActivityContent.StorageChangedEvent += ActivityContent_StorageChangedEvent;

                // Initialization is requested with the ReWrite status.
                _proxy.InitializeCommunication(nwlRoot, CommLayerInterface.ReadWriteStatus.ReWrite);
            }
            else
            {
                InvokeDone(new SuccessPurpose());
            }
        }

        protected void CommInitializationDone(object sender, StatusEventArgs eventArgs)
        {
            // Both handlers are detached together, so storage changes made after completion can no
            // longer trigger an abort, and a second run does not receive the event twice.
            _proxy.CommInitializationDone -= CommInitializationDone;
            ActivityContent.StorageChangedEvent -= ActivityContent_StorageChangedEvent;

            OnCommInitializationDone(eventArgs);
        }

        void ActivityContent_StorageChangedEvent(object sender, EventArgs e)
        {
            // Only a CancelOperation user action raises the cancel flag and asks the protocol to
            // abort the pending initialization; all other storage changes are ignored.
            if (ActivityContent.UserAction == UserAction.CancelOperation)
            {
                _cancellationToken.IsCancellationRequested = true;
                // The abort is requested by communication type rather than by layout root.
                _proxy.AbortInitialization(ActivityContent.CommunicationType);
            }
        }

        protected abstract void OnCommInitializationDone(StatusEventArgs eventArgs);
    }
}
