/*
 * Turns the transport's message-arrived notifications into an ordered queue and drains it in a
 * Start loop, which the constructor hands to ThreadedExecution. The notification handler fetches
 * the newest message from the ICommHandler, enqueues it and pulses the shared WaitPulse. Start
 * dequeues one message at a time under the same lock and raises MessageReceived outside it, and it
 * waits on the WaitPulse whenever the queue is empty. Setting Running to false also pulses, so a
 * waiting loop wakes, sees the flag and ends.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CommLayerInterface;
using Utility;

namespace CommLayer
{
    /// <summary>
    /// Buffers messages from the transport and raises MessageReceived for each one on the pickup
    /// loop's thread, one after the other in the order they came, as the scripts that take a
    /// reply's data from an earlier reply expect.
    /// </summary>
    public class MessageReceiver
    {
        private bool _run;

        private readonly Queue<CommunicationMessage> _messageQue;
        private readonly WaitPulse _waitPulse;
        private readonly ICommHandler _commHandler;

        public MessageReceiver(ICommHandler commHandler)
        {
            _waitPulse = new WaitPulse();
            _run = true;
            _commHandler = commHandler;
            _commHandler.MessageReceivedEvent += Common_MessageReceivedEvent;
            _messageQue = new Queue<CommunicationMessage>();
            Running = true;
            Utility.Threading.ThreadedExecution(Start, "Receive Message Execution");
        }

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public bool Running
        {
            get => _run;
            set
            {
                _run = value;
                _waitPulse.Pulse();
            }
        }

        public void Start()
        {
            while (Running)
            {
                CommunicationMessage message = null;
                lock (_messageQue)
                {
                    if (_messageQue.Count > 0)
                        message = _messageQue.Dequeue();
                }

                if (message != null)
                    Common_MessageReceived(message);
                else
                    _waitPulse.Wait();
                Thread.Sleep(0);
            }
        }

        private void Common_MessageReceivedEvent(object sender, EventArgs eventArgs)
        {
            lock (_messageQue)
            {
                // GetLastMessage is read inside the queue lock so that two close notifications
                // cannot swap order between the fetch and the enqueue.
                var message = _commHandler.GetLastMessage();
                _messageQue.Enqueue(message);
            }

            _waitPulse.Pulse();
        }

        private void Common_MessageReceived(CommunicationMessage message)
        {
            EventHandler<MessageReceivedEventArgs> handler = MessageReceived;
            // With no subscriber, the dequeued message is dropped rather than kept for later.
            if (handler is null) return;
            MessageReceivedEventArgs args = new MessageReceivedEventArgs
            {
                Message = message
            };
            handler(this, args);
        }
    }
}
