using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace ValvoZa.Mind.Forms
{
	/// <summary>
	/// Simple implementation of an extender provider to get popup status text while a control with the StatusText property
	/// set is moused over.
	/// Intended use: Place a StatusStrip on a form. Add this component and optionally set its TargetStatusLabel property.
	/// Now use the provided property StatusText.  
	/// </summary>
	[System.ComponentModel.ProvideProperty("StatusText", typeof(Component))]
	public class StatusTextProvider : Component, IExtenderProvider
	{
		/// <summary>
		/// The target label of the status text. If missing the first ToolStripStatusLabel is taken.
		/// </summary>
		[Description("The target label of the status text. If missing the first ToolStripStatusLabel is taken.")]
		public ToolStripStatusLabel TargetStatusLabel { get; set; }

		/// <summary>
		/// Status text for each extended component. Setting null on a hooked component removes its
		/// entry; setting null on an unhooked one leaves a null entry, which GetStatusText also
		/// reports as null.
		/// </summary>
		private readonly Dictionary<Component, string> dControls = new Dictionary<Component, string>() ;

		/// <summary>
		/// Label text saved on mouse enter and put back on mouse leave, keyed by the label it
		/// belongs to.
		/// </summary>
		private readonly Dictionary<ToolStripStatusLabel, string> dDefaultText = new Dictionary<ToolStripStatusLabel, string>() ;
		
		/// <summary>
		/// Components whose MouseEnter and MouseLeave are already hooked, so repeated SetStatusText
		/// calls never subscribe twice.
		/// </summary>
		private readonly HashSet<Component> dControlledEvents = new HashSet<Component>() ;
		
		public StatusTextProvider()
		{
		}
		
		public StatusTextProvider(IContainer container)
		{
			container.Add(this);
		}

		private ToolStripItem FindTopLevelItem(ToolStripItem tsi)
		{
			if (tsi.OwnerItem == null) {
				return tsi;
			} else {
				return this.FindTopLevelItem(tsi.OwnerItem);
			}
		}
		
		/// <summary>
		/// Looks among the direct children for a StatusStrip, then repeats the search at each
		/// parent up to the top; null if none is found.
		/// </summary>
		private StatusStrip FindStatusBarUp(Control parent)
		{
			foreach(object b in parent.Controls) {
				var sb = b as StatusStrip;
				if (sb != null) {
					return sb;
				}
			}
			if (parent.Parent != null) {
				return this.FindStatusBarUp(parent.Parent);
			} else {
				return null;
			} 
		}
		
		private StatusStrip FindStatusBarUp(ToolStripItem parent)
		{
			// There may be some levels of owners; we need the highest
			var tsi = this.FindTopLevelItem(parent);  
			// The search starts at the control that hosts the strip of the top-level item; a
			// free-standing item gives null.
			if (tsi.Owner != null &&tsi.Owner.Parent != null) {
				return this.FindStatusBarUp(tsi.Owner.Parent);
			} else {
				return null;
			} 
		}

		private ToolStripStatusLabel FindParentStatusLabel(Component cm)
		{
			StatusStrip ss = null;

			var tsi = cm as ToolStripItem;
			if (tsi != null) {
				ss = this.FindStatusBarUp(tsi);
			} else {
				var c = cm as Control;
				if (c != null) {
					ss = this.FindStatusBarUp(c);
				}
			}
			if (ss != null) {
				return ss.Items.OfType<ToolStripStatusLabel>().FirstOrDefault();
			} else {
				return null;
			}
		}
		
		/// <summary>
		/// Offered only where a StatusStrip with a ToolStripStatusLabel can be found above the
		/// component; the provider never extends itself.
		/// </summary>
		public bool CanExtend(object extendee)
		{
			if (extendee is StatusTextProvider) {
				return false;
			} else {
				var c = extendee as Component;
				return c != null && this.FindParentStatusLabel(c) != null;
			}
		}

		/// <summary>
		/// Status text for the given control.
		/// </summary>
		[ExtenderProvidedProperty]
		[Description("Status text for the given control.")]
		[Localizable(true)]
		[DefaultValue(null)]
		public string GetStatusText(Component control)
		{
			string s;
			if (this.dControls.TryGetValue(control, out s)) {
				return s;
			} else {
				return null;
			}
		}
		
		[ExtenderProvidedProperty]
		public void SetStatusText(Component control, string value)
		{
			if (this.TargetStatusLabel == null) {
				// first use: try to find Target label
				this.TargetStatusLabel = this.FindParentStatusLabel(control);
			}
			
			this.dControls[control] = value;
			
			var tsi = control as ToolStripItem;
			var c = control as Control;

			if (!this.dControlledEvents.Contains(control)) {
				// no text set: do not add anything
				if (value != null) {
					if (tsi != null) {
						tsi.MouseEnter += this.control_MouseEnter;
						tsi.MouseLeave += this.control_MouseLeave;
					}
					if (c != null) {
						c.MouseEnter += this.control_MouseEnter;
						c.MouseLeave += this.control_MouseLeave;
					}
					this.dControlledEvents.Add(control);
				}
			} else {
				// Clearing the text on a hooked component unhooks it and forgets it, so a later
				// non-null value hooks it again.
				if (value == null) {
					if (tsi != null) {
						tsi.MouseEnter -= this.control_MouseEnter;
						tsi.MouseLeave -= this.control_MouseLeave;
					}
					if (c != null) {
						c.MouseEnter -= this.control_MouseEnter;
						c.MouseLeave -= this.control_MouseLeave;
					}

					this.dControlledEvents.Remove(control);
					this.dControls.Remove(control);
				}
			}
		}
		
		void control_MouseLeave(object sender, EventArgs e)
		{
			string txt;
			if (this.TargetStatusLabel != null && this.dDefaultText.TryGetValue(this.TargetStatusLabel, out txt)) {
				this.TargetStatusLabel.Text = txt;
			}
		}
		void control_MouseEnter(object sender, EventArgs e)
		{
			var c = sender as Component;
			string value;
			if (c != null && this.TargetStatusLabel != null && this.dControls.TryGetValue(c, out value) && value != null) {
				// The label text is saved again on every enter, so MouseLeave restores whatever
				// the label showed just before this hover.
				this.dDefaultText[this.TargetStatusLabel] = this.TargetStatusLabel.Text;
				this.TargetStatusLabel.Text = value;
			}
		}
	}
}
