/*
 * Shows a log in a read-only rich text box, either as one plain text via SetText or entry by entry
 * with per-entry colors via SetLog. The user can copy the whole log or just the selection to the
 * clipboard, in both plain and RTF form, or save it to a file. The save format follows the chosen
 * file filter, not the file name. If TargetFileName is set, it presets the save dialog's name and
 * filter. Closing the form clears the text box.
 */
namespace ValvoZa.Mind.Forms {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog zur Anzeige des Event Logs.
    /// </summary>
    public partial class LogViewerForm : Form {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogViewerForm"/> class.
        /// </summary>
        public LogViewerForm() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the name of the target file.
        /// </summary>
        public string TargetFileName { get; set;}

        /// <summary>
        /// Setzt den Text des normalen Log-Files.
        /// Für Logfiles siehe SetLog.
        /// </summary>
        /// <param name="Text">Text der Ausgabe.</param>
        public void SetText(string Text) {
            this.rtfLog.Text = Text;
        }

        /// <summary>
        /// Setzt den Text des Logfiles.
        /// </summary>
        /// <param name="log">Angezeigtes Logfile.</param>
        public void SetLog(Logfile log) {
            this.rtfLog.Clear();
            foreach (Logfile.LogEntry le in log) {
                // The start offset is recorded before appending, so the newly added text and its
                // newline can be selected and colored; entries whose color is Color.Empty keep the
                // default color.
                int start = this.rtfLog.TextLength;
                this.rtfLog.AppendText(le.FormattedText + "\n");
                if (le.Color != Color.Empty) {
                    int end = this.rtfLog.TextLength;
                    this.rtfLog.Select(start, (end - start));
                    this.rtfLog.SelectionColor = le.Color;
                }
            }

            // Collapses the selection to the start so the last colored entry is not left selected.
            this.rtfLog.Select(0, 0);
        }

        private void CopyText() {
            // Putting Unicode text and RTF on one data object lets the paste target choose plain
            // or formatted text.
            DataObject o = new DataObject();
            o.SetText(this.rtfLog.Text, TextDataFormat.UnicodeText);
            o.SetText(this.rtfLog.Rtf, TextDataFormat.Rtf);
            Clipboard.SetDataObject(o);
        }

        private void btnCopy_Click(object sender, EventArgs e) {
            this.CopyText();
        }

        private void mnuCopy_Click(object sender, EventArgs e) {
            DataObject o = new DataObject();
            o.SetText(this.rtfLog.SelectedText, TextDataFormat.UnicodeText);
            o.SetText(this.rtfLog.SelectedRtf, TextDataFormat.Rtf);
            Clipboard.SetDataObject(o);
        }

        private void mnuSelectAll_Click(object sender, EventArgs e) {
            this.rtfLog.SelectAll();
        }

        private void btnSave_Click(object sender, EventArgs e) {
            using (SaveFileDialog sfd = new SaveFileDialog()) {
                // Filter indices are 1-based: 1 is .log, 2 is .rtf and 3 is all files; only index
                // 2 is saved as RTF below.
                sfd.Filter = "Logdateien (*.log)|*.log" +
                    "|Formatierte Logdateien (*.rtf)|*.rtf" +
                    "|Alle Dateien (*.*)|*.*";
                sfd.FilterIndex = 1;

                if (this.TargetFileName != null) {
                    sfd.FileName = this.TargetFileName;
                    // With a preset name the all-files filter is chosen, so the file is saved as
                    // plain text unless the user switches to the .rtf filter.
                    sfd.FilterIndex = 3;
                }

                if (sfd.ShowDialog() == DialogResult.OK) {
                    try {
                        // After ShowDialog, FilterIndex holds the user's choice, so a name ending
                        // in .rtf is still saved as plain text under filter 1 or 3.
                        if (sfd.FilterIndex == 2) {
                            this.rtfLog.SaveFile(sfd.FileName, RichTextBoxStreamType.RichText);
                        } else {
                            this.rtfLog.SaveFile(sfd.FileName, RichTextBoxStreamType.PlainText);
                        }
                        Functions.ShowMessageBox("Die Logdatei wurde gespeichert unter '" + sfd.FileName + "'.", MessageBoxIcon.Information);
                    } catch (Exception ex) {
                        Functions.ShowError("Fehler beim Speichern des Logs:", ex);
                    }
                }
            }
        }

        private void mnuRTF_Opening(object sender, CancelEventArgs e) {
            // Copy is offered only when text is selected, because this menu's copy takes just the
            // selection.
            this.mnuCopy.Enabled = (this.rtfLog.SelectionLength > 0);
        }

        private void LogViewerForm_FormClosing(object sender, FormClosingEventArgs e) {
            this.rtfLog.Clear();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
