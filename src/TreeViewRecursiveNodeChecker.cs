using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ValvoZa.Mind {
	/// <summary>
	/// Provides the ability to perform recursive check algorithms to nodes within a <see cref="TreeView"/>
	/// </summary>
	[Description("Handler allowing the user to check all sub nodes in a tree view by checking their parent node.")]
    public class TreeViewRecursiveNodeChecker : Component {
        /// <summary>
        /// Default of UncheckParentIfChildIsUnchecked.
        /// </summary>
        private const bool UNCHECK_PARENT_IF_CHILD_IS_UNCHECKED = false;
        private readonly NonUserChangeBlocker userChange = new NonUserChangeBlocker();

        //*******************************************************************************
        //Properties
        //*******************************************************************************

        private TreeView tv;

        #region Properties

        /// <summary>
        /// If set to true unchecking a checkbox will also uncheck all parent nodes. Default is false.
        /// </summary>
        [Description("Uncheck the parent node if a child of it gets unchecked.")]
        [DefaultValue(UNCHECK_PARENT_IF_CHILD_IS_UNCHECKED)]
        public bool UncheckParentIfChildIsUnchecked { get; set; }

        /// <summary>
        /// Gets or sets the associated <see cref="TreeView"/>.
        /// </summary>
        [Description("The associated tree view.")]
        [DefaultValue(null)]
        public TreeView TreeView {
            get { return this.tv; }
            set { Attach(value); }
        }

        #endregion

        public TreeViewRecursiveNodeChecker() {
            UncheckParentIfChildIsUnchecked = UNCHECK_PARENT_IF_CHILD_IS_UNCHECKED;
        }

        public TreeViewRecursiveNodeChecker(IContainer container) :
            this()  {
            container.Add(this);
        }

        /// <summary>
        /// Associates the <see cref="TreeViewRecursiveNodeChecker"/> with a specific <see cref="TreeView"/>.
        /// </summary>
        /// <param name="tv">The target <see cref="TreeView"/>.</param>
        public void Attach(TreeView tv) {
            // Any previous tree is unhooked first; passing null only unhooks.
            Detach();

            this.tv = tv;
            if (this.tv != null) {
                this.tv.Disposed += tv_Disposed;
                this.tv.AfterCheck += tv_AfterCheck;
            }
        }

        /// <summary>
        /// Removes the association to the associated <see cref="TreeView"/>.
        /// </summary>
        public void Detach() {
            if (tv != null) {
                tv.Disposed -= tv_Disposed;
                tv.AfterCheck -= tv_AfterCheck;
                tv = null;
            }
        }

        void tv_Disposed(object sender, EventArgs e) {
            Detach();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                Detach();
                tv = null;
                GC.SuppressFinalize(this);
            }
            base.Dispose(disposing);
        }

        void tv_AfterCheck(object sender, TreeViewEventArgs e) {
            // Checks made by this handler raise AfterCheck again; the blocker makes those nested
            // events be ignored, so the recursion happens once per user click.
            if (userChange.IsUserChange) {
                using (userChange.NonUserChange()) {
                    // Checking or unchecking a node applies the same state to every descendant, at
                    // any depth.
                    CheckAllBelow(e.Node, e.Node.Checked);
                    // Unchecking can propagate upward to every ancestor, but checking never does:
                    // a checked child leaves its parent as it was.
                    if (!e.Node.Checked && UncheckParentIfChildIsUnchecked)
                        UnCheckAbove(e.Node);
                }
            }
        }

        /// <summary>
        /// Recursion depth equals the tree depth below the node.
        /// </summary>
        private void CheckAllBelow(TreeNode tn, bool bCheck) {
            TreeNodeCollection c = tn.Nodes;
            foreach (TreeNode t in c) {
                t.Checked = bCheck;
                CheckAllBelow(t, bCheck);
            }
        }

        /// <summary>
        /// Walks up to the root and unchecks each ancestor on the way.
        /// </summary>
        private void UnCheckAbove(TreeNode tn) {
            TreeNode t = tn.Parent;
            if (t != null) {
                t.Checked = false;
                UnCheckAbove(t);
            }
        }
    }
}
