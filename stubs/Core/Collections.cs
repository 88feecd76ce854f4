// Stand-in for the vendor's core library (…Maui.Core.Internal collections): observable collections and dictionaries that report items before they come and go, and a reentrancy locker.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DevExpress.Maui.Core.Internal {
	public class DXObservableCollection<T> : ObservableCollection<T> {
		public event EventHandler<T> ItemAdding;
		public event EventHandler<T> ItemRemoving;

		// With useCopy the action runs over a snapshot, so it may add or remove items.
		public void ForEach(Action<T> action, bool useCopy) {
			foreach(T item in useCopy ? this.ToArray() : (IEnumerable<T>)this)
				action(item);
		}
		protected override void InsertItem(int index, T item) {
			ItemAdding?.Invoke(this, item);
			base.InsertItem(index, item);
		}
		protected override void SetItem(int index, T item) {
			ItemRemoving?.Invoke(this, this[index]);
			ItemAdding?.Invoke(this, item);
			base.SetItem(index, item);
		}
		protected override void RemoveItem(int index) {
			ItemRemoving?.Invoke(this, this[index]);
			base.RemoveItem(index);
		}
		protected override void ClearItems() {
			foreach(T item in this)
				ItemRemoving?.Invoke(this, item);
			base.ClearItems();
		}
	}

	public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IReadOnlyDictionary<TKey, TValue> {
		public class ObservableDictionaryEventHandlerArgs : EventArgs {
			public ObservableDictionaryEventHandlerArgs(TKey key, TValue value) {
				Key = key;
				Value = value;
			}
			public TKey Key { get; }
			public TValue Value { get; }
		}
		readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();
		public event EventHandler<ObservableDictionaryEventHandlerArgs> ValueChanged;

		public TValue this[TKey key] {
			get => items[key];
			set {
				items[key] = value;
				ValueChanged?.Invoke(this, new ObservableDictionaryEventHandlerArgs(key, value));
			}
		}
		public void Add(TKey key, TValue value) {
			items.Add(key, value);
			ValueChanged?.Invoke(this, new ObservableDictionaryEventHandlerArgs(key, value));
		}
		public ICollection<TKey> Keys => items.Keys;
		public ICollection<TValue> Values => items.Values;
		public int Count => items.Count;
		public bool IsReadOnly => false;
		public bool ContainsKey(TKey key) => items.ContainsKey(key);
		public bool TryGetValue(TKey key, out TValue value) => items.TryGetValue(key, out value);
		public bool Remove(TKey key) => items.Remove(key);
		public void Clear() => items.Clear();
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => items.GetEnumerator();
		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);
		bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)items).Contains(item);
		void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)items).CopyTo(array, arrayIndex);
		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)items).Remove(item);
		IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys => items.Keys;
		IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values => items.Values;
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class Locker {
		bool isLocked;
		public void DoLockedActionIfNotLocked(Action action) {
			if(isLocked)
				return;
			isLocked = true;
			try {
				action();
			} finally {
				isLocked = false;
			}
		}
	}
}
