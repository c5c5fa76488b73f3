/*
 * Lists each entry of a Hashtable as a row sorted by key, showing the key, a display name and the
 * value. The display name comes from TitleInfo.GetDisplayString, and six keys fall back to fixed
 * names. The value is shown only when it is a string or a string array, and a string array is
 * joined with commas. Resizing the list stretches the value column to fill the width.
 */
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PluginInterface;

namespace javrentest {
	public class PanelHashtable : UserControl {
		System.ComponentModel.IContainer components;
		Label label2;
		ListView lvTitleInfo;
		ColumnHeader colName;
		ColumnHeader colData;
		ColumnHeader colDataName;

		public PanelHashtable() {
			InitializeComponent();
			}

		public void SetVariables(Hashtable data) {
			// Every key must be a string or the cast throws. Rows are appended without clearing,
			// so calling this twice lists each key twice.
			foreach (string pp in data.Keys.Cast<string>().OrderBy((a) => a)) {
				ListViewItem lvi = this.lvTitleInfo.Items.Add(pp);
				string dn = PluginInterface.TitleInfo.GetDisplayString(pp).Trim();
				if (dn.Length == 0) {
					switch (pp) {
						case "filenamepolicy":
							dn = "ファイル名ポリシー";
							break;
						case "searchproductcode":
							dn = "検索型番";
							break;
						case "siteproductcode":
							dn = "サイト上の型番";
							break;
						case "SiteName":
							dn = "サイト名";
							break;
						case "separator":
							dn = "区切り文字";
							break;
						case "Combinator":
							dn = "結合文字";
							break;
						}
					}
				// A key with no display name keeps only its key cell and never shows its value.
				// Values must be non-null, since GetType is called on them.
				if (dn.Length > 0) {
					lvi.SubItems.Add(dn);
					if (data[pp].GetType() == typeof(string[])) {
						lvi.SubItems.Add(string.Join(",", (string[])data[pp]));
						}
					else if (data[pp].GetType() == typeof(string)) {
						lvi.SubItems.Add((string)data[pp]);
						}
					}
				}
			}

		void lvTitleInfo_Resize(object sender, System.EventArgs e) {
			// Gives the value column the space left after the two fixed columns and a 20 px
			// margin. For example, 435 − 120 − 120 − 20 = 175.
			this.colData.Width = this.lvTitleInfo.ClientSize.Width-this.colName.Width-this.colDataName.Width-20;
			}

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
				}
			base.Dispose(disposing);
			}

		void InitializeComponent() {
			this.label2 = new Label();
			this.lvTitleInfo = new ListView();
			this.colDataName = new ColumnHeader();
			this.colName = new ColumnHeader();
			this.colData = new ColumnHeader();
			this.SuspendLayout();
			this.label2.AutoSize = true;
			this.label2.Location = new Point(3, 3);
			this.label2.Name = "label2";
			this.label2.Size = new Size(64, 12);
			this.label2.TabIndex = 2;
			this.label2.Text = "タイトル情報";
			this.lvTitleInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lvTitleInfo.Columns.AddRange(new ColumnHeader[] { this.colDataName, this.colName, this.colData });
			this.lvTitleInfo.HideSelection = false;
			this.lvTitleInfo.Location = new Point(74, 3);
			this.lvTitleInfo.Name = "lvTitleInfo";
			this.lvTitleInfo.Size = new Size(435, 395);
			this.lvTitleInfo.TabIndex = 3;
			this.lvTitleInfo.UseCompatibleStateImageBehavior = false;
			this.lvTitleInfo.View = View.Details;
			this.lvTitleInfo.Resize += new System.EventHandler(this.lvTitleInfo_Resize);
			this.colDataName.Text = "データ名";
			this.colDataName.Width = 120;
			this.colName.Text = "名前";
			this.colName.Width = 120;
			this.colData.Text = "値";
			this.colData.Width = 180;
			this.AutoScaleDimensions = new SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.lvTitleInfo);
			this.Controls.Add(this.label2);
			this.Name = "PanelHashtable";
			this.Size = new Size(512, 401);
			this.ResumeLayout(false);
			this.PerformLayout();
			}
		}
	}
