// Stand-in for the vendor's core helpers (DevExpress.XamarinForms.Core): the dictionary that
// reports value changes, and the library's start call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XamarinForms.Core {
    /// <summary>
    /// Setting a value through the indexer raises ValueChanged; Add fills without raising it.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IReadOnlyDictionary<TKey, TValue> {
        readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();
        public event EventHandler<ObservableDictionaryEventHandlerArgs> ValueChanged;
        public TValue this[TKey key] {
            get { return items[key]; }
            set {
                items[key] = value;
                ValueChanged?.Invoke(this, new ObservableDictionaryEventHandlerArgs(key));
            }
        }
        public ICollection<TKey> Keys { get { return items.Keys; } }
        public ICollection<TValue> Values { get { return items.Values; } }
        IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys { get { return items.Keys; } }
        IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values { get { return items.Values; } }
        public int Count { get { return items.Count; } }
        public bool IsReadOnly { get { return false; } }
        public void Add(TKey key, TValue value) { items.Add(key, value); }
        public void Add(KeyValuePair<TKey, TValue> item) { items.Add(item.Key, item.Value); }
        public void Clear() { items.Clear(); }
        public bool Contains(KeyValuePair<TKey, TValue> item) { return ((ICollection<KeyValuePair<TKey, TValue>>)items).Contains(item); }
        public bool ContainsKey(TKey key) { return items.ContainsKey(key); }
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) { ((ICollection<KeyValuePair<TKey, TValue>>)items).CopyTo(array, arrayIndex); }
        public bool Remove(TKey key) { return items.Remove(key); }
        public bool Remove(KeyValuePair<TKey, TValue> item) { return ((ICollection<KeyValuePair<TKey, TValue>>)items).Remove(item); }
        public bool TryGetValue(TKey key, out TValue value) { return items.TryGetValue(key, out value); }
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }

        public class ObservableDictionaryEventHandlerArgs : EventArgs {
            public ObservableDictionaryEventHandlerArgs(TKey key) {
                Key = key;
            }
            public TKey Key { get; }
        }
    }

    public static class Initializer {
        /// <summary>
        /// The stand-in keeps no state that needs starting; the theme manager starts with "Light".
        /// </summary>
        public static void Init() {
        }
    }
}
