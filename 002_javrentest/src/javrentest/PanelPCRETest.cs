/*
 * Tests a regular expression against a page's source and lists every captured group in a virtual
 * list. PageSource sets both the source box and the copy that reset restores, and SearchRegex adds
 * preset patterns to the combo box. The Test button is enabled only while the combo text compiles
 * as a pattern. A selected result can be copied to the clipboard, or copied into the source box so
 * a further pattern can run on it.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using javrenamelib;
using System.Collections.Generic;
using System.Linq;

namespace javrentest {
	public class PanelPCRETest : UserControl {
		System.ComponentModel.IContainer components;
		Label lbResultCount;
		ListView listResult;
		ColumnHeader colValueName;
		ColumnHeader colValue;
		Button btnTest;
		Label label3;
		Label label2;
		TextBox editSource;
		ContextMenuStrip cmResult;
		ToolStripMenuItem cmCopyToSource;
		ToolStripMenuItem cmCopyToClipboard;
		ComboBox editRegex;
		ToolTip toolTip1;
		Button btnCopy;
		Button btnPaste;
		Button btnReset;

		/// <summary>
		/// Backing store for the virtual list, rebuilt on each test.
		/// </summary>
		List<MatchResult> Result = new List<MatchResult>();
		string OriginalSource = "";

		public PanelPCRETest() {
			InitializeComponent();
		}

		public string PageSource {
			get { return this.editSource.Text; }
			set {
				this.OriginalSource = value;
				this.editSource.Text = value;
			}
		}

		public RegexProperty[] SearchRegex {
			get {
				// Returns only the preset items, never the text typed into the combo box.
				return this.editRegex.Items.Cast<RegexProperty>().ToArray();
				}
			set {
				// Appends rather than replaces, and drops presets whose pattern is empty.
				this.editRegex.Items.AddRange(value.Where((a) => a.RegexPattern.Length > 0).ToArray());
				}
			}

		void btnTest_Click(object sender, EventArgs e) {
			this.listResult.BeginUpdate();
			this.Result.Clear();
			// Singleline lets "." match newlines across the HTML. The compile check in
			// editRegex_TextChanged runs without this option.
			Match m = Regex.Match(this.editSource.Text, this.editRegex.Text, RegexOptions.Singleline);
			while (m.Success) {
				int gn = 1;
				// Unnamed groups report their number as their name. With capture groups, group 0
				// is skipped and only groups 1 and up are listed. A pattern with no groups lists
				// the whole match instead. For example, "a(b)(c)" on "abcabc" gives 4 rows, and
				// "ab" on the same text gives 2.
				if (m.Groups.Count == 1) { gn = 0; }
				for (int gi = gn; gi < m.Groups.Count; gi++) {
					Group g = m.Groups[gi];
					this.Result.Add(new MatchResult(g.Name, g.Value));
					}
				m = m.NextMatch();
				}
			// The list asks for rows through RetrieveVirtualItem, so setting the count is what
			// shows the new results.
			this.listResult.VirtualListSize = this.Result.Count;
			this.listResult.EndUpdate();
			this.lbResultCount.Text = "抽出結果: " + this.Result.Count.ToString();
			}

		void listResult_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e) {
			if (e.ItemIndex < this.Result.Count) {
				e.Item = new ListViewItem(this.Result[e.ItemIndex].Name);
				e.Item.SubItems.Add(this.Result[e.ItemIndex].Value);
				}
			}

		void listResult_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
			this.cmCopyToClipboard.Enabled = this.listResult.SelectedIndices.Count>0;
			this.cmCopyToSource.Enabled = this.listResult.SelectedIndices.Count>0;
			}

		void cmCopyToClipboard_Click(object sender, EventArgs e) {
			// The clipboard takes no empty text, so an empty value is not copied.
			if (this.listResult.SelectedIndices.Count > 0 && this.Result[this.listResult.SelectedIndices[0]].Value.Length > 0) {
				Clipboard.SetText(this.Result[this.listResult.SelectedIndices[0]].Value);
				}
			}

		void cmCopyToSource_Click(object sender, EventArgs e) {
			if (this.listResult.SelectedIndices.Count > 0) {
				// The source box is read-only, so only this, paste and reset change its text.
				this.editSource.Text = this.Result[this.listResult.SelectedIndices[0]].Value;
				}
			}

		void editRegex_TextChanged(object sender, EventArgs e) {
			this.toolTip1.SetToolTip(this.editRegex, "");
			try {
				if (editRegex.Text.Length > 0) {
					// The compiled regex is discarded; building it only checks the syntax, and a
					// failure puts the error message in the tooltip.
					Regex r = new Regex(this.editRegex.Text);
					this.btnTest.Enabled = true;
					}
				else { this.btnTest.Enabled = false; }
				}
			catch (ArgumentException ae) {
				this.toolTip1.SetToolTip(this.editRegex, ae.Message);
				this.btnTest.Enabled = false;
				}
			}

		void editRegex_SelectedIndexChanged(object sender, EventArgs e) {
			if (this.editRegex.SelectedIndex != -1) {
				// Deferred with BeginInvoke, so the pattern is written after the combo box
				// finishes handling the selection.
				this.BeginInvoke(new Action(() =>
					this.editRegex.Text = ((RegexProperty)this.editRegex.Items[this.editRegex.SelectedIndex]).RegexPattern
					));
				}
			}

		void btnCopy_Click(object sender, EventArgs e) {
			if (this.editSource.Text.Length > 0) {
				Clipboard.SetText(this.editSource.Text);
				}
			}

		void btnPaste_Click(object sender, EventArgs e) {
			if (Clipboard.ContainsText()) {
				this.editSource.Text = Clipboard.GetText();
				}
			}

		void btnReset_Click(object sender, EventArgs e) {
			this.editSource.Text = this.OriginalSource;
			}

		void listResult_Resize(object sender, EventArgs e) {
			// Fills the remaining width after the name column, minus a 20 px margin.
			this.colValue.Width = this.listResult.ClientSize.Width-this.colValueName.Width-20;
			}

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
				}
			base.Dispose(disposing);
			}

		void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.lbResultCount = new Label();
			this.listResult = new ListView();
			this.colValueName = new ColumnHeader();
			this.colValue = new ColumnHeader();
			this.cmResult = new ContextMenuStrip(this.components);
			this.cmCopyToSource = new ToolStripMenuItem();
			this.cmCopyToClipboard = new ToolStripMenuItem();
			this.btnTest = new Button();
			this.label3 = new Label();
			this.label2 = new Label();
			this.editSource = new TextBox();
			this.editRegex = new ComboBox();
			this.toolTip1 = new ToolTip(this.components);
			this.btnReset = new Button();
			this.btnPaste = new Button();
			this.btnCopy = new Button();
			this.cmResult.SuspendLayout();
			this.SuspendLayout();
			this.lbResultCount.AutoSize = true;
			this.lbResultCount.Location = new Point(330, 56);
			this.lbResultCount.Name = "lbResultCount";
			this.lbResultCount.Size = new Size(53, 12);
			this.lbResultCount.TabIndex = 24;
			this.lbResultCount.Text = "抽出結果";
			this.listResult.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listResult.Columns.AddRange(new ColumnHeader[] { this.colValueName, this.colValue });
			this.listResult.ContextMenuStrip = this.cmResult;
			this.listResult.FullRowSelect = true;
			this.listResult.HideSelection = false;
			this.listResult.Location = new Point(326, 72);
			this.listResult.MultiSelect = false;
			this.listResult.Name = "listResult";
			this.listResult.Size = new Size(567, 332);
			this.listResult.TabIndex = 23;
			this.listResult.UseCompatibleStateImageBehavior = false;
			this.listResult.View = View.Details;
			this.listResult.VirtualMode = true;
			this.listResult.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.listResult_ItemSelectionChanged);
			this.listResult.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(this.listResult_RetrieveVirtualItem);
			this.listResult.Resize += new EventHandler(this.listResult_Resize);
			this.colValueName.Text = "名前";
			this.colValueName.Width = 150;
			this.colValue.Text = "抽出されたテキスト";
			this.colValue.Width = 220;
			this.cmResult.Items.AddRange(new ToolStripItem[] { this.cmCopyToSource, this.cmCopyToClipboard });
			this.cmResult.Name = "cmResult";
			this.cmResult.Size = new Size(169, 48);
			this.cmCopyToSource.Name = "cmCopyToSource";
			this.cmCopyToSource.Size = new Size(168, 22);
			this.cmCopyToSource.Text = "HTMLソースにコピー";
			this.cmCopyToSource.Click += new EventHandler(this.cmCopyToSource_Click);
			this.cmCopyToClipboard.Name = "cmCopyToClipboard";
			this.cmCopyToClipboard.Size = new Size(168, 22);
			this.cmCopyToClipboard.Text = "クリップボードにコピー";
			this.cmCopyToClipboard.Click += new EventHandler(this.cmCopyToClipboard_Click);
			this.btnTest.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnTest.Enabled = false;
			this.btnTest.Location = new Point(848, 27);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new Size(45, 19);
			this.btnTest.TabIndex = 22;
			this.btnTest.Text = "テスト";
			this.btnTest.UseVisualStyleBackColor = true;
			this.btnTest.Click += new EventHandler(this.btnTest_Click);
			this.label3.AutoSize = true;
			this.label3.Location = new Point(330, 10);
			this.label3.Name = "label3";
			this.label3.Size = new Size(79, 12);
			this.label3.TabIndex = 21;
			this.label3.Text = "正規表現テスト";
			this.label2.AutoSize = true;
			this.label2.Location = new Point(3, 13);
			this.label2.Name = "label2";
			this.label2.Size = new Size(63, 12);
			this.label2.TabIndex = 19;
			this.label2.Text = "HTMLソース";
			this.editSource.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.editSource.Location = new Point(0, 38);
			this.editSource.Multiline = true;
			this.editSource.Name = "editSource";
			this.editSource.ReadOnly = true;
			this.editSource.ScrollBars = ScrollBars.Both;
			this.editSource.Size = new Size(317, 366);
			this.editSource.TabIndex = 18;
			this.editRegex.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.editRegex.FormattingEnabled = true;
			this.editRegex.Location = new Point(326, 27);
			this.editRegex.Name = "editRegex";
			this.editRegex.Size = new Size(516, 20);
			this.editRegex.TabIndex = 26;
			this.editRegex.SelectedIndexChanged += new EventHandler(this.editRegex_SelectedIndexChanged);
			this.editRegex.TextChanged += new EventHandler(this.editRegex_TextChanged);
			this.btnReset.Location = new Point(248, 10);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new Size(55, 19);
			this.btnReset.TabIndex = 29;
			this.btnReset.Text = "リセット";
			this.toolTip1.SetToolTip(this.btnReset, "最初の内容に戻す");
			this.btnReset.UseVisualStyleBackColor = true;
			this.btnReset.Click += new EventHandler(this.btnReset_Click);
			this.btnPaste.Location = new Point(187, 10);
			this.btnPaste.Name = "btnPaste";
			this.btnPaste.Size = new Size(55, 19);
			this.btnPaste.TabIndex = 28;
			this.btnPaste.Text = "ペースト";
			this.toolTip1.SetToolTip(this.btnPaste, "クリップボードから貼り付け");
			this.btnPaste.UseVisualStyleBackColor = true;
			this.btnPaste.Click += new EventHandler(this.btnPaste_Click);
			this.btnCopy.Location = new Point(132, 10);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Size = new Size(49, 19);
			this.btnCopy.TabIndex = 27;
			this.btnCopy.Text = "コピー";
			this.toolTip1.SetToolTip(this.btnCopy, "クリップボードにコピー");
			this.btnCopy.UseVisualStyleBackColor = true;
			this.btnCopy.Click += new EventHandler(this.btnCopy_Click);
			this.AutoScaleDimensions = new SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.btnPaste);
			this.Controls.Add(this.btnCopy);
			this.Controls.Add(this.editRegex);
			this.Controls.Add(this.lbResultCount);
			this.Controls.Add(this.listResult);
			this.Controls.Add(this.btnTest);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.editSource);
			this.Name = "PanelPCRETest";
			this.Size = new Size(908, 407);
			this.cmResult.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
			}
		}
	}
