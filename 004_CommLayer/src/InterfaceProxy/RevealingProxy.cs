/*
 * Sends reveal requests for a node to the communication handler of its protocol type, but only
 * when that handler implements IRevealing.
 */
namespace CommLayer.InterfaceProxy
{
    using CommLayerInterface;
    using NetworkLayout;

    public class RevealingProxy
    {
        #region Fields

        private readonly ICommunicationManager _commManager;

        #endregion Fields

        #region Constructor

        public RevealingProxy(ICommunicationManager commManager)
        {
            _commManager = commManager;
        }

        #endregion Constructor

        #region Public Methods

        public bool Reveal(NetworkNode node)
        {
            var commHandler = _commManager.GetCommunicationHandler(node.Type) as IRevealing;
            // SupportsRevealing returns false for an unsupported protocol, but this method raises
            // an ArgumentException for the same case. The node-level SupportsRevealing check is
            // not made here, so the handler's own Reveal decides the result for that node.
            if (commHandler == null)
                throw new System.ArgumentException(Strings.ProtocolDoesntSupportRevealing);
            return commHandler.Reveal(node);
        }

        public bool SupportsRevealing(NetworkNode node)
        {
            var commHandler = _commManager.GetCommunicationHandler(node.Type) as IRevealing;
            return commHandler != null && commHandler.SupportsRevealing(node);
        }

        #endregion Public Methods
    }
}
