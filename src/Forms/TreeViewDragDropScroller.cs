using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ValvoZa.Mind.Forms
{
	/// <summary>
	/// Handler providing auto scroll while dragging & dropping in a tree view.
	/// </summary>
	[Description("Handler providing auto scroll while dragging & dropping in a tree view.")]
	public class TreeViewDragDropScroller : Component
	{
		private TreeView tv;
		private Timer timer ;
		/// <summary>
		/// Milliseconds between scroll or expand steps while a drag hovers over the tree.
		/// </summary>
		private const int SCROLLINTERVAL = 150;
		private const bool EXPAND_NODES = true;

		/// <summary>
		/// The associated tree view.
		/// </summary>
		[Description("The associated tree view.")]
		[DefaultValue(null)]
		public TreeView TreeView
		{
			get {
				return this.tv;
			}
			set {
				this.Attach(value);
			}
		}
		
		/// <summary>
		/// Expand nodes while dragging over them.
		/// </summary>
		[Description("Expand nodes while dragging over them.")]
		[DefaultValue(EXPAND_NODES)]
		public bool ExpandNodes { get; set; }

		/// <summary>
		/// Creates a new instance of TreeViewDragDropScroller.
		/// </summary>
		public TreeViewDragDropScroller()
		{
			// The timer exists from construction on, so Detach and Dispose can rely on it; the
			// container overload also registers it with the container.
			this.timer = new Timer();
			this.timer.Interval = TreeViewDragDropScroller.SCROLLINTERVAL;
			this.ExpandNodes = TreeViewDragDropScroller.EXPAND_NODES;
		}

		/// <summary>
		/// Creates a new instance of TreeViewDragDropScroller and attaches it as a component.
		/// </summary>
		public TreeViewDragDropScroller(IContainer container)
		{
			container.Add(this);
			this.timer = new Timer(container);
			this.timer.Interval = TreeViewDragDropScroller.SCROLLINTERVAL;
			this.ExpandNodes = TreeViewDragDropScroller.EXPAND_NODES;
		}

		/// <summary>
		/// Attach the handler to the tree view.
		/// </summary>
		/// <param name="tv">The tree view.</param>
		public void Attach(TreeView tv)
		{
			// Detach stops the timer and removes Tick first, so re-attaching never doubles
			// handlers; with null everything stays stopped.
			this.Detach();  // remove from old
			if (tv == null) {
				return;
			}
			this.timer.Tick += this.timer_Tick;
			this.tv = tv;   // add to new
			this.tv.Disposed += this.tv_Disposed;
			this.tv.DragOver += this.tv_DragOver;
			this.tv.DragDrop += this.tv_DragDrop;
			this.tv.DragLeave += this.tv_DragLeave;
		}

		/// <summary>
		/// Detach the handling from any tree view.
		/// </summary>
		public void Detach()
		{
			if (this.timer != null) {
				this.timer.Enabled = false;
				this.timer.Tick -= this.timer_Tick;
			}
			if (this.tv != null) {
				this.tv.Disposed -= this.tv_Disposed;
				this.tv.DragOver -= this.tv_DragOver;
				this.tv.DragDrop -= this.tv_DragDrop;
				this.tv.DragLeave -= this.tv_DragLeave;
				this.tv = null;
			}
		}

		void tv_Disposed(object sender, EventArgs e)
		{
			// treeview gone, dispose
			this.Detach();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				this.Detach();
				if (this.timer != null) {
					this.timer.Dispose();
					this.timer = null;
					this.tv = null;
				}
				GC.SuppressFinalize(this);
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Runs only during a drag: DragOver starts the timer, DragDrop and DragLeave stop it.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			// figure out which node is under the mouse and scroll/expand if necessary
			var clientPt = this.TreeView.PointToClient(Control.MousePosition);
			var tn = this.TreeView.GetNodeAt(clientPt);
			if (tn == null) {
				// no node under mouse
				return;
			}
			// The edge zone is one node height: with 16 px rows and a 300 px tree, y below 16
			// scrolls up and y above 284 scrolls down.
			int buffer = tn.Bounds.Height;
			bool scrolled = false ;
			if (clientPt.Y < buffer) {
				if (tn.PrevVisibleNode != null) {
					scrolled = true ;
					tn = tn.PrevVisibleNode;
					tn.EnsureVisible();
					this.TreeView.Refresh();
				}
			} else if (clientPt.Y > this.TreeView.Size.Height - buffer) {
				if (tn.NextVisibleNode != null) {
					scrolled = true ;
					tn = tn.NextVisibleNode;
					tn.EnsureVisible();
					this.TreeView.Refresh();
				}
			}
			// Expands only on ticks that did not scroll, so holding at an edge scrolls instead of
			// opening nodes.
			if (!scrolled && this.ExpandNodes) {
				// we're over a node
				if (!tn.IsExpanded) {
					tn.Expand();
				}
			}
		}

		void tv_DragLeave(object sender, EventArgs e)
		{
			this.timer.Enabled = false;
		}

		void tv_DragDrop(object sender, DragEventArgs e)
		{
			this.timer.Enabled = false;
		}

		void tv_DragOver(object sender, DragEventArgs e)
		{
			// DragOver fires repeatedly; the timer is started once, not restarted each time.
			if (!this.timer.Enabled) {
				// initialize timer
				this.timer.Enabled = true;
			}
		}
	}
}
