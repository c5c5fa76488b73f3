/*
 * Shows a file name policy and the name it produces. The caller sets Policy and TitleInfo, then
 * calls UpdatePolicy to refresh both read-only boxes.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using javrenamelib;

namespace javrentest {
	/// <summary>
	/// Shows the file name policy and the name it makes of the processed title data.
	/// </summary>
	public class PanelFileNamePolicy : UserControl {
		System.ComponentModel.IContainer components;
		Label label1;
		TextBox editPolicy;
		Label label2;
		TextBox editFileName;

		public string[] Policy = new string[0];
		/// <summary>
		/// Setting these fields does not refresh the display; UpdatePolicy must be called
		/// afterwards.
		/// </summary>
		public Hashtable TitleInfo = new Hashtable();

		public PanelFileNamePolicy() {
			InitializeComponent();
			}

		public void UpdatePolicy() {
			this.editPolicy.Text = string.Join(",", this.Policy);
			// The name is rebuilt from the current table each time, so a changed TitleInfo shows
			// after the next call.
			this.editFileName.Text = JAVRenameMethods.ApplyFileNamePolicy(this.TitleInfo, this.Policy);
			}

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
				}
			base.Dispose(disposing);
			}

		void InitializeComponent() {
			this.label1 = new Label();
			this.editPolicy = new TextBox();
			this.label2 = new Label();
			this.editFileName = new TextBox();
			this.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new Point(3, 11);
			this.label1.Name = "label1";
			this.label1.Text = "ファイル名ポリシー";
			this.editPolicy.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.editPolicy.Location = new Point(110, 8);
			this.editPolicy.Name = "editPolicy";
			this.editPolicy.ReadOnly = true;
			this.editPolicy.Size = new Size(480, 19);
			this.label2.AutoSize = true;
			this.label2.Location = new Point(3, 36);
			this.label2.Name = "label2";
			this.label2.Text = "ファイル名";
			this.editFileName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.editFileName.Location = new Point(110, 33);
			this.editFileName.Name = "editFileName";
			this.editFileName.ReadOnly = true;
			this.editFileName.Size = new Size(480, 19);
			this.AutoScaleDimensions = new SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.editFileName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.editPolicy);
			this.Controls.Add(this.label1);
			this.Name = "PanelFileNamePolicy";
			this.Size = new Size(597, 60);
			this.ResumeLayout(false);
			this.PerformLayout();
			}
		}
	}
