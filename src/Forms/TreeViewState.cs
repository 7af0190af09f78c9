/*
 * Saves a TreeView's expansion state, selected node and top node as backslash-joined name paths,
 * so they can be reapplied to a tree whose nodes were rebuilt. SaveState walks the tree
 * recursively and records each node's IsExpanded under its path. RestoreState walks the target
 * tree, expands or collapses each node whose path was recorded, and then looks up the selected and
 * top nodes by path. Saving merges into existing entries, and Clear resets everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ValvoZa.Mind.Forms
{
	/// <summary>
	/// Stores the treeview node expansion tree for later restoration.
	/// </summary>
	[Serializable]
	public class TreeViewState
	{
		private string SelectedNode ;
		private string TopNode ;
		private const string NPS = "\\" ;
		
		/// <summary>
		/// A node named Child under Root gets the key "Root\Child". Siblings with the same name
		/// share one key, so the later one's state overwrites the earlier.
		/// </summary>
		private readonly Dictionary<string, bool> NodePathExpandedState = new Dictionary<string,bool>();
		
		public TreeViewState()
		{
		}

		public TreeViewState(TreeView t) : this()
		{
			this.SaveState(t);
		}
		
		public void Clear()
		{
			this.NodePathExpandedState.Clear();
			this.SelectedNode = null;
			this.TopNode = null ;
		}

		/// <summary>
		/// Returns true iff this state has significant content
		/// </summary>
		public bool HasNodes()
		{
			return this.NodePathExpandedState.Any();
		}

		/// <summary>
		/// Restores the state from this object to the given treeview.
		/// </summary>
		/// <param name="t">Treeview</param>
		public void RestoreState(TreeView t)
		{
			try {
				// BeginUpdate suppresses redrawing during the many expand and collapse calls, and
				// finally makes sure EndUpdate runs even if something throws.
				t.BeginUpdate();
				this.RestoreState(t.Nodes, "");
				if (this.SelectedNode != null) {
					TreeNode tn = GetNodeOnPath(t.Nodes, this.SelectedNode);
					if (tn != null) {
						t.SelectedNode = tn;
					}
				}
				if (this.TopNode != null) {
					TreeNode tn = GetNodeOnPath(t.Nodes, this.TopNode);
					if (tn != null) {
						t.TopNode = tn;
					}
				}
			} finally {
				t.EndUpdate();
			}
		}

		/// <summary>
		/// Saves the current state of t in this instance.
		/// </summary>
		/// <param name="t">Treeview</param>
		public void SaveState(TreeView t)
		{
			var node = t.TopNode;
			// Null when the tree has no top node, so RestoreState then skips it.
			this.TopNode = node != null ? GetNodePath(node) : null;
			node = t.SelectedNode;
			this.SelectedNode = node != null ? GetNodePath(node) : null;
			this.SaveState(t.Nodes, "");
		}

		private static string GetNodeName(TreeNode tn)
		{
			// A path segment is the node's Name, or its Text when the Name is empty.
			if (string.IsNullOrEmpty(tn.Name)) {
				// no name, take the displayed text
				return tn.Text;
			} else {
				return tn.Name;
			}
		}

		private static TreeNode GetNodeOnPath(TreeNodeCollection nodes, string path)
		{
			// "A\B" splits into ["A","B"], and each segment selects the first matching child of
			// the previous match.
			var sNames = path.Split(new string[]{NPS}, StringSplitOptions.None);
			var b = nodes;
			TreeNode n = null;

			foreach (var sName in sNames) {
				n = b.Cast<TreeNode>().Where(node => GetNodeName(node) == sName).FirstOrDefault();
				if (n == null) {
					// wrong nodes in collection
					return null;
				} else {
					b = n.Nodes;
				}
			}
			return n;
		}

		private static string GetNodePath(TreeNode tn)
		{
			if (tn.Parent == null) {
				return GetNodeName(tn);
			} else {
				return GetNodePath(tn.Parent) + NPS + GetNodeName(tn);
			}
		}

		private void RestoreState(TreeNodeCollection nodes, string basePath)
		{
			foreach (TreeNode tn in nodes) {
				var expState = tn.IsExpanded;
				// Nodes without a recorded path keep their state, but their children are still
				// visited.
				if (this.NodePathExpandedState.TryGetValue(basePath + GetNodeName(tn), out expState)) {
					if (tn.IsExpanded != expState) {
						if (expState) {
							tn.Expand();
						} else {
							tn.Collapse();
						}
					}
				}
				this.RestoreState(tn.Nodes, basePath + GetNodeName(tn) + NPS);
			}
		}

		private void SaveState(TreeNodeCollection nodes, string basePath)
		{
			foreach (TreeNode tn in nodes) {
				this.NodePathExpandedState[basePath + GetNodeName(tn)] = tn.IsExpanded;
				this.SaveState(tn.Nodes, basePath + GetNodeName(tn) + NPS);
			}
		}
	}
}
