/*
 * Wraps a List<T> and raises ListChanged after each change made through the indexer setter, Add,
 * Clear, Insert, RemoveAt or a successful Remove, so subscribers learn that the contents changed
 * but not how. Reads and CopyTo pass straight to the inner list. The constructor that takes a
 * collection copies it into a new list without raising the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Utility.Types
{
    public class ObservableList<T> : IList<T>
    {
        private readonly List<T> _list;

        public ObservableList()
        {
            _list = new List<T>();
        }

        public ObservableList(IEnumerable<T> collection)
        {
            _list = new List<T>(collection);
        }

        public event EventHandler ListChanged;

        #region IList<T>

        public int Count => _list.Count;

        public bool IsReadOnly => ((ICollection<T>)_list).IsReadOnly;

        public T this[int index]
        {
            get => _list[index];
            set
            {
                _list[index] = value;
                // The event follows the assignment, so an out-of-range index throws first and no
                // event is raised.
                OnListChanged();
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return (IEnumerator<T>)_list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator)GetEnumerator();
        }

        public void Add(T item)
        {
            _list.Add(item);

            OnListChanged();
        }

        public void Clear()
        {
            _list.Clear();

            OnListChanged();
        }

        public bool Contains(T item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            bool itemRemoved = _list.Remove(item);

            // Removing an absent item returns false and raises nothing, while Clear raises even
            // when the list was already empty.
            if (itemRemoved)
                OnListChanged();

            return itemRemoved;
        }

        public int IndexOf(T item)
        {
            return _list.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            _list.Insert(index, item);

            OnListChanged();
        }

        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);

            OnListChanged();
        }
        #endregion

        private void OnListChanged()
        {
            // Copying the delegate to a local means a handler removed between the check and the
            // call cannot make the call hit null.
            EventHandler handler = ListChanged;

            handler?.Invoke(this, new System.EventArgs());
        }
    }
}
