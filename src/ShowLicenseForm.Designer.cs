namespace ValvoZa.Mind {
    partial class ShowLicenseForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TreeView tv;
        private System.Windows.Forms.ImageList imageList1;
    }
}
