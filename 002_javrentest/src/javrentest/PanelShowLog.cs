/*
 * Shows a log in a read-only, multiline, scrollable text box that fills the control; each SetLog
 * call replaces all of the text.
 */
using javrenamelib;
using System.Drawing;
using System.Windows.Forms;

namespace javrentest {
	public class PanelShowLog : UserControl {
		System.ComponentModel.IContainer components;
		TextBox editLog;

		public PanelShowLog() {
			InitializeComponent();
			}

		public void SetLog(string log) {
			this.editLog.Text = log;
			}

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
				}
			base.Dispose(disposing);
			}

		void InitializeComponent() {
			this.editLog = new TextBox();
			this.SuspendLayout();
			this.editLog.Dock = DockStyle.Fill;
			this.editLog.Location = new Point(0, 0);
			this.editLog.Multiline = true;
			this.editLog.Name = "editLog";
			this.editLog.ReadOnly = true;
			this.editLog.ScrollBars = ScrollBars.Both;
			this.editLog.Size = new Size(150, 150);
			this.editLog.TabIndex = 0;
			this.AutoScaleDimensions = new SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.editLog);
			this.Name = "PanelShowLog";
			this.ResumeLayout(false);
			this.PerformLayout();
			}
		}
	}
