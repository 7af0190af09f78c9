/*
 * Lets a user sort a ListView by clicking a column header. Attach hooks the list view's
 * ColumnClick and Disposed events and installs a private comparer as its item sorter; each click
 * updates that comparer's column and direction and then calls Sort. Detach unhooks both events and
 * runs on Attach, on disposal of the list view and on disposal of this component, so at most one
 * list view is handled at a time.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ValvoZa.Mind {
	/// <summary>
	/// Provides the ability to click the column header of a ListView to sort the items within on the selected column.
	/// </summary>
	[Description("Handler providing ListViews with a sort by column feature on click of header column and programmatically.")]
    public class ListViewSortHandler : Component {

        //*******************************************************************************
        //Klassen
        //*******************************************************************************

		private class ListViewSorter : System.Collections.IComparer {

			#region Properties

			public int ColumnIndex { get; set; }
			public SortOrder SortOrder { get; set; }

			#endregion

			public ListViewSorter(int ColumnIndex) {
				this.ColumnIndex = ColumnIndex;
				this.SortOrder = SortOrder.Ascending;
			}

			#region IComparer Members

			/// <summary>
			/// Compares the text of the sorted column's subitem in both items through
			/// Functions.Compare and negates the result for descending order; an argument that is
			/// not a ListViewItem gives null text.
			/// </summary>
			public int Compare(object x, object y) {
				ListViewItem itX = x as ListViewItem;
				ListViewItem itY = y as ListViewItem;

				string sX = GetText(itX, ColumnIndex);
				string sY = GetText(itY, ColumnIndex);

				int c = Functions.Compare(sX, sY);
				if (SortOrder == SortOrder.Descending)
					c = -c;

				return c;
			}

			#endregion

			public void InvertSortOrder() {
				if (this.SortOrder == SortOrder.Ascending)
					this.SortOrder = SortOrder.Descending;
				else
						this.SortOrder = SortOrder.Ascending;
			}

			private static string GetText(ListViewItem lv, int ColumnIndex) {
				if (lv != null)
					return lv.SubItems[ColumnIndex].Text;

				return null;
			}
		}

		private ListView lv;

		#region Properties

		/// <summary>
		/// Gets or sets the associated <see cref="ListView"/>.
		/// </summary>
		[Description("The associated ListView.")]
		[DefaultValue(null)]
		public System.Windows.Forms.ListView ListView {
			get { return this.lv; }
			set { Attach(value); }
		}

		#endregion

		public ListViewSortHandler() {
		}

		public ListViewSortHandler(IContainer container) {
			container.Add(this);
		}

		/// <summary>
		/// Associates the <see cref="ListViewSortHandler"/> with a specific <see cref="ListView"/>.
		/// </summary>
		/// <param name="lv">The target <see cref="ListView"/>.</param>
		public void Attach(ListView lv) {
			this.Detach();

			this.lv = lv;
			// Attaching null only detaches.
			if (this.lv != null) {
				this.lv.Disposed += this.lv_Disposed;
				this.lv.ColumnClick += this.lv_ColumnClick;

				this.GetOrCreateListViewSorter();
			}
		}

		private ListViewSorter GetOrCreateListViewSorter() {
			// An existing comparer of this type is reused, so the current column and direction
			// survive a reattach; any other sorter on the list view is replaced by one starting at
			// column 0, ascending.
			ListViewSorter sorter = this.lv.ListViewItemSorter as ListViewSorter;
			if (sorter == null) {
				sorter = new ListViewSorter(0);
				this.lv.ListViewItemSorter = sorter;
			}
			return sorter;
		}

		/// <summary>
		/// Removes the association to the associated <see cref="ListView"/>.
		/// </summary>
		public void Detach() {
			if (this.lv != null) {
				this.lv.Disposed -= this.lv_Disposed;
				this.lv.ColumnClick -= this.lv_ColumnClick;
				this.lv = null;
			}
		}

		private void lv_Disposed(object sender, EventArgs e) {
			this.Detach();
		}

		private void lv_ColumnClick(object sender, ColumnClickEventArgs e) {
			ListViewSorter sorter = this.GetOrCreateListViewSorter();

			// Clicking the sorted column flips its direction, and another column starts ascending.
			// Example: with column 0 ascending, a click on column 2 gives column 2 ascending, and
			// a second click on column 2 gives descending.
			if (e.Column == sorter.ColumnIndex)
				sorter.InvertSortOrder();
			else {
				sorter.ColumnIndex = e.Column;
				sorter.SortOrder = SortOrder.Ascending;
			}

			this.lv.Sort();
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				this.Detach();
				GC.SuppressFinalize(this);
			}
			base.Dispose(disposing);
		}
	}
}
