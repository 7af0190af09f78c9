/*
 * Adds Shift+click range checking to one CheckedListBox at a time: Attach hooks the box's events,
 * and Detach unhooks them, also on the box's or this component's disposal. The last selected index
 * is the anchor, and a Shift+click applies the clicked item's new state to the items between.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ValvoZa.Mind.Forms
{
	[Description("Handler providing checked listboxes with a multi-check feature on Shift+click.")]
	public class CheckedListBoxMultiCheckHandler : Component
	{

		#region properties

		private CheckedListBox chk;

		[Description("The associated checked listbox.")]
		[DefaultValue(null)]
		public CheckedListBox CheckedListBox
		{
			get
			{
				return this.chk;
			}
			set
			{
				this.Attach(value);
			}
		}

		#endregion Properties

		public CheckedListBoxMultiCheckHandler() : base()
		{
		}
		public CheckedListBoxMultiCheckHandler(IContainer container) : base()
		{
			container.Add(this);
		}

		public void Attach(CheckedListBox chk)
		{
			// Unhooks any previous box first, so only one is handled.
			this.Detach();

			this.chk					= chk;
			// Null only detaches.
			if (this.chk != null)
			{
				this.chk.Disposed			+= this.chk_Disposed;
				this.chk.ItemCheck			+= this.chk_ItemCheck;
				this.chk.SelectedIndexChanged += this.chk_SelectedIndexChanged;
				// Turns on CheckOnClick so a single click checks an item.
				this.chk.CheckOnClick		= true;
			}
		}

		public void Detach()
		{
			if (this.chk != null)
			{
				this.chk.Disposed		-= this.chk_Disposed;
				this.chk.ItemCheck		-= this.chk_ItemCheck;
				this.chk.SelectedIndexChanged -= this.chk_SelectedIndexChanged;
				this.chk				= null;
			}
		}
		private void chk_Disposed(Object sender, EventArgs e)
		{
			this.Detach();
		}

		protected override void Dispose(Boolean disposing)
		{
			if (disposing)
			{
				this.Detach();
				GC.SuppressFinalize(this);
			}
			base.Dispose(disposing);
		}

		private Int32 lastIndex = 0;

		private void chk_SelectedIndexChanged(Object sender, EventArgs e)
		{
			this.lastIndex = chk.SelectedIndex;
		}
		private void chk_ItemCheck(Object sender, ItemCheckEventArgs e)
		{
			// Exact comparison: Shift combined with Ctrl or Alt does not count.
			if (Control.ModifierKeys == Keys.Shift)
			{
				Int32 curIndex		= e.Index;

				Int32 start, end;
				// The anchor is filled; the clicked item is left out, since it gets its new state
				// from the event itself.
				if (curIndex < this.lastIndex)
				{
					// E.g. click 2 with anchor 5: items 3 to 5 are set; Min keeps end within the
					// item count.
					end				= Math.Min(this.chk.Items.Count, this.lastIndex + 1);
					start			= curIndex + 1;
				}
				else if (curIndex > this.lastIndex)
				{
					// E.g. click 7 with anchor 3: items 3 to 6 are set.
					end				= curIndex;
					start			= this.lastIndex;
				}
				else
					return;

				for (Int32 i = start; i < end; i++)
					this.chk.SetItemCheckState(i, e.NewValue);
			}
		}
	}
}
