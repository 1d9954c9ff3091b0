/*
 * Passes each incoming message to any Logging subscribers, then to a one-shot handler stored under
 * its TransactionId. AddEventHandler stores the handler before the reply arrives. MessageReceived
 * takes the handler out under the lock and calls it outside the lock, so each handler runs at most
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;

namespace CommLayer
{
    public class DataCollector
    {
        public delegate void DataChangedHandler(CommunicationMessage key);
        public delegate void LoggingHandler(CommunicationMessage message);

        private readonly Dictionary<int, DataChangedHandler> _handlers;
        public event LoggingHandler Logging;

        public DataCollector()
        {
            _handlers = new Dictionary<int, DataChangedHandler>();
        }

        public void MessageReceived(CommunicationMessage message)
        {
            // The delegate is copied so that an unsubscribe on another thread between the null
            // check and the call cannot leave it null.
            LoggingHandler localListener = Logging;
            if (localListener != null)
            {
                localListener(message);
            }
            DataChangedHandler handler = null;
            lock (_handlers)
            {
                if (_handlers.ContainsKey(message.TransactionId))
                {
                    handler = _handlers[message.TransactionId];
                    _handlers.Remove(message.TransactionId);
                }
            }
            if (handler != null)
            {
                handler(message);
                return;
            }
        }

        public void LoggingMessage(CommunicationMessage message)
        {
            LoggingHandler handle = Logging;
            if (handle is null) return;
            handle(message);
        }

        internal void AddEventHandler(int key, DataChangedHandler handler)
        {
            lock (_handlers)
            {
                // A key that is already pending keeps its first handler, and the new one is
                // dropped without notice.
                if (!_handlers.Keys.Contains(key))
                    _handlers.Add(key, handler);
            }
        }
    }
}
