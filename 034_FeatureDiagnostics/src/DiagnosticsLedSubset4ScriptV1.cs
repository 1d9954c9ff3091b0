/*
 * Reads one block of history fault codes from a single memory bank and turns each returned byte
 * into a separate numbered diagnostics value. ReadSpecificDiagnostics queues one read step. That
 * step issues the bank read with HandleHistoryFaultCodes as the callback, which adds the values to
 * SingleDiagnosticsValues.
 */
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using static Utility.FeatureSet;
using Utility.Types;

namespace FeatureDiagnostics
{
    public class DiagnosticsLedSubset4ScriptV1 : DiagnosticsScript
    {

        #region Constructor(Constructor)

        public DiagnosticsLedSubset4ScriptV1(ICommunicationManager commManager, CancellationToken cancellationToken = null)
            : base(commManager, cancellationToken)
        {

        }

        #endregion

        #region Constants (Constants)
        /// <summary>
        /// This is the only bank read here and the only one listed by UsedMemoryBanks.
        /// </summary>
        private const ushort DIAGNOSTICS_MB = 0x2900;
        private const byte HISTOGRAM_FAULT_CODES_ADDR = 0x04;
   
        #endregion

        #region Public Methods (Public Methods)
        /// <summary>
        /// Get the list of memory bank IDs that are used to display the data for this Device.
        /// </summary>
        /// <returns></returns>
        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort>() { DIAGNOSTICS_MB };
        }

        #endregion

        #region ReadSpecificDiagnostics (Read Specific Diagnostics)
        /// <summary>
        /// Method to Read diagnostics specific to this Device.
        /// </summary>
        /// <param name="node">Device being diagnosed</param>
        protected override void ReadSpecificDiagnostics(NetworkNode node)
        {
            QueueAction(() => ReadHistoryFaultCodesValues(node), DiagnosticsLed.Values, ReadWriteStatus.Read10, node);
        }

        #endregion

        #region ReadHistoryFaultCodesValues (Read History Fault Codes Values)

        /// <summary>
        /// Method to Read History fault codes.
        /// </summary>
        /// <param name="node">Device being diagnosed</param>
        protected void ReadHistoryFaultCodesValues(NetworkNode node)
        {
            // The handler is given no node; it works only from the message data.
            ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_FAULT_CODES_ADDR, 0x0F,
                            HandleHistoryFaultCodes, node);
        }

        protected void HandleHistoryFaultCodes(CommunicationMessage message)
        {
            // Numbering starts at 1 and rises by one per byte, so DisplayNameExt gives each entry
            // a distinct position under the same display name.
            int uniqueId = 0x01;
            byte[] data = message.Data;

            // Every byte becomes one entry: for data of three bytes the entries get DisplayNameExt
            // 1, 2 and 3, and empty data adds nothing.
            for (int index = 0; index < data.Length; index += 0x01)
            {
                // The raw byte is stored unconverted as DriverValue.
                byte zoneValue = data[index];

                SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
                {
                    DisplayName = DiagnosticsTextResource.HistoryFaultCode,
                    DisplayNameExt = uniqueId,
                    DriverValue = zoneValue
                });

                uniqueId += 0x01;
            }
         }
       #endregion
    }

}
