/*
 * Holds outgoing messages in a list sorted by ScheduleTime and hands each to the ICommHandler once
 * its time has come, from a Start loop the constructor passes to ThreadedExecution. Send inserts
 * in order and pulses the WaitPulse. Start looks only at the head, removes it when it is due and
 * transmits it outside the lock. Pause makes the loop wait after each pass until Pause is cleared,
 * Abort empties the queue, and CancelSend withdraws a single message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommLayerInterface;
using Utility;

namespace CommLayer
{
    public class MessageSender
    {
        private bool _run;
        private readonly LinkedList<CommunicationMessage> _messageList;
        private readonly ICommHandler _commHandler;
        private readonly WaitPulse _waitPulse;

        public MessageSender(ICommHandler handler)
        {
            _messageList = new LinkedList<CommunicationMessage>();
            _waitPulse = new WaitPulse();
            _run = true;
            _commHandler = handler;
            Utility.Threading.ThreadedExecution(Start, "Send Messages Execution");
        }

        public bool Running
        {
            get => _run;
            set
            {
                _run = value;
                _waitPulse.Pulse();
            }
        }
        private bool _pause;
        public bool Pause
        {
            get => _pause;
            set
            {
                _pause = value;
                if (!value)
                    _waitPulse.Pulse();
            }
        }

        public int MessageCount()
        {
            lock (_messageList)
            {
                return _messageList.Count;
            }
        }

        public void Start()
        {
            bool moreWork;
            while (_run)
            {
                bool itemForSend;
                lock(_messageList)
                {
                    itemForSend = _messageList.Any();
                }
                if (itemForSend)
                {
                    moreWork = false;
                    CommunicationMessage sendMessage = null;
                    lock (_messageList)
                    {
                        // The list is checked again because Abort or CancelSend may have emptied
                        // it since the first look.
                        if (_messageList.Any())
                        {
                            sendMessage = _messageList.First();

                            // A head that is not yet due stays where it is, moreWork stays false,
                            // and the loop comes round again through Sleep(0) rather than Wait.
                            if (DateTime.Now.Ticks >= sendMessage.ScheduleTime.Ticks)
                            {
                                _messageList.RemoveFirst();
                                moreWork = true;
                            }
                        }
                    }
                    if (moreWork)
                        _commHandler.Send(sendMessage);
                }
                else
                    _waitPulse.Wait();

                Thread.Sleep(0);
                if (Pause)
                    _waitPulse.Wait();
            }
        }

        public void Send(CommunicationMessage sendMessage)
        {
            lock (_messageList)
            {
                for (int i = 0; i < _messageList.Count; i++)
                {
                    // Equal times go after those already queued, so messages with the same
                    // ScheduleTime leave in the order Send received them. For example, times 10,
                    // 20, 20, 30 plus a new 20 puts the new one just before 30.
                    if (_messageList.ElementAt(i).ScheduleTime <= sendMessage.ScheduleTime) continue;
                    LinkedListNode<CommunicationMessage> node = _messageList.Find(_messageList.ElementAt(i));
                    if (node == null) continue;
                    _messageList.AddBefore(node, sendMessage);
                    return;
                }

                // This is reached when no queued message is later than the new one, so the new
                // message belongs at the end.
                if (_messageList.Count == 0)
                    _messageList.AddFirst(sendMessage);
                else
                    _messageList.AddLast(sendMessage);
            }

            _waitPulse.Pulse();
        }

        public void Abort()
        {
            Pause = true;
            lock (_messageList)
            {
                _messageList.Clear();
            }

            Pause = false;
        }

        public void CancelSend(CommunicationMessage message)
        {
            lock (_messageList)
            {
                // Only the first matching entry is removed, and a message that Start has already
                // taken, or that was never queued, is left as it is.
                _messageList.Remove(message);
            }
        }
    }
}
