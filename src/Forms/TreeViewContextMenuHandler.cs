using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ValvoZa.Mind.Forms
{
	/// <summary>
	/// Handler providing a context menu for the nodes in a tree view.
	/// Supporting mouse right click and the menu key.
	/// </summary>
	[Description("Handler providing a context menu for the nodes in a tree view. Supporting mouse right click and the menu key.")]
	public class TreeViewContextMenuHandler : Component
	{
		/// <summary>
		/// Hooked tree view, changed only through Attach and cleared by Detach.
		/// </summary>
		private TreeView tv;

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
				// Keeps the current ContextMenu, so swapping the tree view does not lose the menu.
				this.Attach(value, this.ContextMenu);
			}
		}
		
		/// <summary>
		/// The associated context menu.
		/// </summary>
		[Description("The associated context menu.")]
		[DefaultValue(null)]
		public ContextMenuStrip ContextMenu { get; set; }
		
		/// <summary>
		/// Checks if the context menu should be shown.
		/// </summary>
		[Description("Checks if the context menu should be shown.")]
		public event Action<TreeViewContextMenuEventArgs> CheckContextMenu;
		
		/// <summary>
		/// Creates a new instance of TreeViewContextMenuHandler.
		/// </summary>
		public TreeViewContextMenuHandler()
		{
		}

		/// <summary>
		/// Creates a new instance of TreeViewContextMenuHandler and attaches it as a component to the given container.
		/// </summary>
		public TreeViewContextMenuHandler(IContainer container)
		{
			container.Add(this);
		}

		/// <summary>
		/// Use the given tree view and context menu.
		/// </summary>
		/// <param name="tv">Tree view the context menu for the nodes is used for.</param>
		/// <param name="menu">The context menu.</param>
		public void Attach(TreeView tv, ContextMenuStrip menu)
		{
			// Unhooks the previous tree view first, so calling Attach twice never leaves duplicate
			// handlers.
			this.Detach();  // remove from old
			this.tv = tv;   // add to new
			this.ContextMenu = menu;
			if (this.tv != null) {
				this.tv.NodeMouseClick += this.tv_NodeMouseClick;
				this.tv.KeyUp += this.tv_KeyUp;
				this.tv.Disposed += this.tv_Disposed;
			}
		}

		/// <summary>
		/// Detach the handling from any tree view or context menu.
		/// </summary>
		public void Detach()
		{
			if (this.tv != null) {
				this.tv.NodeMouseClick -= this.tv_NodeMouseClick;
				this.tv.KeyUp -= this.tv_KeyUp;
				this.tv.Disposed -= this.tv_Disposed;
				this.tv = null;
			}
		}

		/// <summary>
		/// Only unhooks the events; the tree view and the menu are not disposed here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				this.Detach();
				GC.SuppressFinalize(this);
			}
			base.Dispose(disposing);
		}

		void tv_Disposed(object sender, EventArgs e)
		{
			// treeview gone, dispose
			this.Detach();
		}
		
		/// <summary>
		/// Subscribers may swap the menu for this node or set it to null to suppress it; without
		/// subscribers the configured menu is always used.
		/// </summary>
		private ContextMenuStrip DoCheckContextMenu(TreeNode tn)
		{
			if (this.CheckContextMenu != null) {
				var ea = new TreeViewContextMenuEventArgs(tn, this.ContextMenu);
				this.CheckContextMenu(ea);
				return ea.ContextMenu;
			} else {
				return this.ContextMenu;
			}
		}
		
		private void tv_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Button == MouseButtons.Right) {
				var menu = this.DoCheckContextMenu(e.Node);
				if (menu != null) {
					// The clicked node becomes the selected node before the menu opens, so menu
					// item handlers can act on SelectedNode.
					this.tv.SelectedNode = e.Node;
					menu.Show(this.tv, e.X, e.Y);
				}
			}
		}

		private void tv_KeyUp(object sender, KeyEventArgs e)
		{
			// The menu key has no mouse position, so the menu opens at the centre of the selected
			// node: bounds (10, 40, 80×16) give (50, 48).
			if (e.KeyCode == Keys.Apps) {
				var tn = this.tv.SelectedNode;
				if (tn != null) {
					var menu = this.DoCheckContextMenu(tn);
					if (menu != null) {
						var x = tn.Bounds.Left + tn.Bounds.Width / 2;
						var y = tn.Bounds.Top + tn.Bounds.Height / 2;
						menu.Show(this.tv, x, y);
					}	
				}
			}
		}
	}

	/// <summary>
	/// Event args for the CheckContextMenu event.
	/// </summary>
	public class TreeViewContextMenuEventArgs : EventArgs
	{
		/// <summary>
		/// The node the context menu will be shown for.
		/// </summary>
		public TreeNode Node { get; private set; }
		/// <summary>
		/// The context menu to be shown. Can be null.
		/// </summary>
		public ContextMenuStrip ContextMenu { get; set; }
 
		public TreeViewContextMenuEventArgs(TreeNode tn, ContextMenuStrip menu)
		{
			this.Node = tn;
			this.ContextMenu = menu;
		}
	}
}
