/*
 * Shows the search session step in read-only boxes: the product code entered, the codes actually
 * searched, and the ProductCodePrepareScript output. SetVariables fills them all at once, and
 * nothing else changes them.
 */
using System.Drawing;
using System.Windows.Forms;
using javrenamelib;

namespace javrentest {
	/// <summary>
	/// Shows the search session step: the product code, the codes to search and the
	/// ProductCodePrepareScript's output.
	/// </summary>
	public class PanelInitializeSession : UserControl {
		System.ComponentModel.IContainer components;
		Label label1;
		TextBox editSearchProductCode;
		Label label2;
		TextBox editProductCodeList;
		Label label3;
		TextBox editScriptOutput;

		public PanelInitializeSession() {
			InitializeComponent();
			}

		/// <summary>
		/// Each code to search goes on its own line of the multiline box, which scrolls vertically.
		/// </summary>
		public void SetVariables(SearchSessionVar vars) {
			this.editSearchProductCode.Text = vars.SearchProductCode;
			this.editProductCodeList.Text = string.Join("\r\n", vars.SearchProductCodeList);
			this.editScriptOutput.Text = vars.ProductCodePrepareScriptOutput;
			}

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
				}
			base.Dispose(disposing);
			}

		void InitializeComponent() {
			this.label1 = new Label();
			this.editSearchProductCode = new TextBox();
			this.label2 = new Label();
			this.editProductCodeList = new TextBox();
			this.label3 = new Label();
			this.editScriptOutput = new TextBox();
			this.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new Point(3, 11);
			this.label1.Name = "label1";
			this.label1.Text = "検索型番";
			this.editSearchProductCode.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.editSearchProductCode.Location = new Point(110, 8);
			this.editSearchProductCode.Name = "editSearchProductCode";
			this.editSearchProductCode.ReadOnly = true;
			this.editSearchProductCode.Size = new Size(480, 19);
			this.label2.AutoSize = true;
			this.label2.Location = new Point(3, 36);
			this.label2.Name = "label2";
			this.label2.Text = "検索する型番";
			this.editProductCodeList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.editProductCodeList.Location = new Point(110, 33);
			this.editProductCodeList.Multiline = true;
			this.editProductCodeList.Name = "editProductCodeList";
			this.editProductCodeList.ReadOnly = true;
			this.editProductCodeList.ScrollBars = ScrollBars.Vertical;
			this.editProductCodeList.Size = new Size(480, 80);
			this.label3.AutoSize = true;
			this.label3.Location = new Point(3, 122);
			this.label3.Name = "label3";
			this.label3.Text = "スクリプト出力";
			this.editScriptOutput.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.editScriptOutput.Location = new Point(110, 119);
			this.editScriptOutput.Multiline = true;
			this.editScriptOutput.Name = "editScriptOutput";
			this.editScriptOutput.ReadOnly = true;
			this.editScriptOutput.ScrollBars = ScrollBars.Both;
			this.editScriptOutput.Size = new Size(480, 150);
			this.AutoScaleDimensions = new SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.editScriptOutput);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.editProductCodeList);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.editSearchProductCode);
			this.Controls.Add(this.label1);
			this.Name = "PanelInitializeSession";
			this.Size = new Size(597, 280);
			this.ResumeLayout(false);
			this.PerformLayout();
			}
		}
	}
