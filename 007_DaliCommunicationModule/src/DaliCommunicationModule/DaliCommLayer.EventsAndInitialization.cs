/*
 * Exposes the DALI layer's public events and drives per-node communication setup and teardown
 * through the `_comm` object. Event subscription goes through two lock-free helpers, so handlers
 * can be added or removed from any thread without locking. `InitializeCommunication` and
 * `FinalizeCommunication` send command sequences whose codes and parameters all come from
 * `ConstantLookup` entries. Each of these two methods reports its outcome through a status raiser,
 * whether or not it sent anything.
 */
using System;
using System.Threading;
using CommLayerInterface;
using NetworkLayout;

namespace DaliCommunicationModule
{

    internal sealed partial class DaliCommLayer : ICommissioning, ICommunicationInterface, ICommHandler, IDisposable, ISniffer, ICommInitialization, IAddressing, IDaliDiscover, IDaliSettings, IGrouping, INodeProperties, IRevealing
    {
        public event EventHandler<StringEventArgs> UpdateProgress
        {
            add { CombineHandler(ref progressHandler, value); }
            remove { RemoveHandler(ref progressHandler, value); }
        }

        public event EventHandler<ConnectionEventArgs> ConnectionStatusChanged
        {
            add { CombineHandler(ref connectionChangedHandler, value); }
            remove { RemoveHandler(ref connectionChangedHandler, value); }
        }

        public event EventHandler<LogEventArgs> LogMessageEvent
        {
            add { CombineHandler(ref logEventHandler, value); }
            remove { RemoveHandler(ref logEventHandler, value); }
        }

        public event EventHandler<SniffingDataEventArgs> SniffingDataEvent
        {
            add { CombineHandler(ref sniffingDataHandler, value); }
            remove { RemoveHandler(ref sniffingDataHandler, value); }
        }

        public event EventHandler DeviceInitDone
        {
            add { CombineHandler(ref deviceInitDoneHandler, value); }
            remove { RemoveHandler(ref deviceInitDoneHandler, value); }
        }

        /// <summary>
        /// Adds `value` to the delegate in `field` using a compare-and-swap loop. If another thread
        /// changes `field` between the read and the swap, `CompareExchange` returns that newer
        /// delegate. The loop then combines onto it and tries again, so no concurrent subscription
        /// is lost. Casting through `object` is needed because `T` is only constrained to `class`.
        /// </summary>
        private static void CombineHandler<T>(ref T field, T value) where T : class
        {
            T current = field;
            T previous;
            do
            {
                previous = current;
                T combined = (T)(object)Delegate.Combine((Delegate)(object)previous, (Delegate)(object)value);
                current = Interlocked.CompareExchange(ref field, combined, previous);
            } while (current != previous);
        }

        /// <summary>
        /// Mirrors `CombineHandler` with `Delegate.Remove`. When the last handler is removed, the
        /// result is null, and the CAS loop stores that null in `field`.
        /// </summary>
        private static void RemoveHandler<T>(ref T field, T value) where T : class
        {
            T current = field;
            T previous;
            do
            {
                previous = current;
                T reduced = (T)(object)Delegate.Remove((Delegate)(object)previous, (Delegate)(object)value);
                current = Interlocked.CompareExchange(ref field, reduced, previous);
            } while (current != previous);
        }

        /// <summary>
        /// The getter builds a fresh settings object on every read. The setter selects the
        /// interface from the given settings.
        /// </summary>
        public CommunicationSetting Settings { get { return BuildCommunicationSettings(); } set { SelectInterfaceFromSettings(value); } }

        public bool SniffingAvailable { get { return _comm.SniffingAvailable; } }

        public bool AbortInitializationSupported { get { return ConstantLookup.GetIntEntry(2) != 0; } }

        /// <summary>
        /// Both out strings are always empty. The result is the same lookup flag (entry 2) that
        /// `AbortInitializationSupported` returns.
        /// </summary>
        public bool InitializationRequiresUserAction(NetworkNode node, out string header, out string text)
        {
            header = string.Empty;
            text = string.Empty;
            return ConstantLookup.GetIntEntry(2) != 0;
        }

        public bool InitializationRequired(NetworkNode node)
        {
            return ConstantLookup.GetIntEntry(1) != 0;
        }

        public void InitializeCommunication(NetworkNode node, ReadWriteStatus status)
        {
            // A node whose address is not a `DaliAddress` gets no traffic. Only the entry-2 flag
            // is reported as the init status.
            var address = node.Address as DaliAddress;
            if (address == null)
            {
                RaiseInitStatus(ConstantLookup.GetIntEntry(2) != 0);
                return;
            }

            var device = node as DeviceNode;
            // The first branch covers nodes that are not `DeviceNode`s, and devices whose types
            // include the looked-up type. These receive the same command twice in a row. Other
            // devices get a read only if they pass `IsLcpDevice`; otherwise they get nothing
            // extra.
            if (device == null || device.DeviceType.Contains((DeviceType)ConstantLookup.GetIntEntry(4)))
            {
                _comm.CommandSend(address.Address, ConstantLookup.GetIntEntry(5), (byte)ConstantLookup.GetIntEntry(2));
                _comm.CommandSend(address.Address, ConstantLookup.GetIntEntry(5), (byte)ConstantLookup.GetIntEntry(2));
            }
            else if (IsLcpDevice(device))
                _comm.Read(address.Address, (ushort)ConstantLookup.GetIntEntry(2), (byte)ConstantLookup.GetIntEntry(2), (byte)ConstantLookup.GetIntEntry(1));

            // Every node with a `DaliAddress` reaches this point, whichever branch ran above. It
            // then gets two further commands and a DTR reset, and the entry-1 flag is reported
            // last.
            _comm.CommandSend(address.Address, ConstantLookup.GetIntEntry(6), (byte)ConstantLookup.GetIntEntry(7));
            _comm.CommandSend(address.Address, ConstantLookup.GetIntEntry(8), (byte)ConstantLookup.GetIntEntry(2));
            _comm.ResetDtr();
            RaiseInitStatus(ConstantLookup.GetIntEntry(1) != 0);
        }

        public void FinalizeCommunication(NetworkNode node)
        {
            // Follows the same early-out rule as initialization, but raises the reset status
            // instead.
            var address = node.Address as DaliAddress;
            if (address == null)
            {
                RaiseResetStatus(ConstantLookup.GetIntEntry(2) != 0);
                return;
            }

            // The same command is issued twice before the entry-1 flag is reported as the reset
            // status.
            _comm.CommandSend(address.Address, ConstantLookup.GetIntEntry(9), (byte)ConstantLookup.GetIntEntry(2));
            _comm.CommandSend(address.Address, ConstantLookup.GetIntEntry(9), (byte)ConstantLookup.GetIntEntry(2));
            RaiseResetStatus(ConstantLookup.GetIntEntry(1) != 0);
        }

        public void AbortInitialization()
        {
        }
    }
}
