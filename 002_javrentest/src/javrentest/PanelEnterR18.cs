/*
 * Shows one age-check step from an EnterR18Var in read-only controls. SetVariables fills the text
 * boxes. The two page sources are not shown on the panel; they are kept in fields and each button
 * opens one in a FormPCRETest dialog. The layout comes from two helpers that stack rows at fixed
 * positions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using javrenamelib;

namespace javrentest {
	/// <summary>
	/// Shows the age check step: the gate URL, both page sources, the script's output and the
	/// headers and cookies from before and after the script.
	/// </summary>
	public class PanelEnterR18 : UserControl {
		System.ComponentModel.IContainer components;
		TextBox editOverTheGateURL;
		Button btnTopPageSource;
		Button btnOverTheGateSource;
		TextBox editScriptOutput;
		TextBox editHeadersBefore;
		TextBox editHeadersAfter;
		TextBox editCookiesBefore;
		TextBox editCookiesAfter;

		/// <summary>
		/// These stay "" until SetVariables runs, so a button pressed earlier opens an empty
		/// source.
		/// </summary>
		string TopPageSource = "";
		string OverTheGateSource = "";

		public PanelEnterR18() {
			InitializeComponent();
			}

		public void SetVariables(EnterR18Var vars) {
			this.TopPageSource = vars.TopPageSource ?? "";
			this.OverTheGateSource = vars.OverTheGateSource ?? "";
			this.editOverTheGateURL.Text = vars.OverTheGateURL;
			this.editScriptOutput.Text = vars.AgeCheckScriptOutput;
			this.editHeadersBefore.Text = vars.HttpHeadersBefore;
			this.editHeadersAfter.Text = vars.HttpHeadersAfter;
			// Each cookie is shown on its own line.
			this.editCookiesBefore.Text = string.Join("\r\n", vars.CookiesBefore);
			this.editCookiesAfter.Text = string.Join("\r\n", vars.CookiesAfter);
			}

		void btnTopPageSource_Click(object sender, EventArgs e) {
			// The using block disposes the dialog once the modal ShowDialog call returns.
			using (FormPCRETest f = new FormPCRETest()) {
				f.PageSource = this.TopPageSource;
				f.ShowDialog();
				}
			}

		void btnOverTheGateSource_Click(object sender, EventArgs e) {
			using (FormPCRETest f = new FormPCRETest()) {
				f.PageSource = this.OverTheGateSource;
				f.ShowDialog();
				}
			}

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
				}
			base.Dispose(disposing);
			}

		/// <summary>
		/// Any height above 19 (one line) makes the box multiline with both scroll bars. The label
		/// is placed 3 pixels lower so it lines up with the text.
		/// </summary>
		TextBox AddTextBox(string name, string caption, int top, int height) {
			var label = new Label { AutoSize = true, Location = new Point(3, top + 3), Text = caption };
			var edit = new TextBox {
				Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
				Location = new Point(130, top), Name = name, ReadOnly = true,
				Multiline = height > 19, ScrollBars = height > 19 ? ScrollBars.Both : ScrollBars.None,
				Size = new Size(460, height),
				};
			this.Controls.Add(edit);
			this.Controls.Add(label);
			return edit;
			}

		/// <summary>
		/// Every button uses the same caption; the label beside it tells the two buttons apart.
		/// </summary>
		Button AddSourceButton(string name, string caption, int top, EventHandler click) {
			var label = new Label { AutoSize = true, Location = new Point(3, top + 5), Text = caption };
			var button = new Button { Location = new Point(130, top), Name = name, Size = new Size(121, 23), Text = "確認／テスト", UseVisualStyleBackColor = true };
			button.Click += click;
			this.Controls.Add(button);
			this.Controls.Add(label);
			return button;
			}

		/// <summary>
		/// Rows are stacked about 6 pixels apart: the script output box at 90 with height 60 ends
		/// at 150, so the next row starts at 156.
		/// </summary>
		void InitializeComponent() {
			this.SuspendLayout();
			this.editOverTheGateURL = AddTextBox("editOverTheGateURL", "年齢認証URL", 8, 19);
			this.btnTopPageSource = AddSourceButton("btnTopPageSource", "トップページソース", 33, new EventHandler(this.btnTopPageSource_Click));
			this.btnOverTheGateSource = AddSourceButton("btnOverTheGateSource", "認証後のページソース", 61, new EventHandler(this.btnOverTheGateSource_Click));
			this.editScriptOutput = AddTextBox("editScriptOutput", "スクリプト出力", 90, 60);
			this.editHeadersBefore = AddTextBox("editHeadersBefore", "HTTPヘッダ(前)", 156, 45);
			this.editHeadersAfter = AddTextBox("editHeadersAfter", "HTTPヘッダ(後)", 207, 45);
			this.editCookiesBefore = AddTextBox("editCookiesBefore", "Cookie(前)", 258, 45);
			this.editCookiesAfter = AddTextBox("editCookiesAfter", "Cookie(後)", 309, 45);
			this.AutoScaleDimensions = new SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "PanelEnterR18";
			this.Size = new Size(597, 360);
			this.ResumeLayout(false);
			this.PerformLayout();
			}
		}
	}
