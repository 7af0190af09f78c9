/*
 * Lets the user review and edit which license files and license server URLs are configured for the
 * current user and for the machine. The constructor loads the stored lists from
 * ModuleConfiguration, and btnOK_Click writes them back. Each list item's text is the path or URL
 * itself. File items get an icon from reading and verifying the file, and server items get one
 * from an optional check function. Without administrative rights the machine-side controls are
 * disabled, and btnElevate restarts the program with the runas verb. CheckEnable recomputes button
 * states after text, checkbox and selection changes, and a NonUserChangeBlocker keeps the server
 * edit handlers from triggering each other.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using ValvoZa.Mind.Licensing;
using Resources = ValvoZa.Mind.Properties.Resources;
// ReSharper disable LocalizableElement

namespace ValvoZa.Mind.Forms
{
	public partial class ConfigureLicenseForm : Form
	{
		/// <summary>
		/// Indices into imageList1, whose keys the designer sets in this order: 0 cancel.png, 1
		/// file_broken.png, 2 status_unknown.png, 3 ok.png. All four list views share that image
		/// list, so file and server items use the same constants.
		/// </summary>
		private const int ICON_BROKEN = 1;
		private const int ICON_INVALID_OR_MISSING = 0;
		private const int ICON_UNKNOWN = 2;
		private const int ICON_VALID = 3;

		#region «Data members»

		/// <summary>Machine lizenzen Einstellungen sind nur zu ändern, wenn administrative Rechte vorhanden sind</summary>
		private readonly bool CanSaveMachinePath;

		/// <summary>
		/// True when a server check function is available. It gates btnTestServer, double-click
		/// testing, and whether new server items get the unknown icon and the test tooltip.
		/// </summary>
		private readonly bool CanTestServer;

		/// <summary>
		/// Given a URL, its boolean result picks the success or failure message in
		/// btnTestServer_Click and the ok or cancel icon in TestSelectedServer. It is only invoked
		/// when CanTestServer is true.
		/// </summary>
		private readonly Func<string, bool> funcCheckLicenseServers;

		#endregion «Data members»

		#region «Constructors»

		/// <summary>
		/// Passes null, so the check function comes from
		/// ModuleConfiguration.CheckLicenseServersFunction.
		/// </summary>
		public ConfigureLicenseForm()
			: this(null)
		{
		}

		/// <summary>
		/// Shared by the server list selection handlers, EditCurrentServerEntry and
		/// txtServerName_TextChanged. Handlers that test IsUserChange skip their follow-up work
		/// while the form itself changes controls inside a NonUserChange scope.
		/// </summary>
		private readonly NonUserChangeBlocker userChange = new NonUserChangeBlocker();

		/// <summary>Initializes a new instance of the <see cref="ConfigureLicenseForm"/> class.</summary>
		public ConfigureLicenseForm(Func<string, bool> funcCheckLicenseServers)
		{
			InitializeComponent();

			// Each list has a single column; its header is hidden by the designer, and width -2
			// lets WinForms size it automatically.
			lstUser.Columns.Add("Path", -2, HorizontalAlignment.Left);
			lstMachine.Columns.Add("Path", -2, HorizontalAlignment.Left);

			lstServerUser.Columns.Add("URL", -2, HorizontalAlignment.Left);
			lstServerMachine.Columns.Add("URL", -2, HorizontalAlignment.Left);

			// Evaluated once, since the field is readonly. Gaining rights requires the elevated
			// restart through btnElevate.
			CanSaveMachinePath = Functions.HasAdministrativeRights();

			// A null argument falls back to the module-wide check function; if that is also null,
			// testing is disabled and server items get no icon. Set before the stored URLs are
			// added, so they get their icon.
			this.funcCheckLicenseServers = funcCheckLicenseServers ?? ModuleConfiguration.CheckLicenseServersFunction;
			CanTestServer = this.funcCheckLicenseServers != null;

			// Stored entries go through AddPath and AddUrl, so duplicates in the configuration
			// collapse to one item. Each file is opened and verified here, before the form is
			// shown.
			foreach (var sFile in ModuleConfiguration.GetLicenseFilesForUser())
			{
				AddPath(sFile, lstUser);
			}

			foreach (var sFile in ModuleConfiguration.GetLicenseFilesForMachine())
			{
				AddPath(sFile, lstMachine);
			}

			foreach (var sUrl in ModuleConfiguration.GetLicenseServersForUser())
			{
				AddUrl(sUrl, lstServerUser);
			}

			foreach (var sUrl in ModuleConfiguration.GetLicenseServersForMachine())
			{
				AddUrl(sUrl, lstServerMachine);
			}

			// Without rights the machine lists still show their stored entries. The buttons for
			// them are disabled, and btnElevate gets the elevation shield icon.
			btnElevate.Visible = !CanSaveMachinePath;

			if (!CanSaveMachinePath)
			{
				btnChoosePathMachine.Enabled = false;
				btnRemoveMachine.Enabled = false;
				chkServerMachine.Enabled = false;
				Win32NativeMethods.ShowElevationIcon(btnElevate, true);
			}

			// btnTestServer_Click checks CanTestServer again, so the handler does nothing even if
			// the button is enabled some other way.
			btnTestServer.Enabled = CanTestServer;
		}

		#endregion «Constructors»

		/// <summary>
		/// Adds a path once and picks its icon from what reading yields. A missing file gets
		/// ICON_INVALID_OR_MISSING. A file that throws, or that ReadFromStream returns null for,
		/// gets ICON_BROKEN. A parsed license gets ICON_UNKNOWN, or ICON_VALID if Applies is true.
		/// </summary>
		private static void AddPath(string sFile, ListView view)
		{
			// Exact, case-sensitive comparison of item text, so "C:\a.lic" and "c:\a.lic" become
			// two items.
			if (!view.Items.Cast<ListViewItem>().Where(i => i.Text == sFile).Any())
			{
				int imageIndex = ICON_INVALID_OR_MISSING;
				if (File.Exists(sFile))
				{
					// Set before reading so that a file that can't be opened or read is listed as
					// broken.
					imageIndex = ICON_BROKEN;

					try
					{
						using (FileStream stream = File.OpenRead(sFile))
						{
							// The embedded public key is passed for verification; a null result
							// leaves the item marked broken.
							var licenseFile = LicenseFile.ReadFromStream(stream, Resources.publickey);

							if (licenseFile != null)
							{
								imageIndex = ICON_UNKNOWN;

								if (licenseFile.Applies)
								{
									imageIndex = ICON_VALID;
								}
							}
						}
					}
					catch (Exception)
					{
						// listed as broken
					}
				}

				// The lists sort ascending, so the new item lands in text order rather than at the
				// end.
				var itm = new ListViewItem(sFile, imageIndex);

				view.Items.Add(itm);

				itm.ToolTipText = Resources.tooltipDoubleClickToShowLicense;
			}
		}

		/// <summary>
		/// Every file chosen in the multi-select dialog goes through AddPath, so duplicates are
		/// skipped and each file is verified. Cancelling adds nothing.
		/// </summary>
		private static void ChoosePathAndAddToListView(ListView view)
		{
			try
			{
				using (OpenFileDialog diag = new OpenFileDialog())
				{
					diag.Filter = Resources.filterLicenseFile;
					diag.FilterIndex = 1;
					diag.Multiselect = true;

					if (diag.ShowDialog() == DialogResult.OK)
					{
						foreach (var file in diag.FileNames)
						{
							AddPath(file, view);
						}
					}
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		/// <summary>
		/// Exact, case-sensitive match; used for URLs and by CheckEnable.
		/// </summary>
		private static bool ListViewContains(ListView lv, string value)
		{
			return lv.Items.Cast<ListViewItem>().Where(lvi => lvi.Text == value).Any();
		}

		private static void RemoveSelectedItems(ListView view)
		{
			try
			{
				// The selection is copied first, because removing items while iterating
				// SelectedItems would change the collection being walked.
				List<ListViewItem> items = new List<ListViewItem>(view.SelectedItems.Cast<ListViewItem>());

				foreach (var itm in items)
				{
					view.Items.Remove(itm);
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		/// <summary>
		/// Only the first selected item is shown, and its file is read again from disk. A missing
		/// or unreadable file ends in ShowError, while a null parse shows nothing.
		/// </summary>
		private static void ShowSelectedLicenseFileDetails(ListView lv)
		{
			try
			{
				var itm = lv.SelectedItems.OfType<ListViewItem>().FirstOrDefault();

				if (itm != null)
				{
					var sFile = itm.Text;
					LicenseFile licenseFile;

					using (FileStream stream = File.OpenRead(sFile))
					{
						licenseFile = LicenseFile.ReadFromStream(stream, Resources.publickey);
					}

					if (licenseFile != null)
					{
						using (ShowLicenseForm diag = new ShowLicenseForm(licenseFile, sFile))
						{
							diag.ShowDialog();
						}
					}
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void AddFilePathToListview(ListView view)
		{
			try
			{
				// Only a non-empty path is added, then the box is cleared; a file that can't be
				// read is listed as broken.
				if (txtPath.Text.Length > 0)
				{
					AddPath(txtPath.Text, view);
					txtPath.Text = null;
				}
				// Focus returns to the path box even when nothing was added, so Enter can be
				// pressed again.
				txtPath.Focus();
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		/// <summary>
		/// Duplicate URLs in the same list are skipped. Without a check function the item gets no
		/// image or tooltip, since it cannot be tested.
		/// </summary>
		private void AddUrl(string sUrl, ListView view)
		{
			if (!ListViewContains(view, sUrl))
			{
				ListViewItem view_item;

				if (CanTestServer)
				{
					view_item = new ListViewItem(sUrl, ICON_UNKNOWN);
					view_item.ToolTipText = Resources.tooltipDoubleClickToTestServer;
				}
				else
				{
					view_item = new ListViewItem(sUrl);
				}

				view.Items.Add(view_item);
			}
		}

		/// <summary>
		/// Unlike the path box, the URL box is not cleared, so btnAddServer can add the same text
		/// to both lists in one click. Focus then moves to the name box.
		/// </summary>
		private void AddUrlToListview(ListView view)
		{
			try
			{
				if (txtServerURL.Text.Length > 0)
				{
					AddUrl(txtServerURL.Text, view);
				}

				txtServerName.Focus();
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void btnAddMachine_Click(object sender, EventArgs e)
		{
			try
			{
				AddFilePathToListview(lstMachine);
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void btnAddServer_Click(object sender, EventArgs e)
		{
			try
			{
				// Each checked list receives the URL independently, and duplicates are skipped per
				// list. The machine list also requires administrative rights.
				if (chkServerMachine.Checked && CanSaveMachinePath)
				{
					AddUrlToListview(lstServerMachine);
				}

				if (chkServerUser.Checked)
				{
					AddUrlToListview(lstServerUser);
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void btnAddUser_Click(object sender, EventArgs e)
		{
			try
			{
				AddFilePathToListview(lstUser);
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void btnChoosePathMachine_Click(object sender, EventArgs e)
		{
			try
			{
				ChoosePathAndAddToListView(lstMachine);
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void btnChoosePathUser_Click(object sender, EventArgs e)
		{
			try
			{
				ChoosePathAndAddToListView(lstUser);
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void btnElevate_Click(object sender, EventArgs e)
		{
			try
			{
				var args = Environment.GetCommandLineArgs();

				// Use the same args [Skip 1] and also elevate to Administrator.
				ProcessStartInfo p = new ProcessStartInfo();
				p.Verb = "runas";
				// args[0] is the running program; any further arguments are passed on joined by
				// spaces.
				p.FileName = args[0];

				if (args.Length > 1)
				{
					p.Arguments = String.Join(" ", args.Skip(1).ToArray());
				}

				try
				{
					Process.Start(p); // Start the new process
					// Reached only if Process.Start did not throw; this instance then exits so the
					// elevated one takes over.
					Application.Exit(); // Close this one after successful elevation
				}
				catch (System.ComponentModel.Win32Exception exc)
				{
					// 1223: the user declined the elevation
					if (exc.NativeErrorCode != 1223)
					{
						throw;
					}
				}
            }
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				// These LINQ queries run over Items only when the Set methods enumerate them. The
				// dialog closes only if both Set calls succeed; an exception keeps it open.
				var userPaths = from ListViewItem item in lstUser.Items select item.Text;

				var userUrls = from ListViewItem item in lstServerUser.Items select item.Text;

				IEnumerable<string> machinePaths, machineUrls;
				if (CanSaveMachinePath)
				{
					machinePaths = from ListViewItem item in lstMachine.Items select item.Text;

					machineUrls = from ListViewItem item in lstServerMachine.Items select item.Text;
				}
				else
				{
					// Values can only be changed with administrative privileges
					machinePaths = null;
					machineUrls = null;
				}

				ModuleConfiguration.SetLicenseFiles(userPaths, machinePaths);
				ModuleConfiguration.SetLicenseServers(userUrls, machineUrls);

				Close();
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void btnRemoveMachine_Click(object sender, EventArgs e)
		{
			try
			{
				RemoveSelectedItems(lstMachine);
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void btnRemoveServer_Click(object sender, EventArgs e)
		{
			try
			{
				// Removes the selection from both server lists. A user click in one list clears
				// the other's selection, so usually only one of them has items selected.
				RemoveSelectedItems(lstServerUser);
				RemoveSelectedItems(lstServerMachine);
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void btnRemoveUser_Click(object sender, EventArgs e)
		{
			try
			{
				RemoveSelectedItems(lstUser);
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void btnSaveLicenseInfo_Click(object sender, EventArgs e)
		{
			try
			{
				var licinfo = new LicenseInfo();
				licinfo.CreateFromCurrentComputer();

				using (SaveFileDialog diag = new SaveFileDialog())
				{
					diag.Filter = Resources.filterXMLFile;
					diag.FilterIndex = 1;
					// If ComputerName is empty, FirstOrDefault gives null and the suggested name
					// becomes "LicenseInfo-.xml". With "PC01" it is "LicenseInfo-PC01.xml".
					string computerName = licinfo.ComputerName.FirstOrDefault();
					diag.FileName = "LicenseInfo-" + computerName + ".xml";

					if (diag.ShowDialog() == DialogResult.OK)
					{
						XmlSerializer ser = new XmlSerializer(typeof(LicenseInfo));

						// File.Create replaces an existing file of that name before the XML is
						// written.
						using (FileStream stream = File.Create(diag.FileName))
						{
							ser.Serialize(stream, licinfo);
						}
					}
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void btnTestServer_Click(object sender, EventArgs e)
		{
			// The text is read outside try so the failure message can name the server. The URL box
			// is tested, not a list item, and an empty box does nothing.
			var sServer = this.txtServerURL.Text;

			try
			{
				if (CanTestServer && sServer.Length > 0)
				{
					if (funcCheckLicenseServers(sServer))
					{
						Functions.ShowMessageBox(
							string.Format(Resources.msgServerTestSuccessful, sServer),
							MessageBoxIcon.Asterisk);
					}
					else
					{
						Functions.ShowMessageBox(
							string.Format(Resources.msgServerTestFailed, sServer),
							MessageBoxIcon.Error);
					}
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(string.Format(Resources.msgServerTestFailed, sServer), exc);
			}
		}

		/// <summary>
		/// Add Server is enabled for a non-empty URL that is absent from every checked list. For
		/// example, a URL already in the machine list with both boxes checked leaves it disabled.
		/// With neither box checked, any non-empty URL enables it.
		/// </summary>
		private void CheckEnable()
		{
			try
			{
				var sPath = txtServerURL.Text;
				var enableAdd = sPath.Length > 0;

				if (enableAdd && chkServerMachine.Checked)
				{
					enableAdd = !ListViewContains(lstServerMachine, sPath);
				}

				if (enableAdd && chkServerUser.Checked)
				{
					enableAdd = !ListViewContains(lstServerUser, sPath);
				}

				btnAddServer.Enabled = enableAdd;

				btnAddUser.Enabled = txtPath.Text.Length > 0;
				// Adding and removing machine entries also requires administrative rights.
				btnAddMachine.Enabled = txtPath.Text.Length > 0 && CanSaveMachinePath;

				btnRemoveServer.Enabled = lstServerMachine.SelectedItems.Count > 0 || lstServerUser.SelectedItems.Count > 0;
				btnRemoveUser.Enabled = lstUser.SelectedItems.Count > 0;
				btnRemoveMachine.Enabled = lstMachine.SelectedItems.Count > 0 && CanSaveMachinePath;
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void ConfigureLicenseForm_Shown(object sender, EventArgs e)
		{
			try
			{
				FocusControlOnCurrentTab();
				CheckEnable();
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		/// <summary>
		/// Fills the edit area from the selected server, preferring the user list's selection. Each
		/// checkbox is set if its list contains the URL, so a URL present in both lists checks
		/// both.
		/// </summary>
		private void EditCurrentServerEntry()
		{
			using (userChange.NonUserChange())
			{
				var itmUser   = lstServerUser.SelectedItems.Cast<ListViewItem>().FirstOrDefault();
				var itmMachine = lstServerMachine.SelectedItems.Cast<ListViewItem>().FirstOrDefault();
				var itm = itmUser ?? itmMachine;
				if (itm != null)
				{
					var sUrl = itm.Text;
					var forUser = itmUser != null || ListViewContains(lstServerUser, sUrl);
					var forMachine = itmMachine != null || ListViewContains(lstServerMachine, sUrl);

					// Inside the non-user scope txtServerName_TextChanged returns early, so
					// clearing the name doesn't overwrite the URL set next. Setting the URL still
					// runs txtServerURL_TextChanged and CheckEnable.
					txtServerName.Text = null;
					txtServerURL.Text = sUrl;
					chkServerUser.Checked = forUser;
					chkServerMachine.Checked = forMachine;
				}
			}
		}

		/// <summary>
		/// On any other tab nothing is focused.
		/// </summary>
		private void FocusControlOnCurrentTab()
		{
			if (tabControl.SelectedTab == tabLicenseFiles)
			{
				txtPath.Focus();
			}
			else if (tabControl.SelectedTab == tabLicenseServers)
			{
				txtServerName.Focus();
			}
		}

		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				FocusControlOnCurrentTab();
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void TestSelectedServer(ListView lv)
		{
			try
			{
				var itm = lv.SelectedItems.OfType<ListViewItem>().FirstOrDefault();

				if (CanTestServer && itm != null)
				{
					var sServer = itm.Text;
					var isConnected = funcCheckLicenseServers(sServer);

					// The test result is kept only as the item's icon: ok when the check passed,
					// cancel otherwise.
					itm.ImageIndex = isConnected ? ICON_VALID : ICON_INVALID_OR_MISSING;
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void chkServerMachine_CheckedChanged(object sender, EventArgs e)
		{
			CheckEnable();
		}

		private void chkServerUser_CheckedChanged(object sender, EventArgs e)
		{
			CheckEnable();
		}

		private void lstMachine_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				ShowSelectedLicenseFileDetails(lstMachine);
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstMachine_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				// The Delete key removes machine files only with administrative rights;
				// lstUser_KeyUp has no such check.
				if (e.KeyCode == Keys.Delete && CanSaveMachinePath)
				{
					RemoveSelectedItems(lstMachine);
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstMachine_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				CheckEnable();
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstServerMachine_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				TestSelectedServer(lstServerMachine);
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstServerMachine_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.Delete && CanSaveMachinePath)
				{
					RemoveSelectedItems(lstServerMachine);
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstServerMachine_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Only a user-driven selection clears the other server list. The clear runs in a
				// non-user scope, so the other list's handler, raised by the clear, does not clear
				// this one back.
				if (userChange.IsUserChange)
				{
					using(userChange.NonUserChange())
					{
						// Remove the selection in the alternate server path listview
						lstServerUser.SelectedIndices.Clear();
					}
				}

				EditCurrentServerEntry();
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstServerUser_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				TestSelectedServer(lstServerUser);
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstServerUser_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.Delete)
				{
					RemoveSelectedItems(lstServerUser);
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstServerUser_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Mirror of lstServerMachine_SelectedIndexChanged with the roles of the two lists
				// swapped.
				if (userChange.IsUserChange)
				{
					using (userChange.NonUserChange())
					{
						// Remove the selection in the alternate server path listview
						lstServerMachine.SelectedIndices.Clear();
					}
				}

				EditCurrentServerEntry();
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstUser_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				ShowSelectedLicenseFileDetails(lstUser);
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstUser_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.Delete)
				{
					RemoveSelectedItems(lstUser);
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstUser_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				CheckEnable();
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void txtPath_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				// Enter in the path box always targets the user list.
				if (e.KeyCode == Keys.Return)
				{
					AddFilePathToListview(lstUser);
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void txtPath_TextChanged(object sender, EventArgs e)
		{
			try
			{
				CheckEnable();
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void txtServerName_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				// Enter in the name box adds the URL to the user list only, regardless of the
				// checkboxes.
				if (e.KeyCode == Keys.Return)
				{
					AddUrlToListview(lstServerUser);
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void txtServerName_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// Skipped when EditCurrentServerEntry sets or clears the name, so a URL loaded
				// from a list is kept.
				if (!userChange.IsUserChange)
				{
					return;
				}

				var server = txtServerName.Text;

				if (string.IsNullOrEmpty(server))
				{
					// ReSharper disable once LocalizableElement
					server = "localhost";
				}

				var builder = new StringBuilder("https://");
				builder.Append(server);
				builder.Append("/mapedit-licenseserver/");

				using (userChange.NonUserChange())
				{
					// ReSharper disable once LocalizableElement
					txtServerURL.Text = builder.ToString();
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void txtServerURL_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.Return)
				{
					AddUrlToListview(lstServerUser);
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void txtServerURL_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// When neither box is checked, editing the URL checks the user box so Add has a
				// target. That change itself raises CheckEnable before the call below.
				if (!chkServerMachine.Checked && !chkServerUser.Checked)
				{
					chkServerUser.Checked = true;
				}

				CheckEnable();
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private static void DoDragDrop(DragEventArgs e, ListView view)
		{
			// Only file-drop data is handled; that format carries a string array of paths, each
			// passed through AddPath.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				// Get list with file data from event
				foreach (var file in (string[]) e.Data.GetData(DataFormats.FileDrop))
				{
					AddPath(file, view);
				}
			}
		}

		private void lstMachine_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				// Without administrative rights drops are ignored, and lstMachine_DragEnter sets
				// no effect either.
				if (CanSaveMachinePath)
				{
					DoDragDrop(e, lstMachine);
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstMachine_DragEnter(object sender, DragEventArgs e)
		{
			try
			{
				if (CanSaveMachinePath)
				{
					if (e.Data.GetDataPresent(DataFormats.FileDrop))
					{
						e.Effect = DragDropEffects.Copy;
					}
					else
					{
						e.Effect = DragDropEffects.None;
					}
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstUser_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				DoDragDrop(e, lstUser);
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}

		private void lstUser_DragEnter(object sender, DragEventArgs e)
		{
			try
			{
				// The user list accepts only dropped files, shown as a copy.
				if (e.Data.GetDataPresent(DataFormats.FileDrop))
				{
					e.Effect = DragDropEffects.Copy;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			catch (Exception exc)
			{
				Functions.ShowError(exc);
			}
		}
	}
}
