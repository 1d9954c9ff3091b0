/*
 * A List<T> that raises CollectionChanged whenever an item is added, removed, replaced or cleared,
 * and whenever any contained item raises ParameterChanged. It subscribes to each item on the way
 * in and unsubscribes on the way out. These members are hidden with new, not overridden, so
 * Insert, RemoveAt, AddRange or any call through a List<T> reference skip both the subscription
 * and the event.
 */
using System;
using System.Collections.Generic;

namespace FeatureGenerics.ViewModel
{
    public class ParameterList<T> : List<T> where T : Parameter
    {
        public event EventHandler CollectionChanged;

        public ParameterList()
        {
        }

        public ParameterList(IEnumerable<T> list)
        {
            foreach(var listItem in list)
            {
                Add(listItem);
            }
        }

        public new T this[int index] {
            get => base[index];
            set {
                base[index].ParameterChanged -= ParameterChanged;
                base[index] = value;
                base[index].ParameterChanged += ParameterChanged;
                RaiseCollectionChangedEvent();
            }
        }

        public new void Add(T item)
        {
            item.ParameterChanged += ParameterChanged;
            base.Add(item);
            RaiseCollectionChangedEvent();
        }

        public new void Remove(T item)
        {
            // Items not in the list are ignored, so no event is raised for them.
            if(Contains(item))
            {
                item.ParameterChanged -= ParameterChanged;
                base.Remove(item);
                RaiseCollectionChangedEvent();
            }
        }

        public new void Clear()
        {
            foreach (var item in this)
            {
                item.ParameterChanged -= ParameterChanged;
            }
            base.Clear();
            RaiseCollectionChangedEvent();
        }

        private void ParameterChanged(object sender, EventArgs e)
        {
            RaiseCollectionChangedEvent();
        }

        private void RaiseCollectionChangedEvent()
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot cause a null invocation.
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }
}
