namespace ValvoZa.Mind.Forms
{
	partial class ConfigureLicenseForm
	{
		/// <summary>Required designer variable.</summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>Clean up any resources being used.</summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureLicenseForm));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpMachine = new System.Windows.Forms.GroupBox();
			this.btnRemoveMachine = new System.Windows.Forms.Button();
			this.btnChoosePathMachine = new System.Windows.Forms.Button();
			this.lstMachine = new System.Windows.Forms.ListView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.btnElevate = new System.Windows.Forms.Button();
			this.grpUser = new System.Windows.Forms.GroupBox();
			this.btnRemoveUser = new System.Windows.Forms.Button();
			this.btnChoosePathUser = new System.Windows.Forms.Button();
			this.lstUser = new System.Windows.Forms.ListView();
			this.btnAddMachine = new System.Windows.Forms.Button();
			this.btnAddUser = new System.Windows.Forms.Button();
			this.txtPath = new System.Windows.Forms.TextBox();
			this.lblPath = new System.Windows.Forms.Label();
			this.btnSaveLicenseInfo = new System.Windows.Forms.Button();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabLicenseFiles = new System.Windows.Forms.TabPage();
			this.tabLicenseServers = new System.Windows.Forms.TabPage();
			this.grpServerMachine = new System.Windows.Forms.GroupBox();
			this.lstServerMachine = new System.Windows.Forms.ListView();
			this.grpServerUser = new System.Windows.Forms.GroupBox();
			this.lstServerUser = new System.Windows.Forms.ListView();
			this.btnRemoveServer = new System.Windows.Forms.Button();
			this.chkServerMachine = new System.Windows.Forms.CheckBox();
			this.chkServerUser = new System.Windows.Forms.CheckBox();
			this.btnTestServer = new System.Windows.Forms.Button();
			this.btnAddServer = new System.Windows.Forms.Button();
			this.txtServerURL = new System.Windows.Forms.TextBox();
			this.lblServerURL = new System.Windows.Forms.Label();
			this.txtServerName = new System.Windows.Forms.TextBox();
			this.lblServerName = new System.Windows.Forms.Label();
			this.grpMachine.SuspendLayout();
			this.grpUser.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabLicenseFiles.SuspendLayout();
			this.tabLicenseServers.SuspendLayout();
			this.grpServerMachine.SuspendLayout();
			this.grpServerUser.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// grpMachine
			// 
			this.grpMachine.Controls.Add(this.btnRemoveMachine);
			this.grpMachine.Controls.Add(this.btnChoosePathMachine);
			this.grpMachine.Controls.Add(this.lstMachine);
			resources.ApplyResources(this.grpMachine, "grpMachine");
			this.grpMachine.Name = "grpMachine";
			this.grpMachine.TabStop = false;
			// 
			// btnRemoveMachine
			// 
			resources.ApplyResources(this.btnRemoveMachine, "btnRemoveMachine");
			this.btnRemoveMachine.Name = "btnRemoveMachine";
			this.btnRemoveMachine.UseVisualStyleBackColor = true;
			this.btnRemoveMachine.Click += new System.EventHandler(this.btnRemoveMachine_Click);
			// 
			// btnChoosePathMachine
			// 
			resources.ApplyResources(this.btnChoosePathMachine, "btnChoosePathMachine");
			this.btnChoosePathMachine.Name = "btnChoosePathMachine";
			this.btnChoosePathMachine.UseVisualStyleBackColor = true;
			this.btnChoosePathMachine.Click += new System.EventHandler(this.btnChoosePathMachine_Click);
			// 
			// lstMachine
			// 
			this.lstMachine.AllowDrop = true;
			this.lstMachine.FullRowSelect = true;
			this.lstMachine.GridLines = true;
			this.lstMachine.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lstMachine.HideSelection = false;
			resources.ApplyResources(this.lstMachine, "lstMachine");
			this.lstMachine.Name = "lstMachine";
			this.lstMachine.ShowItemToolTips = true;
			this.lstMachine.SmallImageList = this.imageList1;
			this.lstMachine.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lstMachine.UseCompatibleStateImageBehavior = false;
			this.lstMachine.View = System.Windows.Forms.View.Details;
			this.lstMachine.SelectedIndexChanged += new System.EventHandler(this.lstMachine_SelectedIndexChanged);
			this.lstMachine.DragDrop += new System.Windows.Forms.DragEventHandler(this.lstMachine_DragDrop);
			this.lstMachine.DragEnter += new System.Windows.Forms.DragEventHandler(this.lstMachine_DragEnter);
			this.lstMachine.DoubleClick += new System.EventHandler(this.lstMachine_DoubleClick);
			this.lstMachine.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstMachine_KeyUp);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "cancel.png");
			this.imageList1.Images.SetKeyName(1, "file_broken.png");
			this.imageList1.Images.SetKeyName(2, "status_unknown.png");
			this.imageList1.Images.SetKeyName(3, "ok.png");
			// 
			// btnElevate
			// 
			resources.ApplyResources(this.btnElevate, "btnElevate");
			this.btnElevate.Name = "btnElevate";
			this.btnElevate.UseVisualStyleBackColor = true;
			this.btnElevate.Click += new System.EventHandler(this.btnElevate_Click);
			// 
			// grpUser
			// 
			this.grpUser.Controls.Add(this.btnRemoveUser);
			this.grpUser.Controls.Add(this.btnChoosePathUser);
			this.grpUser.Controls.Add(this.lstUser);
			resources.ApplyResources(this.grpUser, "grpUser");
			this.grpUser.Name = "grpUser";
			this.grpUser.TabStop = false;
			// 
			// btnRemoveUser
			// 
			resources.ApplyResources(this.btnRemoveUser, "btnRemoveUser");
			this.btnRemoveUser.Name = "btnRemoveUser";
			this.btnRemoveUser.UseVisualStyleBackColor = true;
			this.btnRemoveUser.Click += new System.EventHandler(this.btnRemoveUser_Click);
			// 
			// btnChoosePathUser
			// 
			resources.ApplyResources(this.btnChoosePathUser, "btnChoosePathUser");
			this.btnChoosePathUser.Name = "btnChoosePathUser";
			this.btnChoosePathUser.UseVisualStyleBackColor = true;
			this.btnChoosePathUser.Click += new System.EventHandler(this.btnChoosePathUser_Click);
			// 
			// lstUser
			// 
			this.lstUser.AllowDrop = true;
			this.lstUser.FullRowSelect = true;
			this.lstUser.GridLines = true;
			this.lstUser.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lstUser.HideSelection = false;
			resources.ApplyResources(this.lstUser, "lstUser");
			this.lstUser.Name = "lstUser";
			this.lstUser.ShowItemToolTips = true;
			this.lstUser.SmallImageList = this.imageList1;
			this.lstUser.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lstUser.UseCompatibleStateImageBehavior = false;
			this.lstUser.View = System.Windows.Forms.View.Details;
			this.lstUser.SelectedIndexChanged += new System.EventHandler(this.lstUser_SelectedIndexChanged);
			this.lstUser.DragDrop += new System.Windows.Forms.DragEventHandler(this.lstUser_DragDrop);
			this.lstUser.DragEnter += new System.Windows.Forms.DragEventHandler(this.lstUser_DragEnter);
			this.lstUser.DoubleClick += new System.EventHandler(this.lstUser_DoubleClick);
			this.lstUser.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstUser_KeyUp);
			// 
			// btnAddMachine
			// 
			resources.ApplyResources(this.btnAddMachine, "btnAddMachine");
			this.btnAddMachine.Name = "btnAddMachine";
			this.btnAddMachine.UseVisualStyleBackColor = true;
			this.btnAddMachine.Click += new System.EventHandler(this.btnAddMachine_Click);
			// 
			// btnAddUser
			// 
			resources.ApplyResources(this.btnAddUser, "btnAddUser");
			this.btnAddUser.Name = "btnAddUser";
			this.btnAddUser.UseVisualStyleBackColor = true;
			this.btnAddUser.Click += new System.EventHandler(this.btnAddUser_Click);
			// 
			// txtPath
			// 
			resources.ApplyResources(this.txtPath, "txtPath");
			this.txtPath.Name = "txtPath";
			this.txtPath.TextChanged += new System.EventHandler(this.txtPath_TextChanged);
			this.txtPath.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtPath_KeyUp);
			// 
			// lblPath
			// 
			resources.ApplyResources(this.lblPath, "lblPath");
			this.lblPath.Name = "lblPath";
			// 
			// btnSaveLicenseInfo
			// 
			resources.ApplyResources(this.btnSaveLicenseInfo, "btnSaveLicenseInfo");
			this.btnSaveLicenseInfo.Name = "btnSaveLicenseInfo";
			this.btnSaveLicenseInfo.UseVisualStyleBackColor = true;
			this.btnSaveLicenseInfo.Click += new System.EventHandler(this.btnSaveLicenseInfo_Click);
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabLicenseFiles);
			this.tabControl.Controls.Add(this.tabLicenseServers);
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// tabLicenseFiles
			// 
			this.tabLicenseFiles.BackColor = System.Drawing.SystemColors.Control;
			this.tabLicenseFiles.Controls.Add(this.grpMachine);
			this.tabLicenseFiles.Controls.Add(this.grpUser);
			this.tabLicenseFiles.Controls.Add(this.btnAddMachine);
			this.tabLicenseFiles.Controls.Add(this.lblPath);
			this.tabLicenseFiles.Controls.Add(this.btnAddUser);
			this.tabLicenseFiles.Controls.Add(this.txtPath);
			resources.ApplyResources(this.tabLicenseFiles, "tabLicenseFiles");
			this.tabLicenseFiles.Name = "tabLicenseFiles";
			// 
			// tabLicenseServers
			// 
			this.tabLicenseServers.BackColor = System.Drawing.SystemColors.Control;
			this.tabLicenseServers.Controls.Add(this.grpServerMachine);
			this.tabLicenseServers.Controls.Add(this.grpServerUser);
			this.tabLicenseServers.Controls.Add(this.btnRemoveServer);
			this.tabLicenseServers.Controls.Add(this.chkServerMachine);
			this.tabLicenseServers.Controls.Add(this.chkServerUser);
			this.tabLicenseServers.Controls.Add(this.btnTestServer);
			this.tabLicenseServers.Controls.Add(this.btnAddServer);
			this.tabLicenseServers.Controls.Add(this.txtServerURL);
			this.tabLicenseServers.Controls.Add(this.lblServerURL);
			this.tabLicenseServers.Controls.Add(this.txtServerName);
			this.tabLicenseServers.Controls.Add(this.lblServerName);
			resources.ApplyResources(this.tabLicenseServers, "tabLicenseServers");
			this.tabLicenseServers.Name = "tabLicenseServers";
			// 
			// grpServerMachine
			// 
			this.grpServerMachine.Controls.Add(this.lstServerMachine);
			resources.ApplyResources(this.grpServerMachine, "grpServerMachine");
			this.grpServerMachine.Name = "grpServerMachine";
			this.grpServerMachine.TabStop = false;
			// 
			// lstServerMachine
			// 
			this.lstServerMachine.AllowDrop = true;
			this.lstServerMachine.FullRowSelect = true;
			this.lstServerMachine.GridLines = true;
			this.lstServerMachine.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lstServerMachine.HideSelection = false;
			resources.ApplyResources(this.lstServerMachine, "lstServerMachine");
			this.lstServerMachine.Name = "lstServerMachine";
			this.lstServerMachine.ShowItemToolTips = true;
			this.lstServerMachine.SmallImageList = this.imageList1;
			this.lstServerMachine.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lstServerMachine.UseCompatibleStateImageBehavior = false;
			this.lstServerMachine.View = System.Windows.Forms.View.Details;
			this.lstServerMachine.SelectedIndexChanged += new System.EventHandler(this.lstServerMachine_SelectedIndexChanged);
			this.lstServerMachine.DoubleClick += new System.EventHandler(this.lstServerMachine_DoubleClick);
			this.lstServerMachine.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstServerMachine_KeyUp);
			// 
			// grpServerUser
			// 
			this.grpServerUser.Controls.Add(this.lstServerUser);
			resources.ApplyResources(this.grpServerUser, "grpServerUser");
			this.grpServerUser.Name = "grpServerUser";
			this.grpServerUser.TabStop = false;
			// 
			// lstServerUser
			// 
			this.lstServerUser.AllowDrop = true;
			this.lstServerUser.FullRowSelect = true;
			this.lstServerUser.GridLines = true;
			this.lstServerUser.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lstServerUser.HideSelection = false;
			resources.ApplyResources(this.lstServerUser, "lstServerUser");
			this.lstServerUser.Name = "lstServerUser";
			this.lstServerUser.ShowItemToolTips = true;
			this.lstServerUser.SmallImageList = this.imageList1;
			this.lstServerUser.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lstServerUser.UseCompatibleStateImageBehavior = false;
			this.lstServerUser.View = System.Windows.Forms.View.Details;
			this.lstServerUser.SelectedIndexChanged += new System.EventHandler(this.lstServerUser_SelectedIndexChanged);
			this.lstServerUser.DoubleClick += new System.EventHandler(this.lstServerUser_DoubleClick);
			this.lstServerUser.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstServerUser_KeyUp);
			// 
			// btnRemoveServer
			// 
			resources.ApplyResources(this.btnRemoveServer, "btnRemoveServer");
			this.btnRemoveServer.Name = "btnRemoveServer";
			this.btnRemoveServer.UseVisualStyleBackColor = true;
			this.btnRemoveServer.Click += new System.EventHandler(this.btnRemoveServer_Click);
			// 
			// chkServerMachine
			// 
			resources.ApplyResources(this.chkServerMachine, "chkServerMachine");
			this.chkServerMachine.Name = "chkServerMachine";
			this.chkServerMachine.UseVisualStyleBackColor = true;
			this.chkServerMachine.CheckedChanged += new System.EventHandler(this.chkServerMachine_CheckedChanged);
			// 
			// chkServerUser
			// 
			resources.ApplyResources(this.chkServerUser, "chkServerUser");
			this.chkServerUser.Name = "chkServerUser";
			this.chkServerUser.UseVisualStyleBackColor = true;
			this.chkServerUser.CheckedChanged += new System.EventHandler(this.chkServerUser_CheckedChanged);
			// 
			// btnTestServer
			// 
			resources.ApplyResources(this.btnTestServer, "btnTestServer");
			this.btnTestServer.Name = "btnTestServer";
			this.btnTestServer.UseVisualStyleBackColor = true;
			this.btnTestServer.Click += new System.EventHandler(this.btnTestServer_Click);
			// 
			// btnAddServer
			// 
			resources.ApplyResources(this.btnAddServer, "btnAddServer");
			this.btnAddServer.Name = "btnAddServer";
			this.btnAddServer.UseVisualStyleBackColor = true;
			this.btnAddServer.Click += new System.EventHandler(this.btnAddServer_Click);
			// 
			// txtServerURL
			// 
			resources.ApplyResources(this.txtServerURL, "txtServerURL");
			this.txtServerURL.Name = "txtServerURL";
			this.txtServerURL.TextChanged += new System.EventHandler(this.txtServerURL_TextChanged);
			this.txtServerURL.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtServerURL_KeyUp);
			// 
			// lblServerURL
			// 
			resources.ApplyResources(this.lblServerURL, "lblServerURL");
			this.lblServerURL.Name = "lblServerURL";
			// 
			// txtServerName
			// 
			resources.ApplyResources(this.txtServerName, "txtServerName");
			this.txtServerName.Name = "txtServerName";
			this.txtServerName.TextChanged += new System.EventHandler(this.txtServerName_TextChanged);
			this.txtServerName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtServerName_KeyUp);
			// 
			// lblServerName
			// 
			resources.ApplyResources(this.lblServerName, "lblServerName");
			this.lblServerName.Name = "lblServerName";
			// 
			// ConfigureLicenseForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnElevate);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.btnSaveLicenseInfo);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "ConfigureLicenseForm";
			this.Shown += new System.EventHandler(this.ConfigureLicenseForm_Shown);
			this.grpMachine.ResumeLayout(false);
			this.grpUser.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tabLicenseFiles.ResumeLayout(false);
			this.tabLicenseFiles.PerformLayout();
			this.tabLicenseServers.ResumeLayout(false);
			this.tabLicenseServers.PerformLayout();
			this.grpServerMachine.ResumeLayout(false);
			this.grpServerUser.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnAddUser;
		private System.Windows.Forms.TextBox txtPath;
		private System.Windows.Forms.Label lblPath;
		private System.Windows.Forms.ListView lstUser;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Button btnSaveLicenseInfo;
		private System.Windows.Forms.Button btnAddMachine;
		private System.Windows.Forms.GroupBox grpMachine;
		private System.Windows.Forms.Button btnRemoveMachine;
		private System.Windows.Forms.Button btnChoosePathMachine;
		private System.Windows.Forms.ListView lstMachine;
		private System.Windows.Forms.GroupBox grpUser;
		private System.Windows.Forms.Button btnRemoveUser;
		private System.Windows.Forms.Button btnChoosePathUser;
		private System.Windows.Forms.Button btnElevate;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabLicenseFiles;
		private System.Windows.Forms.TabPage tabLicenseServers;
		private System.Windows.Forms.TextBox txtServerURL;
		private System.Windows.Forms.Label lblServerURL;
		private System.Windows.Forms.TextBox txtServerName;
		private System.Windows.Forms.Label lblServerName;
		private System.Windows.Forms.GroupBox grpServerMachine;
		private System.Windows.Forms.ListView lstServerMachine;
		private System.Windows.Forms.GroupBox grpServerUser;
		private System.Windows.Forms.ListView lstServerUser;
		private System.Windows.Forms.Button btnRemoveServer;
		private System.Windows.Forms.CheckBox chkServerMachine;
		private System.Windows.Forms.CheckBox chkServerUser;
		private System.Windows.Forms.Button btnTestServer;
		private System.Windows.Forms.Button btnAddServer;
	}
}
