/*
 * Base for protocol addresses. Subclasses implement ordering, set the broadcast flag, and call
 * InvokeAddressChanged to notify AddressChanged subscribers.
 */
using System;

namespace NetworkLayout
{
    public abstract class NetworkAddress : IComparable
    {
        public event EventHandler AddressChanged;

        public bool IsBroadcastAddress
        {
            get;
            set;
        }

        public abstract int CompareTo(object obj);

        protected void InvokeAddressChanged()
        {
            if (AddressChanged != null)
            {
                AddressChanged(this, new EventArgs());
            }
        }
    }
}
