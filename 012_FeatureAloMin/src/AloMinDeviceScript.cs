/*
 * Implements AloMinScript's node I/O for the AloMinValue item. It issues reads and writes on a
 * NetworkNode and converts reply data into rows of the base table.
 */
using System;
using FeatureGenerics.Scripts;
using Utility;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

namespace FeatureAloMin
{
    #region Script
    internal partial class AloMinDeviceScript : AloMinScript
    {
        #region Public Methods
        public AloMinDeviceScript(ICommunicationManager commManager) :
            base(commManager)
        {
        }

        #endregion

        #region Protected Methods
        protected override void ReadNodeValue(NetworkNode node)
        {
            node.Read(FeatureSet.AloMin.AloMinValue, ExtractRead, null, 30000);
        }

        protected override void ProcessNodeValue(int value, NetworkNode node)
        {
            node.Write(FeatureSet.AloMin.AloMinValue, value, WriteStatus);
        }

        protected override void HandleMessage(CommunicationMessage message)
        {
            // Convert.ToInt32 throws if the message data is not convertible. The converted value
            // becomes one row through AppendRow.
            AppendRow(Convert.ToInt32(message.Data));
        }

        private void WriteStatus(CommunicationMessage message)
        {
            // Routes each write reply to the base class status check.
            CheckWriteStatus(message, 30000);
        }
        #endregion
    }

    #endregion
}
