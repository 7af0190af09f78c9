/*
 * Shows a license file as a tree: a root node captioned with the file name and one child per
 * license, ordered by application, module and version. Each node gets one of two image-list icons,
 * and a license gets ICON_VALID only when both it and the file apply.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ValvoZa.Mind.Licensing;

namespace ValvoZa.Mind {
	public partial class ShowLicenseForm : Form {
		private const int ICON_INVALID = 0;
		private const int ICON_VALID = 1;

		#region Konstruktor, Dispose

		private ShowLicenseForm() {
			InitializeComponent();
		}

		public ShowLicenseForm(LicenseFile lf, string Filename) : this() {
			TreeNode tnBase = CreateLockableNode(lf, Filename, true);

			this.tv.Nodes.Add(tnBase);

			foreach (LicenseType lic in lf.License.OrderBy(l => l.Application).ThenBy(l => l.Module).ThenBy(l => l.Version))
				tnBase.Nodes.Add(CreateLicenseNode(lic, lf.Applies));

			this.tv.ExpandAll();
		}

		private static TreeNode CreateLockableNode(Lockable l, string caption, bool baseApplies) {
			// The root passes true as the parent flag, so its icon depends on the file alone.
			int iconIndex = baseApplies && l.Applies ? ICON_VALID : ICON_INVALID;
			return new TreeNode(caption, iconIndex, iconIndex);
		}

		private static TreeNode CreateLicenseNode(LicenseType license, bool baseApplies) {
			string sApplicationAndModule = ((license.Application ?? String.Empty) + (String.IsNullOrEmpty(license.Module) ? "" : " " + license.Module));
			// A negative count shows the captionUnlimited resource text instead of a number.
			// Example: application "App", no module, version 2 and count 5 give "App 2 x 5".
			string sMaxUser = license.Count >= 0 ? license.Count.ToString() : Properties.Resources.captionUnlimited;
			string sLicenseText = String.Format(CultureInfo.CurrentCulture, "{0} {1} x {2}", sApplicationAndModule, license.Version, sMaxUser);

			return CreateLockableNode(license, sLicenseText, baseApplies);
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowLicenseForm));
			this.tv = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// tv
			// 
			resources.ApplyResources(this.tv, "tv");
			this.tv.ImageList = this.imageList1;
			this.tv.Name = "tv";
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "status_unknown.png");
			this.imageList1.Images.SetKeyName(1, "ok.png");
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tv);
			this.MinimizeBox = false;
			this.Name = "ShowLicenseForm";
			this.ResumeLayout(false);
		}
		#endregion
	}

}
