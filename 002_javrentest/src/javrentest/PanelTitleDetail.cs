using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace javrentest {
    public class PanelTitleDetail : UserControl {
        private IContainer components = null;
        private Label label1;
        private TextBox editSearchURL;
        private Label label2;
        private ListView lvTitleInfo;
        private ColumnHeader colName;
        private ColumnHeader colData;

        public PanelTitleDetail() {
            InitializeComponent();
        }

        public string URL {
            get {
                return editSearchURL.Text;
            }
            set {
                editSearchURL.Text = value;
            }
        }

        /// <summary>
        /// Rows are appended without clearing the list first, so a second call adds a second set
        /// below the first.
        /// </summary>
        public void SetVariables(PluginInterface.TitleInfo titleinfo) {
            lvTitleInfo.Items.Add("検索型番").SubItems.Add(titleinfo.searchproductcode);
            lvTitleInfo.Items.Add("サイト上の型番").SubItems.Add(titleinfo.siteproductcode);
            lvTitleInfo.Items.Add("タイトル").SubItems.Add(titleinfo.Title);
            lvTitleInfo.Items.Add("シリーズ").SubItems.Add(titleinfo.Series);
            lvTitleInfo.Items.Add("メーカー／販売者").SubItems.Add(titleinfo.seller);
            lvTitleInfo.Items.Add("レーベル").SubItems.Add(titleinfo.label);
            lvTitleInfo.Items.Add("発売日").SubItems.Add(titleinfo.releasedate);
            lvTitleInfo.Items.Add("出演者").SubItems.Add(string.Join(",", titleinfo.cast));
            lvTitleInfo.Items.Add("ジャンル").SubItems.Add(string.Join(",", titleinfo.genre));
            lvTitleInfo.Items.Add("ユーザ定義1").SubItems.Add(string.Join(",", titleinfo.userdef1));
            lvTitleInfo.Items.Add("ユーザ定義2").SubItems.Add(string.Join(",", titleinfo.userdef2));
            lvTitleInfo.Items.Add("ユーザ定義3").SubItems.Add(string.Join(",", titleinfo.userdef3));
            lvTitleInfo.Items.Add("詳細ページ").SubItems.Add(string.Join(",", titleinfo.url));
            lvTitleInfo.Items.Add("パッケージ画像").SubItems.Add(string.Join(",", titleinfo.pkgimgurl));
            lvTitleInfo.Items.Add("サムネイル画像").SubItems.Add(string.Join(",", titleinfo.thumburl));
            // SortScore is formatted with the current culture.
            lvTitleInfo.Items.Add("ソートスコア").SubItems.Add(titleinfo.SortScore.ToString());

            foreach (ListViewItem item in lvTitleInfo.Items) {
                if (Regex.IsMatch(item.SubItems[1].Text, @"^https?://", RegexOptions.IgnoreCase)) {
                    // Without this, the item's own style overrides the sub-item's colour and font.
                    item.UseItemStyleForSubItems = false;
                    item.SubItems[1].ForeColor = Color.Blue;
                    item.SubItems[1].Font = new Font(item.Font, FontStyle.Underline);
                }
            }
        }

        private void lvTitleInfo_Resize(object sender, EventArgs e) {
            // Gives the value column whatever width the name column leaves, minus 20 pixels. For
            // example, a 431-pixel client area gives 431 - 120 - 20 = 291.
            colData.Width = lvTitleInfo.ClientSize.Width - colName.Width - 20;
        }

        private void lvTitleInfo_MouseMove(object sender, MouseEventArgs e) {
            // Reset on every move so the hand shows only while the pointer is over a link cell.
            lvTitleInfo.Cursor = Cursors.Default;
            try {
                var hittest = lvTitleInfo.HitTest(e.X, e.Y);
                // Only sub-item index 1, the value column, counts; clicks on the name column or
                // outside any column are ignored.
                if (hittest != null && hittest.Item != null && hittest.Item.SubItems.IndexOf(hittest.SubItem) == 1) {
                    if (Regex.IsMatch(hittest.Item.SubItems[1].Text, @"^https?://", RegexOptions.IgnoreCase)) {
                        lvTitleInfo.Cursor = Cursors.Hand;
                    }
                }
            } catch (Exception) { }
        }

        private void lvTitleInfo_MouseDown(object sender, MouseEventArgs e) {
            try {
                var hittest = lvTitleInfo.HitTest(e.X, e.Y);
                if (hittest != null && hittest.Item != null && hittest.Item.SubItems.IndexOf(hittest.SubItem) == 1) {
                    var url = hittest.Item.SubItems[1].Text;
                    if (Regex.IsMatch(url, @"^https?://", RegexOptions.IgnoreCase)) {
                        // Opens the link with the shell's handler for the URL; any failure is
                        // swallowed by the catch below.
                        System.Diagnostics.Process.Start(url);
                    }
                }
            } catch (Exception) { }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The three lvTitleInfo event subscriptions below are what connect the handlers above to
        /// the list.
        /// </summary>
        private void InitializeComponent() {
            this.label1 = new Label();
            this.editSearchURL = new TextBox();
            this.label2 = new Label();
            this.lvTitleInfo = new ListView();
            this.colName = new ColumnHeader();
            this.colData = new ColumnHeader();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 10);
            this.label1.Name = "label1";
            this.label1.Size = new Size(27, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "URL";
            // 
            // editSearchURL
            // 
            this.editSearchURL.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.editSearchURL.Location = new Point(74, 7);
            this.editSearchURL.Name = "editSearchURL";
            this.editSearchURL.ReadOnly = true;
            this.editSearchURL.Size = new Size(435, 19);
            this.editSearchURL.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(3, 32);
            this.label2.Name = "label2";
            this.label2.Size = new Size(64, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "タイトル情報";
            // 
            // lvTitleInfo
            // 
            this.lvTitleInfo.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lvTitleInfo.Columns.AddRange(new ColumnHeader[] {
            this.colName,
            this.colData});
            this.lvTitleInfo.HideSelection = false;
            this.lvTitleInfo.Location = new Point(74, 32);
            this.lvTitleInfo.Name = "lvTitleInfo";
            this.lvTitleInfo.Size = new Size(435, 366);
            this.lvTitleInfo.TabIndex = 3;
            this.lvTitleInfo.UseCompatibleStateImageBehavior = false;
            this.lvTitleInfo.View = View.Details;
            this.lvTitleInfo.MouseDown += new MouseEventHandler(this.lvTitleInfo_MouseDown);
            this.lvTitleInfo.MouseMove += new MouseEventHandler(this.lvTitleInfo_MouseMove);
            this.lvTitleInfo.Resize += new EventHandler(this.lvTitleInfo_Resize);
            // 
            // colName
            // 
            this.colName.Text = "名前";
            this.colName.Width = 120;
            // 
            // colData
            // 
            this.colData.Text = "値";
            this.colData.Width = 200;
            // 
            // PanelTitleDetail
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lvTitleInfo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.editSearchURL);
            this.Controls.Add(this.label1);
            this.Name = "PanelTitleDetail";
            this.Size = new Size(512, 401);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
