namespace ValvoZa.Mind.Forms {
    partial class LogViewerForm {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlFooter;
        private System.Windows.Forms.Button btnSchliessen;
        private System.Windows.Forms.Panel pnlLog;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.RichTextBox rtfLog;
        private System.Windows.Forms.ContextMenuStrip mnuRTF;
        private System.Windows.Forms.ToolStripMenuItem mnuCopy;
        private System.Windows.Forms.ToolStripMenuItem mnuSelectAll;
        private System.Windows.Forms.ToolStripSeparator mnuSeparator;

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogViewerForm));
            this.pnlFooter = new System.Windows.Forms.Panel();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnSchliessen = new System.Windows.Forms.Button();
            this.pnlLog = new System.Windows.Forms.Panel();
            this.rtfLog = new System.Windows.Forms.RichTextBox();
            this.mnuRTF = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlFooter.SuspendLayout();
            this.pnlLog.SuspendLayout();
            this.mnuRTF.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlFooter
            // 
            this.pnlFooter.Controls.Add(this.btnSave);
            this.pnlFooter.Controls.Add(this.btnCopy);
            this.pnlFooter.Controls.Add(this.btnSchliessen);
            resources.ApplyResources(this.pnlFooter, "pnlFooter");
            this.pnlFooter.Name = "pnlFooter";
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCopy
            // 
            resources.ApplyResources(this.btnCopy, "btnCopy");
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnSchliessen
            // 
            this.btnSchliessen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnSchliessen, "btnSchliessen");
            this.btnSchliessen.Name = "btnSchliessen";
            this.btnSchliessen.UseVisualStyleBackColor = true;
            // 
            // pnlLog
            // 
            this.pnlLog.Controls.Add(this.rtfLog);
            resources.ApplyResources(this.pnlLog, "pnlLog");
            this.pnlLog.Name = "pnlLog";
            // 
            // rtfLog
            // 
            this.rtfLog.BackColor = System.Drawing.SystemColors.Window;
            this.rtfLog.ContextMenuStrip = this.mnuRTF;
            resources.ApplyResources(this.rtfLog, "rtfLog");
            this.rtfLog.Name = "rtfLog";
            this.rtfLog.ReadOnly = true;
            // 
            // mnuRTF
            // 
            this.mnuRTF.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCopy,
            this.mnuSeparator,
            this.mnuSelectAll});
            this.mnuRTF.Name = "mnuRTF";
            resources.ApplyResources(this.mnuRTF, "mnuRTF");
            this.mnuRTF.Opening += new System.ComponentModel.CancelEventHandler(this.mnuRTF_Opening);
            // 
            // mnuCopy
            // 
            this.mnuCopy.Name = "mnuCopy";
            resources.ApplyResources(this.mnuCopy, "mnuCopy");
            this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
            // 
            // mnuSeparator
            // 
            this.mnuSeparator.Name = "mnuSeparator";
            resources.ApplyResources(this.mnuSeparator, "mnuSeparator");
            // 
            // mnuSelectAll
            // 
            this.mnuSelectAll.Name = "mnuSelectAll";
            resources.ApplyResources(this.mnuSelectAll, "mnuSelectAll");
            this.mnuSelectAll.Click += new System.EventHandler(this.mnuSelectAll_Click);
            // 
            // LogViewerForm
            // 
            this.AcceptButton = this.btnSchliessen;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnSchliessen;
            this.Controls.Add(this.pnlLog);
            this.Controls.Add(this.pnlFooter);
            this.Name = "LogViewerForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LogViewerForm_FormClosing);
            this.pnlFooter.ResumeLayout(false);
            this.pnlLog.ResumeLayout(false);
            this.mnuRTF.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
