namespace ValvoZa.Mind.Forms {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Decorator or Adapter for ComboBox or ListBox.
    /// </summary>
    /// <typeparam name="L">ListControl type: ComboBox or ListBox.</typeparam>
    /// <typeparam name="T">Type of values in the list.</typeparam>
    public class ListControlDecorator<L, T> : ListControlDecoratorBase<L, T> where L : ListControl {
        /// <summary>
        /// Initializes a new instance of the ListControlDecorator`2 class.
        /// Sets ValueMember to "Key" and DisplayMember to "Value".
        /// </summary>
        /// <param name="parent">The parent control (ListControl, e.g. ComboBox or ListBox).</param>
        /// <remarks>Overrides parents DataSource!</remarks>
        public ListControlDecorator(L parent) : base(parent) {
            // set DataSource, ValueMember and DisplayMember
            this.Parent.ValueMember = "Key";
            // "Key" and "Value" match the property names of KeyValuePair<T, string>, the item type
            // the list holds. They are set before DataSource so the binding uses them as soon as
            // it is created.
            this.Parent.DisplayMember = "Value";
            this.Parent.DataSource = new BindingSource(this.lItems, null);
        }

        #region -- Properties --

        /// <summary>
        /// Gets or sets the index specifying the currently selected item.
        /// </summary>
        public override int SelectedIndex {
            get {
                ComboBox cb = this.Parent as ComboBox;
                if (cb != null) {
                    return cb.SelectedIndex;
                }

                ListBox lb = this.Parent as ListBox;
                if (lb != null) {
                    return lb.SelectedIndex;
                }

                // For a ListControl that is neither a ComboBox nor a ListBox there is no
                // selection, and the setter does nothing.
                return -1;
            }
            set {
                ComboBox cb = this.Parent as ComboBox;
                if (cb != null) {
                    cb.SelectedIndex = value;
                }

                ListBox lb = this.Parent as ListBox;
                if (lb != null) {
                    lb.SelectedIndex = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the currently selected item.
        /// </summary>
        public override T SelectedItem {
            get {
                if (this.Parent.SelectedIndex >= 0) {
                    object item = this.GetSelectedItem();
                    if (item != null) {
                        // Liste ist mit KeyValuePairs gefüllt
                        return (T)TypeDescriptor.GetProperties(item).Find(this.Parent.ValueMember, false).GetValue(item);
                    } else {
                        // Liste ist mit Items gefüllt und ValueMember wurden angegeben
                        return (T)this.Parent.SelectedValue;
                    }
                } else {
                    // With no selection, default(T) is returned, so for a value type T it cannot
                    // be told apart from a real item whose key is default(T).
                    return default(T);
                }
            }
            set {
                // nicht überschrieben, da sonst die Anzeige-Liste neu generiert wird
                base.SelectedItem = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the list items are sorted.
        /// </summary>
        public override bool Sorted {
            get {
                ComboBox cb = this.Parent as ComboBox;
                if (cb != null) {
                    return cb.Sorted;
                }

                ListBox lb = this.Parent as ListBox;
                // Any other control type reports false.
                return lb != null && lb.Sorted;
            }
            set {
                ComboBox cb = this.Parent as ComboBox;
                if (cb != null) {
                    cb.Sorted = value;
                }

                ListBox lb = this.Parent as ListBox;
                if (lb != null) {
                    lb.Sorted = value;
                }
            }
        }
        #endregion

        #region -- Methods --

        /// <summary>
        /// Siehe entsprechende Funktionen im ComboBox und ListBox.
        /// </summary>
        public override void BeginUpdate() {
            ListControl c = this.Parent;
            ComboBox cb = c as ComboBox;
            if (cb != null) {
                cb.BeginUpdate();
                // Each BeginUpdate must be paired with EndUpdate on the same control; other
                // control types are ignored.
                return;
            }
            ListBox lb = c as ListBox;
            if (lb != null) {
                lb.BeginUpdate();
            }
        }

        /// <summary>
        /// Siehe entsprechende Funktionen im ComboBox und ListBox.
        /// </summary>
        public override void EndUpdate() {
            ListControl c = this.Parent;
            ComboBox cb = c as ComboBox;
            if (cb != null) {
                cb.EndUpdate();
                return;
            }
            ListBox lb = c as ListBox;
            if (lb != null) {
                lb.EndUpdate();
            }
        }

        /// <summary>
        /// Liefert die Items der Liste.
        /// </summary>
        /// <returns>IEnumerable für die Items in der Liste.</returns>
        protected override IEnumerable<KeyValuePair<T, string>> GetItems() {
            ListControl c = this.Parent;
            ComboBox cb = c as ComboBox;
            if (cb != null) {
                // OfType skips items that are not KeyValuePair<T, string>. The sequence is lazy,
                // so it reflects Items at the time it is enumerated.
                return cb.Items.OfType<KeyValuePair<T, string>>();
            }

            ListBox lb = c as ListBox;
            if (lb != null) {
                return lb.Items.OfType<KeyValuePair<T, string>>();
            }

            // Callers must handle null for control types other than ComboBox and ListBox.
            return null;
        }

        /// <summary>
        /// Liefert das Selected Item der Liste.
        ///  Details siehe SelectedItem.
        /// </summary>
        /// <returns>Objekt in der Liste oder null.</returns>
        protected override object GetSelectedItem() {
            ComboBox cb = this.Parent as ComboBox;
            if (cb != null) {
                return cb.SelectedItem;
            }

            ListBox lb = this.Parent as ListBox;
            if (lb != null) {
                return lb.SelectedItem;
            }

            return null;
        }
        #endregion
    }
}
