/*
 * Keeps items in tagged groups, where each group is a FIFO queue and the groups are also kept in
 * FIFO order, so Dequeue drains the front group fully before it touches the next one. When Dequeue
 * takes the last item of a group, it removes that group and SubQueueBecameEmpty fires with the
 * group's tag. No empty group stays in the outer queue, because EnqueueSubQueue rejects empty
 * lists and Dequeue drops drained groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utility.Types
{
   public class NestedQueue<TTag, TItem>
   {
      private readonly Queue<KeyValuePair<TTag, Queue<TItem>>> _queue;

      public NestedQueue()
      {
         _queue = new Queue<KeyValuePair<TTag, Queue<TItem>>>();
      }

      public event EventHandler<SubQueueBecameEmptyEventArgs<TTag>> SubQueueBecameEmpty;

      public bool IsEmpty { get { return _queue.Any() == false; } }

      public TItem Peek()
      {
         return _queue.Peek().Value.Peek();
      }

      public void EnqueueSingle(TTag tag, TItem item)
      {
         var queue = new Queue<TItem>();
         queue.Enqueue(item);
         _queue.Enqueue(new KeyValuePair<TTag, Queue<TItem>>(tag, queue));
      }

      public void EnqueueSingleToExistingSubQueue(TTag tag, TItem item)
      {
         // SingleOrDefault throws InvalidOperationException if two groups share this tag, which
         // EnqueueSingle allows. With no match, the default pair has a null Value, and the check
         // below catches that.
         var subQueue = _queue.SingleOrDefault(x => x.Key.Equals(tag));
         if(subQueue.Value == null)
            throw new KeyNotFoundException("subQueue not found");

         subQueue.Value.Enqueue(item);
      }

      public void EnqueueSubQueue(TTag tag, List<TItem> items)
      {
         if (items == null)
            throw new ArgumentNullException("items null");

         if (items.Any() == false)
            throw new ArgumentException("items empty");

         var queue = new Queue<TItem>(items);
         _queue.Enqueue(new KeyValuePair<TTag, Queue<TItem>>(tag, queue));
      }

      public TItem Dequeue()
      {
         TTag tag = default(TTag);
         Queue<TItem> subQueue = default(Queue<TItem>);
         TItem item = default(TItem);

         // On an empty outer queue this Peek throws InvalidOperationException, as Peek() above
         // does.
         var pair = _queue.Peek();
         tag = pair.Key;
         subQueue = pair.Value;

         item = subQueue.Dequeue();

         if (subQueue.Any() == false)
         {
            // The group is removed before the event fires, so a handler sees the queue without it.
            _queue.Dequeue();

            CheckAndNotifyIfSubQueueEmpty(tag);
         }

         return item;
      }

      private void CheckAndNotifyIfSubQueueEmpty(TTag subQueueTag)
      {
         if (SubQueueBecameEmpty != null)
            SubQueueBecameEmpty(this, new SubQueueBecameEmptyEventArgs<TTag>(subQueueTag));
      }
   }

   public class SubQueueBecameEmptyEventArgs<TTag> : System.EventArgs
   {
      public SubQueueBecameEmptyEventArgs(TTag subQueueTag)
      {
         SubQueueTag = subQueueTag;
      }

      public TTag SubQueueTag { get; private set; }
   }

}
