/*
 * Drives the library's Windows Forms helpers and dialogs in a live message loop. Controls are
 * hosted on a shown form, their events are raised through the protected On... methods, and the
 * tests check the visible result. The licence dialog tests write to the per-user configuration
 * through ModuleConfiguration and restore the earlier lists in finally blocks. The process display
 * test runs /bin/sh, so it needs a Unix-like system.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ValvoZa.Mind.Forms;
using ValvoZa.Mind.Licensing;
using Xunit;

// Windows Forms wants one thread at a time, and the dialogs share the registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValvoZa.Mind.Tests
{
	public class FormsTests
	{
		private static T Find<T>(Control parent, string name) where T : Control
		{
			// Single throws unless exactly one control with that name exists anywhere below
			// parent, so a renamed or duplicated control fails the test here.
			return (T)parent.Controls.Find(name, true).Single();
		}

		/// <summary>
		/// Raises a control's event the way Windows Forms does, through its protected On... method.
		/// </summary>
		private static void Raise(Control control, string method, EventArgs e)
		{
			// The method is looked up with the exact runtime type of e, so the EventArgs subtype
			// passed must match the On... method's parameter, e.g. ColumnClickEventArgs for
			// OnColumnClick.
			control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
		}

		private static Form Host(params Control[] controls)
		{
			// Showing the form gives the controls their handles, which several handlers need
			// before events reach them; disposing the returned form disposes the hosted controls
			// too.
			var form = new Form();
			form.Controls.AddRange(controls);
			form.Show();
			return form;
		}

		private static void WaitFor(Func<bool> condition)
		{
			// Work done asynchronously only shows up once messages are pumped, so this loops on
			// DoEvents for up to ten seconds; the final assert turns a timeout into a failure.
			var watch = Stopwatch.StartNew();
			while (!condition() && watch.ElapsedMilliseconds < 10000)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Assert.True(condition());
		}

		private static IEnumerable<string> Texts(ListView lv)
		{
			return lv.Items.Cast<ListViewItem>().Select(i => i.Text);
		}

		[Fact]
		public void ListControlDecoratorShowsItemsAndSelectsByValue()
		{
			var cb = new ComboBox();
			using (Host(cb))
			{
				var decorator = new ListControlDecorator<ComboBox, int>(cb) { FormatFunction = i => "#" + i };
				decorator.AddRange(new[] { 1, 2, 3 });
				Assert.Equal(3, cb.Items.Count);

				decorator.SelectedItem = 2;
				Assert.Equal(1, cb.SelectedIndex);
				Assert.Equal("#2", cb.Text);
				Assert.Equal(2, decorator.SelectedItem);

				decorator.SetItems(new[] { 3, 4 });
				// The selected value 2 is not among the new items, and the decorator then reports
				// 3, the first of them.
				Assert.Equal(3, decorator.SelectedItem);
			}
		}

		[Fact]
		public void ListViewSortHandlerSortsByTheClickedColumnAndReverses()
		{
			var lv = new ListView { View = View.Details };
			lv.Columns.Add("name");
			lv.Columns.Add("size");
			foreach (var size in new[] { "10", "9", "100" })
				lv.Items.Add(new ListViewItem(new[] { "f" + size, size }));
			using (Host(lv))
			using (var handler = new ListViewSortHandler { ListView = lv })
			{
				Raise(lv, "OnColumnClick", new ColumnClickEventArgs(1));
				// Text order would be 10, 100, 9; getting 9, 10, 100 shows the handler compares
				// the column as numbers. A second click on the same column reverses.
				Assert.Equal(new[] { "f9", "f10", "f100" }, Texts(lv));
				Raise(lv, "OnColumnClick", new ColumnClickEventArgs(1));
				Assert.Equal(new[] { "f100", "f10", "f9" }, Texts(lv));

				handler.ListView = null;
				Raise(lv, "OnColumnClick", new ColumnClickEventArgs(1));
				// Once ListView is null the handler no longer reacts, so the reversed order stays.
				Assert.Equal(new[] { "f100", "f10", "f9" }, Texts(lv));
			}
		}

		[Fact]
		public void TreeViewRecursiveNodeCheckerChecksBelowAndUnchecksAbove()
		{
			var tv = new TreeView { CheckBoxes = true };
			var root = tv.Nodes.Add("root");
			var child = root.Nodes.Add("child");
			var leaf = child.Nodes.Add("leaf");
			using (Host(tv))
			using (var checker = new TreeViewRecursiveNodeChecker { TreeView = tv })
			{
				root.Checked = true;
				Assert.True(child.Checked && leaf.Checked);

				leaf.Checked = false;
				// By default unchecking a child leaves its ancestors checked.
				Assert.True(root.Checked && child.Checked);

				checker.UncheckParentIfChildIsUnchecked = true;
				// Leaf is already unchecked, so it is checked first to make the next line a real
				// change from true to false.
				leaf.Checked = true;
				leaf.Checked = false;
				Assert.False(root.Checked || child.Checked);

				checker.TreeView = null;
				root.Checked = true;
				// Root was unchecked above; checking it after the detach no longer spreads down to
				// child.
				Assert.False(child.Checked);
			}
		}

		[Fact]
		public void CheckedListBoxMultiCheckHandlerChecksOnClickUntilDetached()
		{
			var clb = new CheckedListBox();
			using (var handler = new CheckedListBoxMultiCheckHandler { CheckedListBox = clb })
			{
				// Attaching switches the list box to CheckOnClick.
				Assert.True(clb.CheckOnClick);
				handler.CheckedListBox = null;
				Assert.Null(handler.CheckedListBox);
			}
		}

		[Fact]
		public void TreeViewStateRestoresExpansionAndSelectionIntoARebuiltTree()
		{
			var tv = new TreeView();
			Action build = () => {
				tv.Nodes.Clear();
				tv.Nodes.Add("A").Nodes.Add("A1").Nodes.Add("A1a");
				tv.Nodes.Add("B").Nodes.Add("B1");
			};
			using (Host(tv))
			{
				build();
				tv.Nodes[0].Expand();
				tv.Nodes[0].Nodes[0].Expand();
				tv.SelectedNode = tv.Nodes[0].Nodes[0].Nodes[0];
				var state = new TreeViewState(tv);

				// Rebuilding creates new node objects, so the saved state must find its nodes
				// again by something other than object identity; here the texts and shape match
				// the captured tree.
				build();
				Assert.False(tv.Nodes[0].IsExpanded);
				state.RestoreState(tv);
				Assert.True(tv.Nodes[0].IsExpanded);
				Assert.True(tv.Nodes[0].Nodes[0].IsExpanded);
				Assert.False(tv.Nodes[1].IsExpanded);
				Assert.Equal("A1a", tv.SelectedNode.Text);
			}
		}

		[Fact]
		public void TreeViewContextMenuHandlerOffersTheMenuTheCheckGives()
		{
			var tv = new TreeView();
			var one = tv.Nodes.Add("one");
			var two = tv.Nodes.Add("two");
			using (var menu = new ContextMenuStrip())
			using (Host(tv))
			using (var handler = new TreeViewContextMenuHandler())
			{
				menu.Items.Add("item");
				handler.Attach(tv, menu);
				TreeNode asked = null;
				handler.CheckContextMenu += e => {
					asked = e.Node;
					if (e.Node == one)
						e.ContextMenu = null;
				};

				// Right-clicking two raises CheckContextMenu with that node, selects it and shows
				// the menu.
				Raise(tv, "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(two, MouseButtons.Right, 1, 5, 5));
				Assert.Same(two, asked);
				Assert.Same(two, tv.SelectedNode);
				Assert.True(menu.Visible);
				// The menu is closed so the next check of Visible reflects only the second click.
				menu.Close();

				Raise(tv, "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(one, MouseButtons.Right, 1, 5, 5));
				Assert.Same(one, asked);
				Assert.Same(two, tv.SelectedNode);
				// Setting ContextMenu to null in the handler suppresses the menu, and the
				// selection stays on two.
				Assert.False(menu.Visible);
			}
		}

		[Fact]
		public void StatusTextProviderShowsTheTextWhileTheMouseIsOver()
		{
			var strip = new StatusStrip();
			var label = new ToolStripStatusLabel("Ready");
			strip.Items.Add(label);
			var button = new Button();
			using (Host(strip, button))
			using (var provider = new StatusTextProvider())
			{
				Assert.True(provider.CanExtend(button));
				provider.SetStatusText(button, "Press to go");
				Raise(button, "OnMouseEnter", EventArgs.Empty);
				Assert.Equal("Press to go", label.Text);
				Raise(button, "OnMouseLeave", EventArgs.Empty);
				Assert.Equal("Ready", label.Text);

				provider.SetStatusText(button, null);
				Raise(button, "OnMouseEnter", EventArgs.Empty);
				// With the text cleared, entering the button leaves the label alone.
				Assert.Equal("Ready", label.Text);
			}
		}

		[Fact]
		public void ConfigureLicenseFormListsAddsRemovesAndSavesLicenseFiles()
		{
			// This path is never created, so the form lists a file that does not exist.
			var missing = Path.Combine(Path.GetTempPath(), "no-such-license.xml");
			// GetTempFileName creates the empty file, which is then overwritten below.
			var unsigned = Path.GetTempFileName();
			var corrupt = Path.GetTempFileName();
			var typed = Path.Combine(Path.GetTempPath(), "typed-license.xml");
			var before = ModuleConfiguration.GetLicenseFilesForUser();
			try
			{
				// This file has no Signature element, so ReadFromStream gives null for it; the
				// next file fails as XML.
				File.WriteAllText(unsigned, "<LicenseFile><LicenseId>X</LicenseId></LicenseFile>");
				File.WriteAllText(corrupt, "not a licence");
				ModuleConfiguration.SetLicenseFiles(new[] { missing, unsigned, corrupt }, null);
				using (var form = new ConfigureLicenseForm())
				{
					form.Show();
					var lstUser = Find<ListView>(form, "lstUser");
					var items = lstUser.Items.Cast<ListViewItem>().ToDictionary(i => i.Text, i => i.ImageIndex);
					Assert.Equal(0, items[missing]);
					Assert.Equal(1, items[unsigned]);
					// The missing file gets a different image from the two unreadable ones, which
					// share one.
					Assert.Equal(1, items[corrupt]);

					var txtPath = Find<TextBox>(form, "txtPath");
					txtPath.Text = typed;
					Raise(txtPath, "OnKeyUp", new KeyEventArgs(Keys.Return));
					Assert.Contains(typed, Texts(lstUser));
					// Return in the path box adds the path to the user list and empties the box.
					Assert.Equal("", txtPath.Text);

					txtPath.Text = typed + ".machine";
					Find<Button>(form, "btnAddMachine").PerformClick();
					var lstMachine = Find<ListView>(form, "lstMachine");
					Assert.Contains(typed + ".machine", Texts(lstMachine));
					lstMachine.Items.Cast<ListViewItem>().Single(i => i.Text == typed + ".machine").Selected = true;
					Find<Button>(form, "btnRemoveMachine").PerformClick();
					Assert.DoesNotContain(typed + ".machine", Texts(lstMachine));

					lstUser.Items.Cast<ListViewItem>().Single(i => i.Text == missing).Selected = true;
					Find<Button>(form, "btnRemoveUser").PerformClick();
					lstUser.Items.Cast<ListViewItem>().Single(i => i.Text == unsigned).Selected = true;
					// The Delete key in the list removes the selection just as the remove button
					// does.
					Raise(lstUser, "OnKeyUp", new KeyEventArgs(Keys.Delete));
					lstUser.Items.Cast<ListViewItem>().Single(i => i.Text == corrupt).Selected = true;
					Find<Button>(form, "btnRemoveUser").PerformClick();
					Assert.Equal(new[] { typed }, Texts(lstUser));

					Find<Button>(form, "btnOK").PerformClick();
				}
				// Only pressing OK writes the lists back, so the saved user list is exactly what
				// is left in the form.
				Assert.Equal(new[] { typed }, ModuleConfiguration.GetLicenseFilesForUser());
			}
			finally
			{
				// The per-user lists are shared with the real configuration, so they are put back
				// whatever the test did.
				ModuleConfiguration.SetLicenseFiles(before, null);
				File.Delete(unsigned);
				File.Delete(corrupt);
			}
		}

		[Fact]
		public void ConfigureLicenseFormAddsAndTestsLicenseServers()
		{
			var asked = new List<string>();
			var before = ModuleConfiguration.GetLicenseServersForUser();
			const string url = "https://lic.example/mapedit-licenseserver/";
			try
			{
				// The caller's check stands in for a licence server, and it always refuses.
				using (var form = new ConfigureLicenseForm(u => { asked.Add(u); return false; }))
				{
					form.Show();
					Find<TabControl>(form, "tabControl").SelectedIndex = 1;
					Find<TextBox>(form, "txtServerName").Text = "lic.example";
					// The URL box is filled from the server name as it is typed, and the server
					// goes to the user list by default.
					Assert.Equal(url, Find<TextBox>(form, "txtServerURL").Text);
					Assert.True(Find<CheckBox>(form, "chkServerUser").Checked);

					Find<Button>(form, "btnAddServer").PerformClick();
					var lstServerUser = Find<ListView>(form, "lstServerUser");
					var item = lstServerUser.Items.Cast<ListViewItem>().Single();
					Assert.Equal(url, item.Text);
					// A server not yet tested shows image 2.
					Assert.Equal(2, item.ImageIndex);

					item.Selected = true;
					Raise(lstServerUser, "OnDoubleClick", EventArgs.Empty);
					Assert.Equal(new[] { url }, asked);
					// Double-clicking tests the selected server through the callback, and the
					// refusal changes its image to 0.
					Assert.Equal(0, item.ImageIndex);

					Find<Button>(form, "btnOK").PerformClick();
				}
				Assert.Contains(url, ModuleConfiguration.GetLicenseServersForUser());
			}
			finally
			{
				ModuleConfiguration.SetLicenseServers(before, null);
			}
		}

		[Fact]
		public void ShowLicenseFormListsTheLicensesInOrder()
		{
			// Count -1 is shown as unlimited, and the expiry date of yesterday makes this licence
			// the one with a different image.
			var expired = new LicenseType { Application = "App", Module = "Mod", Version = "2", Count = -1, LockBlock = new LockBlockType { ExpiryDate = DateTime.Today.AddDays(-1) } };
			var plain = new LicenseType { Application = "App", Version = "1", Count = 5 };
			var lf = new LicenseFile { LicenseId = "X", License = new[] { expired, plain } };
			using (var form = new ShowLicenseForm(lf, "lic.xml"))
			{
				var root = Find<TreeView>(form, "tv").Nodes.Cast<TreeNode>().Single();
				Assert.Equal("lic.xml", root.Text);
				Assert.Equal(1, root.ImageIndex);
				var nodes = root.Nodes.Cast<TreeNode>();
				// The file lists expired first, but the tree shows plain first, so the form orders
				// the nodes rather than keeping array order. The tree is filled without the form
				// being shown.
				Assert.Equal(new[] { "App 1 x 5", "App Mod 2 x unlimited" }, nodes.Select(n => n.Text));
				Assert.Equal(new[] { 1, 0 }, nodes.Select(n => n.ImageIndex));
			}
		}

		[Fact]
		public void LogViewerFormShowsErrorLinesInRed()
		{
			var log = new Logfile();
			log.WriteLine("fine");
			log.WriteError("bad");
			using (var form = new LogViewerForm())
			{
				form.SetLog(log);
				var rtf = Find<RichTextBox>(form, "rtfLog");
				// "fine\n" takes five characters, so "bad" starts at offset 5 and is three long.
				Assert.Equal("fine\nbad\n", rtf.Text);
				rtf.Select(5, 3);
				Assert.Equal(Color.Red.ToArgb(), rtf.SelectionColor.ToArgb());
				rtf.Select(0, 4);
				// Lines from WriteLine are not coloured red.
				Assert.NotEqual(Color.Red.ToArgb(), rtf.SelectionColor.ToArgb());

				form.SetText("plain");
				// SetText replaces the log with plain text.
				Assert.Equal("plain", rtf.Text);
			}
		}

		[Fact]
		public void ProcessOutputDisplayRunsAProgramAndShowsItsOutput()
		{
			var display = new ProcessOutputDisplay { ErrorColor = Color.Blue };
			using (Host(display))
			{
				int finished = 0;
				Exception error = null;
				display.ProcessFinished += (s, e) => finished++;
				display.ProcessError += (s, e) => error = e.Exception;

				// The process runs asynchronously, so the test waits until ProcessFinished has
				// been counted.
				display.ExecuteProcess("/bin/sh", "-c \"echo out; echo err 1>&2; exit 3\"", null);
				WaitFor(() => finished == 1);
				Assert.True(display.IsFinished);
				Assert.Equal(3, display.ExitCode);
				// A non-zero exit code and output on standard error do not set HasErrors.
				Assert.False(display.HasErrors);
				var rtf = Find<RichTextBox>(display, "rtfOutput");
				Assert.Contains("out\n", rtf.Text);
				rtf.Select(rtf.Text.IndexOf("err"), 3);
				// Standard error text is shown in ErrorColor.
				Assert.Equal(Color.Blue.ToArgb(), rtf.SelectionColor.ToArgb());

				display.ExecuteProcess("/no/such/program", null, null);
				WaitFor(() => finished == 2);
				Assert.True(display.IsFinished);
				Assert.True(display.HasErrors);
				// A program that cannot start still raises ProcessFinished, and also ProcessError
				// with the exception, and sets HasErrors.
				Assert.NotNull(error);
			}
		}

		[Fact]
		public void ErrorFormCopiesCaptionMessageAndExceptionChain()
		{
			var ex = new InvalidOperationException("outer", new ArgumentException("inner"));
			using (var form = new ErrorForm("Something failed", "Caption", null, ex))
			{
				form.Show();
				Assert.Equal("Caption", form.Text);
				// The copy button puts the caption, the message and each exception of the chain,
				// as type and message, on the clipboard.
				Find<Button>(form, "btnCopy").PerformClick();
				var text = Clipboard.GetText();
				Assert.Contains("Caption", text);
				Assert.Contains("Something failed", text);
				Assert.Contains("System.InvalidOperationException: outer", text);
				Assert.Contains("System.ArgumentException: inner", text);
			}
		}
	}
}
