using System;
using System.Windows.Forms;

namespace ValvoZa.Mind.Forms
{
	public class ProcessOutputDisplay : UserControl
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.RichTextBox rtfOutput;
		private System.Windows.Forms.ContextMenuStrip mnuRTF;
		private System.Windows.Forms.ToolStripMenuItem mnuCopy;
		private System.Windows.Forms.ToolStripSeparator mnuSeparator;
		private System.Windows.Forms.ToolStripMenuItem mnuSelectAll;
		private System.Diagnostics.Process pProcess;
		
		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code
		
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessOutputDisplay));
			this.rtfOutput = new System.Windows.Forms.RichTextBox();
			this.mnuRTF = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.mnuSelectAll = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuRTF.SuspendLayout();
			this.SuspendLayout();
			// 
			// rtfOutput
			// 
			resources.ApplyResources(this.rtfOutput, "rtfOutput");
			this.rtfOutput.BackColor = System.Drawing.SystemColors.Window;
			this.rtfOutput.ContextMenuStrip = this.mnuRTF;
			this.rtfOutput.Name = "rtfOutput";
			this.rtfOutput.ReadOnly = true;
			// 
			// mnuRTF
			// 
			resources.ApplyResources(this.mnuRTF, "mnuRTF");
			this.mnuRTF.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mnuCopy,
			this.mnuSeparator,
			this.mnuSelectAll});
			this.mnuRTF.Name = "mnuRTF";
			this.mnuRTF.Opening += new System.ComponentModel.CancelEventHandler(this.mnuRTF_Opening);
			// 
			// mnuCopy
			// 
			resources.ApplyResources(this.mnuCopy, "mnuCopy");
			this.mnuCopy.Name = "mnuCopy";
			this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
			// 
			// mnuSeparator
			// 
			resources.ApplyResources(this.mnuSeparator, "mnuSeparator");
			this.mnuSeparator.Name = "mnuSeparator";
			// 
			// mnuSelectAll
			// 
			resources.ApplyResources(this.mnuSelectAll, "mnuSelectAll");
			this.mnuSelectAll.Name = "mnuSelectAll";
			this.mnuSelectAll.Click += new System.EventHandler(this.mnuSelectAll_Click);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.rtfOutput);
			this.Name = "ProcessOutputDisplay";
			this.mnuRTF.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		
		/// <summary>
		/// Background color of the console text.
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Window")]
		[System.ComponentModel.Description("Background color of the console text.")]
		public override System.Drawing.Color BackColor 
		{
			get {
				return this.rtfOutput.BackColor;
			}
			set {
				this.rtfOutput.BackColor = value;
			}
		}
		
		/// <summary>
		/// Color of the console text.
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "WindowText")]
		[System.ComponentModel.Description("Color of the console text.")]
		public override System.Drawing.Color ForeColor {
			get {
				return this.rtfOutput.ForeColor;
			}
			set {
				this.rtfOutput.ForeColor = value;
			}
		}
		
		/// <summary>
		/// Font of the console text.
		/// </summary>
		[System.ComponentModel.Description("Font of the console text.")]
		public override System.Drawing.Font Font {
			get {
				return this.rtfOutput.Font;
			}
			set {
				this.rtfOutput.Font = value;
			}
		}
		
		// mouse cursor of the console text
		public override Cursor Cursor
		{
			get {
				return this.rtfOutput.Cursor;
			}
			set {
				this.rtfOutput.Cursor = value;
			}
		}
		
		/// <summary>
		/// Console output text.
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Description("Console text.")]
		public string ConsoleText {
			get {
				return this.rtfOutput.Text;
			}
			set {
				this.rtfOutput.Text = value;
			}
		}
		
		/// <summary>
		/// Color of the console error text.
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Red")]
		[System.ComponentModel.Description("Color of the console error text.")]
		public System.Drawing.Color ErrorColor { get; set; }
		
		// constructor; initialize public vars
		public ProcessOutputDisplay()
		{
			// load resources
			this.InitializeComponent();
			ErrorColor = System.Drawing.Color.Red;
		}

		/// <summary>
		/// Clears the Output.
		/// </summary>
		public void ClearOutput()
		{
			rtfOutput.Clear();
		}
		
		/// <summary>
		/// Exit code of the process
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public int ExitCode { get; private set; }

		/// <summary>
		/// True iff an error occurred while running the process or reading its output
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool HasErrors { get; private set; }

		/// <summary>
		/// True iff the process has finished
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool IsFinished { get; private set; }
		
		private readonly object oLock = new object();

		public class ErrorEventArgs : System.EventArgs
		{
			public Exception Exception { get; private set; }
			public ErrorEventArgs(Exception ex)
			{
				this.Exception = ex;
			}
		}
		
		private delegate void WriteTextDelegate(string S);

		public event EventHandler ProcessFinished;
		public event EventHandler<ErrorEventArgs> ProcessError;

		private void InvokeErrorEvent(Exception ex)
		{
			if (this.ProcessError != null) {
				if (this.InvokeRequired) this.Invoke(this.ProcessError, this, new ErrorEventArgs(ex));
				else this.ProcessError(this, new ErrorEventArgs(ex));
			}
		}

		private void InvokeFinishedEvent()
		{
			if (this.ProcessFinished != null) {
				if (this.InvokeRequired) this.Invoke(this.ProcessFinished, this, EventArgs.Empty);
				else this.ProcessFinished(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Writes text to the console output.
		/// </summary>
		/// <param name="S">The text to be written.</param>
		public void WriteText(string S)
		{
			if (this.rtfOutput.InvokeRequired) {
				var action = new WriteTextDelegate(this.WriteText);
				this.Invoke(action, S);
			} else {
				lock (this.oLock) {
					int iStart = this.rtfOutput.TextLength;
					this.rtfOutput.AppendText(S);
					int iEnd = this.rtfOutput.TextLength;
					this.rtfOutput.Select(iStart, iEnd - iStart);
					if (this.rtfOutput.SelectionColor != this.rtfOutput.ForeColor)
						this.rtfOutput.SelectionColor = this.rtfOutput.ForeColor;
					this.rtfOutput.Select(iEnd, 0);
					this.rtfOutput.ScrollToCaret();
				}
			}
		}

		/// <summary>
		/// Writes error text to the console output.
		/// </summary>
		/// <param name="S">The error text to be written.</param>
		public void WriteError(string S)
		{
			if (this.rtfOutput.InvokeRequired) {
				var action = new WriteTextDelegate(this.WriteError);
				this.Invoke(action, S);
			} else {
				lock (this.oLock) {
					int iStart = this.rtfOutput.TextLength;
					this.rtfOutput.AppendText(S);
					int iEnd = this.rtfOutput.TextLength;
					this.rtfOutput.Select(iStart, iEnd - iStart);
					this.rtfOutput.SelectionColor = this.ErrorColor;
					this.rtfOutput.Select(iEnd, 0);
					this.rtfOutput.ScrollToCaret();
				}
			}
		}

		private static string FormatError(Exception ex)
		{
			return ex.Message;
		}

		/// <summary>
		/// Executes a process in a hidden window, redirecting its output
		/// </summary>
		/// <param name="FileName">Filename of the process to start</param>
		/// <param name="Arguments">Arguments for the process</param>
		/// <param name="WorkingDirectory">Directory the process shall be started in. Empty if current directory shall be used.</param>
		public void ExecuteProcess(string FileName, string Arguments, string WorkingDirectory)
		{
			this.ExitCode = 0;
			this.HasErrors = false;
			this.IsFinished = false;

			// The previous run's process and its pipes are released first.
			if (this.pProcess != null)
				this.pProcess.Dispose();
			this.pProcess = new System.Diagnostics.Process();
			this.pProcess.StartInfo.FileName = FileName;
			if (!string.IsNullOrEmpty(Arguments))
				this.pProcess.StartInfo.Arguments = Arguments;
			if (!string.IsNullOrEmpty(WorkingDirectory))
				this.pProcess.StartInfo.WorkingDirectory = WorkingDirectory;
			
			// Set UseShellExecute to false for redirection.
			this.pProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
			this.pProcess.StartInfo.CreateNoWindow = true;
			this.pProcess.StartInfo.UseShellExecute = false;
			this.pProcess.StartInfo.RedirectStandardOutput = true;
			this.pProcess.StartInfo.RedirectStandardError = true;
			
			var action = new System.Threading.ThreadStart(this.ExecuteProcess);
			var thread = new System.Threading.Thread(action);
			thread.Start();
		}

		private void ExecuteProcess()
		{
			try {
				this.pProcess.Start();

				var srOut = this.pProcess.StandardOutput;
				var srErr = this.pProcess.StandardError;
				var pt1 = new System.Threading.ParameterizedThreadStart(this.ReadTextToDelegate);
				var threadOut = new System.Threading.Thread(pt1);
				var threadErr = new System.Threading.Thread(pt1);
				threadOut.Start(new StreamReaderTarget(srOut, this.WriteText));
				threadErr.Start(new StreamReaderTarget(srErr, this.WriteError));
				this.pProcess.WaitForExit();
				threadOut.Join(new TimeSpan(0, 0, 5));
				threadErr.Join(new TimeSpan(0, 0, 5));

				this.ExitCode = this.pProcess.ExitCode;
			} catch (Exception ex) {
				this.WriteError(FormatError(ex));
				this.HasErrors = true;
				this.InvokeErrorEvent(ex);
			}

			this.IsFinished = true;
			this.InvokeFinishedEvent();
		}

		private void ReadTextToDelegate(object o)
		{
			StreamReaderTarget srt = (StreamReaderTarget)o;
			this.ReadTextToDelegate(srt.rw, srt.d);
		}

		private class StreamReaderTarget
		{
			public readonly System.IO.StreamReader rw;
			public readonly WriteTextDelegate d;
			public StreamReaderTarget(System.IO.StreamReader rw, WriteTextDelegate d)
			{
				this.rw = rw;
				this.d = d;
			}
		}
		
		private void ReadTextToDelegate(System.IO.StreamReader rw, WriteTextDelegate d)
		{
			try {
				var arr = new char[1024];
				while (!rw.EndOfStream) {
					int iRead = rw.Read(arr, 0, arr.Length);
					if (iRead > 0) {
						var s = new string(arr, 0, iRead);
						d(s);
					}
				}
			} catch (Exception ex) {
				this.WriteError(FormatError(ex));
				this.HasErrors = true;
				this.InvokeErrorEvent(ex);
			}
		}
		
		#region Context menu handlers for the RTF 'console'
		
		private void mnuCopy_Click(object sender, EventArgs e)
		{
			var dObj = new DataObject();
			dObj.SetText(this.rtfOutput.SelectedText, TextDataFormat.UnicodeText);
			dObj.SetText(this.rtfOutput.SelectedRtf, TextDataFormat.Rtf);
			System.Windows.Forms.Clipboard.SetDataObject(dObj);
		}

		private void mnuSelectAll_Click(object sender, EventArgs e)
		{
			this.rtfOutput.SelectAll();
		}

		private void mnuRTF_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.mnuCopy.Enabled = this.rtfOutput.SelectionLength > 0;
		}
		#endregion
	}
}
