/*
 * Shows a search URL and lets the user inspect its page source before and after filtering.
 * SetRegex splits the patterns by AfterFilter. Each inspect button opens a modal FormPCRETest
 * loaded with the matching source and pattern set. The Set methods must be called before the
 * buttons are used, or the dialog opens with an empty source and no presets.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using javrenamelib;

namespace javrentest {
	public class PanelSearch : UserControl {
		System.ComponentModel.IContainer components;
		Label label1;
		TextBox editSearchURL;
		Label label2;
		Label label3;
		Button btnPageSouce;
		Button btnFilteredPageSource;
		Button btnBrowser;

		string PageSource = "";
		string FilteredPageSource = "";
		RegexProperty[] SearchRegexBeforeFilter = new RegexProperty[0];
		RegexProperty[] SearchRegexAfterFilter = new RegexProperty[0];

		public PanelSearch() {
			InitializeComponent();
			}

		public string SearchURL {
			get { return this.editSearchURL.Text; }
			set { this.editSearchURL.Text = value; }
			}

		public void SetPageSource(string source) {
			this.PageSource = source;
			}

		public void SetFilteredPageSource(string source) {
			this.FilteredPageSource = source;
			}

		public void SetRegex(RegexProperty[] regex) {
			this.SearchRegexBeforeFilter = regex.Where((a) => !a.AfterFilter).ToArray();
			this.SearchRegexAfterFilter = regex.Where((a) => a.AfterFilter).ToArray();
			}

		void btnPageSouce_Click(object sender, EventArgs e) {
			using (FormPCRETest f = new FormPCRETest()) {
				f.PageSource = this.PageSource;
				f.SearchRegex = this.SearchRegexBeforeFilter;
				f.ShowDialog();
				}
			}

		void btnFilteredPageSource_Click(object sender, EventArgs e) {
			using (FormPCRETest f = new FormPCRETest()) {
				f.PageSource = this.FilteredPageSource;
				f.SearchRegex = this.SearchRegexAfterFilter;
				f.ShowDialog();
				}
			}

		void btnBrowser_Click(object sender, EventArgs e) {
			// The URL text is passed to Process.Start as typed, so the shell decides what opens
			// it.
			Process.Start(this.editSearchURL.Text);
			}

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
				}
			base.Dispose(disposing);
			}

		void InitializeComponent() {
			this.label1 = new Label();
			this.editSearchURL = new TextBox();
			this.label2 = new Label();
			this.label3 = new Label();
			this.btnPageSouce = new Button();
			this.btnFilteredPageSource = new Button();
			this.btnBrowser = new Button();
			this.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new Point(3, 14);
			this.label1.Name = "label1";
			this.label1.Size = new Size(27, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "URL";
			this.editSearchURL.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.editSearchURL.Location = new Point(74, 11);
			this.editSearchURL.Name = "editSearchURL";
			this.editSearchURL.Size = new Size(420, 19);
			this.editSearchURL.TabIndex = 1;
			this.label2.AutoSize = true;
			this.label2.Location = new Point(3, 41);
			this.label2.Name = "label2";
			this.label2.Size = new Size(63, 12);
			this.label2.TabIndex = 2;
			this.label2.Text = "ページソース";
			this.label3.AutoSize = true;
			this.label3.Location = new Point(3, 69);
			this.label3.Name = "label3";
			this.label3.Size = new Size(118, 12);
			this.label3.TabIndex = 3;
			this.label3.Text = "フィルタ後のページソース";
			this.btnPageSouce.Location = new Point(168, 36);
			this.btnPageSouce.Name = "btnPageSouce";
			this.btnPageSouce.Size = new Size(121, 23);
			this.btnPageSouce.TabIndex = 4;
			this.btnPageSouce.Text = "確認／テスト";
			this.btnPageSouce.UseVisualStyleBackColor = true;
			this.btnPageSouce.Click += new EventHandler(this.btnPageSouce_Click);
			this.btnFilteredPageSource.Location = new Point(168, 64);
			this.btnFilteredPageSource.Name = "btnFilteredPageSource";
			this.btnFilteredPageSource.Size = new Size(121, 23);
			this.btnFilteredPageSource.TabIndex = 5;
			this.btnFilteredPageSource.Text = "確認／テスト";
			this.btnFilteredPageSource.UseVisualStyleBackColor = true;
			this.btnFilteredPageSource.Click += new EventHandler(this.btnFilteredPageSource_Click);
			this.btnBrowser.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnBrowser.Location = new Point(500, 9);
			this.btnBrowser.Name = "btnBrowser";
			this.btnBrowser.Size = new Size(94, 23);
			this.btnBrowser.TabIndex = 6;
			this.btnBrowser.Text = "ブラウザで開く";
			this.btnBrowser.UseVisualStyleBackColor = true;
			this.btnBrowser.Click += new EventHandler(this.btnBrowser_Click);
			this.AutoScaleDimensions = new SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.btnBrowser);
			this.Controls.Add(this.btnFilteredPageSource);
			this.Controls.Add(this.btnPageSouce);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.editSearchURL);
			this.Controls.Add(this.label1);
			this.Name = "PanelSearch";
			this.Size = new Size(597, 94);
			this.ResumeLayout(false);
			this.PerformLayout();
			}
		}
	}
