using System;

namespace DeviceLayerInterface
{
    /// <summary>
    /// The transaction id the communication layer gave a request.
    /// </summary>
    public class TransactionIdAssignedEventArgs : EventArgs
    {
        public TransactionIdAssignedEventArgs(int transactionId)
        {
            TransactionId = transactionId;
        }

        public int TransactionId { get; private set; }
    }
}
