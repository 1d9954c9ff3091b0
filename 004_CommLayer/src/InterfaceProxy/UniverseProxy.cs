/*
 * Lists and switches universes through the handler of the communication type that is current when
 * the proxy is constructed.
 */
namespace CommLayer.InterfaceProxy
{
    using System.Collections.Generic;
    using CommLayerInterface;

    public class UniverseProxy
    {
        #region Fields

        private readonly IUniverse _universe;

        #endregion Fields

        #region Constructor

        public UniverseProxy(ICommunicationManager commManager)
        {
            // Resolved only once, so a later change of CurrentCommType does not change which
            // handler this proxy uses.
            _universe = commManager.GetCommunicationHandler(commManager.CurrentCommType) as IUniverse;
        }

        #endregion Constructor

        #region Public methods

        public List<int> GetUniverses()
        {
            return _universe.GetUniverses();
        }

        public void ChangeUniverse(int? universe)
        {
            _universe.ChangeUniverse(universe);
        }

        #endregion Public methods
    }
}
