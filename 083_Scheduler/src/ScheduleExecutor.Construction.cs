using CommLayer;
using DeviceLayerInterface;
using Traceability;
using Utility;

namespace Scheduler
{
    public partial class ScheduleExecutor
    {
        public ScheduleExecutor(ICommunicationManager commManager, IDeviceLayer devLayer, ITraceabilityController traceability)
        {
            _commManager = commManager;
            _devLayer = devLayer;
            _traceability = traceability;
            _waitPulse = new WaitPulse();
        }

        /// <summary>
        /// A completion counts only for an item of the schedule being run.
        /// </summary>
        private bool IsTransactionValid(TransactionIdData data)
        {
            return data.TransactionItem != null && Schedule != null && Schedule.ScheduleItems.Contains(data.TransactionItem);
        }
    }
}
