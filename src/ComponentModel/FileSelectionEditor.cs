/*
 * Lets a property grid edit a file path string through a modal open-file dialog. GetEditStyle asks
 * the grid for a dialog button, and EditValue opens the dialog at the current path and returns
 * either the chosen file or the unchanged value.
 */
namespace ValvoZa.Mind.ComponentModel {
	using System;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using System.ComponentModel;
	using System.ComponentModel.Design;
    using System.IO;
    using System.Security.Permissions;

    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class FileSelectionEditor : UITypeEditor {
		
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			using (OpenFileDialog ofd = new OpenFileDialog()) {
                ofd.Filter = Properties.Resources.filterAllFiles;
                string sFile = (value as string);
                if (!string.IsNullOrEmpty(sFile))
                {
                    ofd.FileName = Path.GetFileName(sFile);
                    // GetFullPath first resolves a relative value against the current directory,
                    // so "data\a.txt" opens the full data folder with a.txt preselected.
                    ofd.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(sFile));
                }
                else
                {
                    ofd.FileName = "";
                    ofd.InitialDirectory = "";
                }
                // On Cancel, the incoming value is returned as it was, including empty or
                // non-string values.
                if (ofd.ShowDialog() == DialogResult.OK)
					value = ofd.FileName;
				return value;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.Modal;
		}
	}
}
