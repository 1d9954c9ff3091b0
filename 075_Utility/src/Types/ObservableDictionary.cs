/*
 * Wraps a private Dictionary and forwards each IDictionary member to it. DictionaryChanged is
 * raised after each mutating call made through this class: both Add overloads, Clear, the indexer
 * setter, and the Remove overloads when they return true. Reads and enumeration raise nothing. The
 * constructor that takes a dictionary copies its entries, so later changes to the source are not
 * seen here.
 */
namespace Utility.Types
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
	
   public class ObservableDictionary<T1, T2> : IDictionary<T1, T2>
	{
		private readonly Dictionary<T1, T2> _dict;
	    public event EventHandler DictionaryChanged;

        public ObservableDictionary()
        {
            _dict = new Dictionary<T1,T2>();
        }
		
        public ObservableDictionary(IDictionary<T1, T2> dictionary)
        {
            _dict = new Dictionary<T1, T2>(dictionary);
        }

        #region IDictionary Members

        public IEnumerator<KeyValuePair<T1, T2>> GetEnumerator()
        {
            return _dict.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public void Add(KeyValuePair<T1, T2> item)
        {
            _dict.Add(item.Key, item.Value);
            // Dictionary.Add throws ArgumentException on a duplicate key before this line runs, so
            // a failed add raises no event.
            DictionaryChangedInvoke();
        }

        public void Clear()
        {
            _dict.Clear();
            // Fires even when the dictionary was already empty.
            DictionaryChangedInvoke();
        }

        public bool Contains(KeyValuePair<T1, T2> item)
        {
            return ((ICollection<KeyValuePair<T1, T2>>)_dict).Contains(item);
        }

        public void CopyTo(KeyValuePair<T1, T2>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<T1, T2>>)_dict).CopyTo(array, arrayIndex);
        }

        public bool Remove(KeyValuePair<T1, T2> item)
        {
            bool result = ((ICollection<KeyValuePair<T1, T2>>)_dict).Remove(item);
            if (result)
                DictionaryChangedInvoke();
            return result;
        }

        public int Count
        {
            get { return _dict.Count; }
        }

        public bool IsReadOnly
        {
            get { return ((IDictionary<T1, T2>)_dict).IsReadOnly; }
        }

        public bool ContainsKey(T1 key)
        {
            return _dict.ContainsKey(key);
        }

        public void Add(T1 key, T2 value)
        {
            _dict.Add(key, value);
            
            DictionaryChangedInvoke();
        }

        public bool Remove(T1 key)
        {
            bool result = _dict.Remove(key);
            if (result)
                DictionaryChangedInvoke();
            return result;
        }

        public bool TryGetValue(T1 key, out T2 value)
        {
            return _dict.TryGetValue(key, out value);
        }

        public T2 this[T1 key]
        {
         get
         {
            // The key is checked here so that a missing key throws KeyNotFoundException with this
            // message rather than with the inner dictionary's own.
            if (_dict.ContainsKey(key) == false)
               throw new KeyNotFoundException("key not found");

            return _dict[key];
         }
            set
            {
                _dict[key] = value;
                // Fires for both an insert and an overwrite, even when the new value equals the
                // old one.
                DictionaryChangedInvoke();
            }
        }

        public ICollection<T1> Keys
        {
            // Returns the inner dictionary's live key view, so later changes to this dictionary
            // show through it.
            get { return _dict.Keys; }
        }

        public ICollection<T2> Values
        {
            get { return _dict.Values; }
        }

        #endregion

        private void DictionaryChangedInvoke()
        {
            // Copying the delegate first means that an unsubscribe on another thread, between the
            // null check and the call, cannot cause a NullReferenceException.
            EventHandler handler = DictionaryChanged;
            if (handler == null)
                return;
            handler(this, new System.EventArgs());
        }
    }
}
