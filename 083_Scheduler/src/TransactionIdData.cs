namespace Scheduler
{
    /// <summary>
    /// Class containing the data that is attached to a transaction id.
    /// </summary>
    public class TransactionIdData
    {
        /// <summary>
        /// Creates a new instance of <see cref="TransactionIdData"/> using the given <paramref name="transactionId"/> and <paramref name="item"/>.
        /// </summary>
        /// <param name="transactionId">The transaction id.</param>
        /// <param name="item">The corresponding <see cref="ScheduleItem"/>.</param>
        public TransactionIdData(int transactionId, ScheduleItem item)
        {
            // Pairs the id sent with a command with the item that sent it, so a later response
            // carrying that id can be matched back to its item.
            TransactionId = transactionId;
            // The item is held by reference, not copied, so changes made to it later show through
            // this property.
            TransactionItem = item;
        }

        /// <summary>
        /// The id of the transaction.
        /// </summary>
        public int TransactionId { get; }

        /// <summary>
        /// The <see cref="ScheduleItem"/> that was sent with this transaction id.
        /// </summary>
        public ScheduleItem TransactionItem { get; }
    }
}
