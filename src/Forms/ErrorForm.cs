namespace ValvoZa.Mind.Forms {
    using System;
    using System.Drawing;
    using System.Media;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog to show occured errors.
    /// </summary>
    public partial class ErrorForm : Form {
        /// <summary>
        /// Captured at Load so the flash timer can restore the Copy button's original colour.
        /// </summary>
        private Color cOldBackColor;
        private const string LINE_SEPARATOR = "---------------------------";
        private const int MaxWidth = 800;
        private const int RightSpacer = 12;
        private const int ButtonTopSpacer = 6;
        private const int BottomSpacer = 12;
        private const int IconSpacer = 60;
        private const int SpaceTop = 16;
        private const int MinHeight = 88;
        private const int MinWidth = 272;

        /// <summary>
        /// Initializes a new instance of the ErrorForm class.
        /// </summary>
        public ErrorForm() {
            this.InitializeComponent();
            this.pic.Image = SystemIcons.Error.ToBitmap();
            this.toolTip1.SetToolTip(this.btnCopy, Properties.Resources.tooltipCopyToClipboard);
            this.tmrFlash.Tick += this.tmrFlash_Tick;
            // One tick of 100 ms is the whole flash, because the first tick stops the timer.
            this.tmrFlash.Interval = 100;
            this.Load += this.ErrorForm_Load;
        }

        /// <summary>
        /// Initializes a new instance of the ErrorForm class.
        /// </summary>
        /// <param name="Text">Message text.</param>
        /// <param name="Caption">Title of the form.</param>
        /// <param name="ex">Exception.</param>
        public ErrorForm(string Text, string Caption, string ComponentName, Exception ex) : this() {
            // The values are only applied to the caption and label at Load, so changing them after
            // the form is shown does not update it.
            this.Caption = Caption;
            this.ComponentName = ComponentName;
            this.Message = Text;
            this.Exception = ex;
        }

        #region -- Properties --

        /// <summary>
        /// Gets or sets the title of the form.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets the message to show.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the exception.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Gets or sets the name of the component that caused the error (optional).
        /// </summary>
        public string ComponentName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Copy button should be visible (default: false).
        /// </summary>
        public bool ShowCopyButton {
            get { return this.btnCopy.Visible; }
            set { this.btnCopy.Visible = value; }
        }
        #endregion

        private readonly System.Windows.Forms.Timer tmrFlash = new System.Windows.Forms.Timer();

        private void ErrorForm_Load(object sender, EventArgs e) {
            this.cOldBackColor = this.btnCopy.BackColor;
            this.Text = this.Caption;
            this.lblMessage.Text = this.Message;
            // The height formula in LayoutMessage assumes the label starts exactly SpaceTop below
            // the client top.
            this.lblMessage.Top = ErrorForm.SpaceTop;
        }

        private void ErrorForm_Layout(object sender, LayoutEventArgs e) {
            this.LayoutMessage();
        }

        private void LayoutMessage() {
            try {
                // The label may grow to the screen width less 50 px, but never beyond MaxWidth: a
                // 1024 px screen gives 800, a 640 px screen gives 590.
                int maxWidth = Math.Min(Screen.FromControl(this).Bounds.Width - 50, ErrorForm.MaxWidth);
                if (this.lblMessage.PreferredWidth > maxWidth) {
                    // if PreferredWidth > maxWidth set width explictly and calculate PreferredHeight
                    this.lblMessage.Width = maxWidth;
                    using (Graphics grfx = this.CreateGraphics()) {
                        SizeF size = grfx.MeasureString(this.lblMessage.Text, this.lblMessage.Font, this.lblMessage.Width);
                        // MeasureString wraps at the given width; the 2 px extra keeps the last
                        // wrapped line from being clipped.
                        this.lblMessage.Height = ((int)size.Height) + 2;
                    }
                } else {
                    // set Width and Height explicity -> otherwise PreferedWidth and Height will always increase
                    this.lblMessage.Width = this.lblMessage.PreferredWidth;
                    this.lblMessage.Height = this.lblMessage.PreferredHeight;
                }
                // if Width and PreferredWidth ar different distrub is layout -> reset to PreferedWidth
                if (this.lblMessage.Width > this.lblMessage.PreferredWidth) {
                    this.lblMessage.Width = this.lblMessage.PreferredWidth;
                    this.lblMessage.Height = this.lblMessage.PreferredHeight;
                }

                // The client width is the icon column plus the label plus the right margin, at
                // least MinWidth. A 300 px label gives 60 + 300 + 12 = 372; a 100 px label gives
                // 172, raised to 272.
                int width = Math.Max(ErrorForm.IconSpacer + this.lblMessage.Width + ErrorForm.RightSpacer, ErrorForm.MinWidth);
                // The client height with a 15 px label and a 26 px button is 16 + 15 + 6 + 26 + 12
                // = 75, raised to MinHeight 88.
                int height = Math.Max(ErrorForm.SpaceTop + this.lblMessage.Height + ErrorForm.ButtonTopSpacer + this.btnOK.Height + ErrorForm.BottomSpacer, ErrorForm.MinHeight);

                // Adding the border and title size (outer minus client) makes the client area
                // exactly the computed size.
                this.Width = this.Width - this.ClientSize.Width + width;
                this.Height = this.Height - this.ClientSize.Height + height;
                this.btnOK.Top = height - ErrorForm.BottomSpacer - this.btnOK.Height;
                this.btnCopy.Top = this.btnOK.Top;
                // OK is centred horizontally, and Copy sits to its left, separated by its right
                // margin.
                this.btnOK.Left = (width - this.btnOK.Width) / 2;
                this.btnCopy.Left = this.btnOK.Left - this.btnCopy.Width - this.btnCopy.Margin.Right;

                // Center form on screen
                Rectangle r = Screen.GetWorkingArea(this);
                // The form is centred in the working area of the screen it is on, so the taskbar
                // is excluded.
                this.Top = r.Top + ((r.Height - this.Height) / 2);
                this.Left = r.Left + ((r.Width - this.Width) / 2);
            } catch {
                // ignore any errors
            }
        }
        private void tmrFlash_Tick(object sender, EventArgs e) {
            try {
                // Stopped first so the colour is restored only once per click.
                this.tmrFlash.Stop();
                this.btnCopy.BackColor = this.cOldBackColor;
            } catch {
                // ignore any errors
            }
        }

        private static void AddException(StringBuilder sb, Exception ex) {
            sb.Append(ex.GetType().FullName + ": ");
            sb.AppendLine(ex.Message);
            // An exception that was never thrown has no stack trace, so only its type and message
            // are written.
            if (!String.IsNullOrEmpty(ex.StackTrace)) {
                sb.AppendLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The outer exception is not written here; each inner exception follows a separator line,
        /// innermost last.
        /// </summary>
        private static void AddInnerException(StringBuilder sb, Exception ex) {
            for (Exception innerException = ex.InnerException; innerException != null; innerException = innerException.InnerException) {
                sb.AppendLine(ErrorForm.LINE_SEPARATOR);
                ErrorForm.AddException(sb, innerException);
            }
        }

        private void btnCopy_Click(object sender, EventArgs e) {
            try {
                // Layout: separator, caption with the optional [component], separator, message,
                // the exception chain, then a closing separator.
                StringBuilder sb = new StringBuilder(ErrorForm.LINE_SEPARATOR);
                sb.AppendLine();
                sb.Append(this.Caption);
                if (!String.IsNullOrEmpty(this.ComponentName)) {
                    sb.Append(" [" + this.ComponentName + "]");
                }
                sb.AppendLine();
                sb.AppendLine(ErrorForm.LINE_SEPARATOR);
                sb.AppendLine(this.Message);
                if (this.Exception != null) {
                    ErrorForm.AddException(sb, this.Exception);
                    ErrorForm.AddInnerException(sb, this.Exception);
                }
                sb.AppendLine(ErrorForm.LINE_SEPARATOR);

                // in other thread to avoid blocking if clipbord is occupied; a failure is shown
                // here on the form's thread after Join
                Exception copyError = null;
                Thread t = new Thread(() => {
                    try {
                        Clipboard.SetText(sb.ToString());
                    } catch(Exception ex) {
                        copyError = ex;
                    }
                });
                // Clipboard access needs a single-threaded apartment, and the apartment must be
                // set before Start.
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
                // Join makes the click handler wait for the copy thread to finish before flashing
                // the button: red with the error's text when the copy failed, else orange.
                t.Join();

                SystemSounds.Beep.Play();
                if (copyError != null) {
                    this.btnCopy.BackColor = Color.DarkRed;
                    this.lblMessage.Text = copyError.Message + copyError.StackTrace;
                    this.LayoutMessage();
                } else {
                    this.btnCopy.BackColor = Color.Orange;
                }
                this.tmrFlash.Start();
            } catch (Exception) {
                // ignore all
            }
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
                // The timer is created in code rather than added to components, so it is disposed
                // explicitly.
                this.tmrFlash.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
