/*
 * Wraps a list-style control of type L and keeps its items in a binding list that pairs each item
 * with its display text. Subclasses bridge to the control through the abstract members: GetItems
 * and GetSelectedItem read the control, SelectedIndex moves its selection, and
 * BeginUpdate/EndUpdate bracket bulk changes. SelectedItem translates between an item and the
 * control's index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Linq;

namespace ValvoZa.Mind {
	public abstract class ListControlDecoratorBase<L, T> : IEnumerable<T> {
		private Func<T, string> format;
		/// <summary>
		/// The text is computed by the format function at Add time, so changing FormatFunction
		/// later does not redo existing entries.
		/// </summary>
		protected readonly BindingList<KeyValuePair<T, string>> lItems = new BindingList<KeyValuePair<T, string>>();

		public ListControlDecoratorBase(L parent) {
			Parent = parent;

			this.format = DefaultFormatFunction;
		}

		public abstract void BeginUpdate();

		public int Count {
			get { return this.lItems.Count(); }
		}

		public Func<T, string> FormatFunction {
			get { return this.format; }
			set { this.format = value ?? DefaultFormatFunction; }
		}

		public L Parent { get; set; }

		[Obsolete("Use SelectedItem instead!")]
		public T Selected {
			get { return this.SelectedItem; }
			set { this.SelectedItem = value; }
		}

		public virtual T SelectedItem {
			get {
				if (this.SelectedIndex >= 0) {
					object o = this.GetSelectedItem();
					// The selected object is expected to be one of the stored pairs; anything else
					// yields default(T).
					if (o is KeyValuePair<T, string>)
						return ((KeyValuePair<T, string>) o).Key;
				}

				return default(T);
			}

			set {
				// FindItem counts positions in the control's own sequence from GetItems. A missing
				// item falls back to index 0 while the list has entries, and an empty list gets
				// -1.
				int iIndex = this.FindItem(value);
				if (iIndex < 0 && this.lItems.Count > 0)
					iIndex = 0;

				this.SelectedIndex = iIndex;
			}
		}

		public abstract bool Sorted { get; set; }

		private readonly Func<T, string> DefaultFormatFunction = i => {
			if (i == null)
				return null;

			return i.ToString();
		};

		public abstract void EndUpdate();

		public void Add(T item) {
			this.lItems.Add(new KeyValuePair<T, string>(item, this.format(item)));
		}

		public void AddRange(IEnumerable<T> items) {
			foreach (T t in items) {
                this.Add(t);
			}
		}

		public void Clear() {
			this.lItems.Clear();
		}

		public bool Contains(T item) {
			foreach (KeyValuePair<T, string> t in this.lItems) {
				if (Equals(item, t.Key))
					return true;
			}

			return false;
		}

		[Pure]
		public IEnumerator<T> GetEnumerator() {
			return this.lItems.Select(kv => kv.Key).GetEnumerator();
		}

		protected abstract IEnumerable<KeyValuePair<T, string>> GetItems();

		protected abstract object GetSelectedItem();

		public bool Remove(T item) {
			for (int i = 0; i < this.lItems.Count; i++) {
				if (Equals(item, this.lItems[i].Key)) {
					this.lItems.RemoveAt(i);
					return true;
				}
			}

			return false;
		}

		public void SetItems(IEnumerable<T> items) {
			// Read before clearing and set again after the reload, so the same item stays selected
			// if it is still present, otherwise the first one.
			T tSelected = this.SelectedItem;

			this.BeginUpdate();
			this.lItems.Clear();

			this.AddRange(items);

			this.EndUpdate();

			this.SelectedItem = tSelected;
		}

		private int FindItem(object value) {
			IEnumerable<KeyValuePair<T, string>> l = this.GetItems();
			if (l == null)
				return -1;

			int iIndex = 0;
			foreach (KeyValuePair<T, string> kp in l) {
				if (Equals(value, kp.Key))
					return iIndex;
				iIndex++;
			}

			return -1;
		}

		#region IEnumerable Members

		[Pure]
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}

		#endregion

		public abstract int SelectedIndex { get; set; }
	}
}
