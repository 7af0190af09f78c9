/*
 * Keeps a two-way dictionary: one dictionary maps keys to values, a second maps those values back
 * to their keys, and every member that changes pairs updates both. Add and both indexers refuse a
 * value or key already paired elsewhere, which keeps the pairs one-to-one, while PutMapping writes
 * both sides without that check. MapKey and MapValue look up either direction and fall back to the
 * defaults from PutDefault instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ValvoZa.Mind {
	/// <summary>
	/// Mapping von Dictionaries
	/// </summary>
    public class Mapping<T, U> : IDictionary<T, U> {
		#region Member

		private T tDefault;
		private U uDefault;
		private readonly Dictionary<T, U> dForward = new Dictionary<T, U>();
		private readonly Dictionary<U, T> dReverse = new Dictionary<U, T>();

		#endregion

		#region IDictionary Members

		public IEnumerable<T> Keys {
			get { return this.dForward.Keys; }
		}

		public IEnumerable<U> Values {
			get { return this.dReverse.Keys; }
		}

		#endregion

		public Mapping() {
		}

		public void PutDefault(T t, U u) {
			this.tDefault = t;
			this.uDefault = u;
		}

		public void PutMapping(T t, U u) {
			this.dForward[t] = u;
			this.dReverse[u] = t;
		}

		/// <summary>
		/// Example: after PutMapping(1, "a") and PutDefault(0, "?"), MapKey(1) is "a", MapKey(2) is
		/// "?" and MapValue("x") is 0. Before PutDefault the fallbacks are default(T) and
		/// default(U).
		/// </summary>
		public U MapKey(T t) {
			U u;
			if (this.dForward.TryGetValue(t, out u))
				return u;

			return this.uDefault;
		}


		public T MapValue(U u) {
			T t;
			if (this.dReverse.TryGetValue(u, out t))
				return t;

			return this.tDefault;
		}

		public void Add(T key, U value) {
			// Add throws on a duplicate key or a duplicate value, before anything is written, so the
			// mapping stays one-to-one.
			if (this.dReverse.ContainsKey(value))
				throw new ArgumentException("The value is already mapped.", "value");
			this.dForward.Add(key, value);
			this.dReverse.Add(value, key);
		}

		public bool ContainsKey(T key) {
			return this.dForward.ContainsKey(key);
		}

		ICollection<T> IDictionary<T, U>.Keys {
			get { return this.dForward.Keys; }
		}

		public bool Remove(T key) {
			U u;
			// The reverse entry is found through the forward one, so it is removed first; the
			// result reports whether the key was present.
			if (this.dForward.TryGetValue(key, out u))
				this.dReverse.Remove(u);

			return this.dForward.Remove(key);
		}

		public bool TryGetValue(T key, out U value) {
			return this.dForward.TryGetValue(key, out value);
		}

		ICollection<U> IDictionary<T, U>.Values {
			get { return this.dForward.Values; }
		}

		public U this[T key] {
			get { return this.dForward[key]; }
			set {
				// A value that is already mapped from another key is refused before anything is
				// written.
				T t;
				if (this.dReverse.TryGetValue(value, out t) && !this.dForward.Comparer.Equals(t, key))
					throw new ArgumentException("The value is already mapped.", "value");

				U u;
				// The key's old value is unlinked from the reverse side before relinking. Example:
				// with 1→"a", setting this[1] = "b" removes "a" and stores 1→"b" and "b"→1; a
				// following this[2] = "b" throws because "b" belongs to 1.
				if (this.dForward.TryGetValue(key, out u))
					this.dReverse.Remove(u);

				this.dForward[key] = value;
				this.dReverse.Add(value, key);
			}
		}

		/// <summary>
		/// Mirror of the key indexer: it looks up by value and replaces the key a value maps to.
		/// </summary>
		public T this[U key] {
			get { return this.dReverse[key]; }
			set {
				U u;
				if (this.dForward.TryGetValue(value, out u) && !this.dReverse.Comparer.Equals(u, key))
					throw new ArgumentException("The key is already mapped.", "value");

				T t;
				if (this.dReverse.TryGetValue(key, out t))
					this.dForward.Remove(t);

				this.dReverse[key] = value;
				this.dForward.Add(value, key);
			}
		}

		#region ICollection Members

		public void Add(KeyValuePair<T, U> item) {
			this.Add(item.Key, item.Value);
		}

		public void Clear() {
			this.dForward.Clear();
			this.dReverse.Clear();
		}

		public bool Contains(KeyValuePair<T, U> item) {
			return this.dForward.Contains(item);
		}

		public void CopyTo(KeyValuePair<T, U>[] array, int arrayIndex) {
			this.dForward.ToArray().CopyTo(array, arrayIndex);
		}

		public int Count {
			get { return this.dForward.Count; }
		}

		public bool IsReadOnly {
			get { return false; }
		}

		public bool Remove(KeyValuePair<T, U> item) {
			// Only a pair that is mapped is removed, from both sides.
			if (!this.Contains(item))
				return false;
			this.dReverse.Remove(item.Value);
			return this.dForward.Remove(item.Key);
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator<KeyValuePair<T, U>> GetEnumerator() {
			return this.dForward.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return this.dForward.GetEnumerator();
		}

		#endregion
	}
}
