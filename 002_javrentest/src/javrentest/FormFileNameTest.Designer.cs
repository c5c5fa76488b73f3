namespace javrentest
{
    partial class FormFileNameTest
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cbTitleList = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tvTitleInfo = new System.Windows.Forms.TreeView();
            this.panelContainer = new System.Windows.Forms.Panel();
            this.btnNormalize = new System.Windows.Forms.Button();
            this.btnTagRemap = new System.Windows.Forms.Button();
            this.btnScriptRewrite = new System.Windows.Forms.Button();
            this.btnPolicy = new System.Windows.Forms.Button();
            this.btnRewrite = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cbTitleList
            // 
            this.cbTitleList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTitleList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTitleList.FormattingEnabled = true;
            this.cbTitleList.Location = new System.Drawing.Point(91, 9);
            this.cbTitleList.Name = "cbTitleList";
            this.cbTitleList.Size = new System.Drawing.Size(561, 20);
            this.cbTitleList.TabIndex = 0;
            this.cbTitleList.SelectedIndexChanged += new System.EventHandler(this.cbTitleList_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "対象タイトル";
            // 
            // tvTitleInfo
            // 
            this.tvTitleInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.tvTitleInfo.Location = new System.Drawing.Point(12, 68);
            this.tvTitleInfo.Name = "tvTitleInfo";
            this.tvTitleInfo.Size = new System.Drawing.Size(215, 418);
            this.tvTitleInfo.TabIndex = 6;
            this.tvTitleInfo.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvTitleInfo_AfterSelect);
            // 
            // panelContainer
            // 
            this.panelContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelContainer.Location = new System.Drawing.Point(231, 68);
            this.panelContainer.Name = "panelContainer";
            this.panelContainer.Size = new System.Drawing.Size(421, 418);
            this.panelContainer.TabIndex = 7;
            // 
            // btnNormalize
            // 
            this.btnNormalize.Location = new System.Drawing.Point(134, 39);
            this.btnNormalize.Name = "btnNormalize";
            this.btnNormalize.Size = new System.Drawing.Size(75, 23);
            this.btnNormalize.TabIndex = 2;
            this.btnNormalize.Text = "正規化";
            this.toolTip1.SetToolTip(this.btnNormalize, "型番の整形、タイトルからの出演者名除去、記号半角化等");
            this.btnNormalize.UseVisualStyleBackColor = true;
            this.btnNormalize.Visible = false;
            this.btnNormalize.Click += new System.EventHandler(this.btnNormalize_Click);
            // 
            // btnTagRemap
            // 
            this.btnTagRemap.Location = new System.Drawing.Point(215, 39);
            this.btnTagRemap.Name = "btnTagRemap";
            this.btnTagRemap.Size = new System.Drawing.Size(75, 23);
            this.btnTagRemap.TabIndex = 3;
            this.btnTagRemap.Text = "タグの置換";
            this.toolTip1.SetToolTip(this.btnTagRemap, "TagExplorerからのタグ置き換え情報を反映");
            this.btnTagRemap.UseVisualStyleBackColor = true;
            this.btnTagRemap.Visible = false;
            this.btnTagRemap.Click += new System.EventHandler(this.btnTagRemap_Click);
            // 
            // btnScriptRewrite
            // 
            this.btnScriptRewrite.Location = new System.Drawing.Point(296, 39);
            this.btnScriptRewrite.Name = "btnScriptRewrite";
            this.btnScriptRewrite.Size = new System.Drawing.Size(134, 23);
            this.btnScriptRewrite.TabIndex = 4;
            this.btnScriptRewrite.Text = "スクリプトによる書き換え";
            this.toolTip1.SetToolTip(this.btnScriptRewrite, "FileName_Prepare.ps1による情報書き換え");
            this.btnScriptRewrite.UseVisualStyleBackColor = true;
            this.btnScriptRewrite.Visible = false;
            this.btnScriptRewrite.Click += new System.EventHandler(this.btnScriptRewrite_Click);
            // 
            // btnPolicy
            // 
            this.btnPolicy.Location = new System.Drawing.Point(436, 39);
            this.btnPolicy.Name = "btnPolicy";
            this.btnPolicy.Size = new System.Drawing.Size(87, 23);
            this.btnPolicy.TabIndex = 5;
            this.btnPolicy.Text = "ポリシー適用";
            this.toolTip1.SetToolTip(this.btnPolicy, "ファイル名生成ポリシー");
            this.btnPolicy.UseVisualStyleBackColor = true;
            this.btnPolicy.Visible = false;
            this.btnPolicy.Click += new System.EventHandler(this.btnPolicy_Click);
            // 
            // btnRewrite
            // 
            this.btnRewrite.Enabled = false;
            this.btnRewrite.Location = new System.Drawing.Point(14, 39);
            this.btnRewrite.Name = "btnRewrite";
            this.btnRewrite.Size = new System.Drawing.Size(114, 23);
            this.btnRewrite.TabIndex = 1;
            this.btnRewrite.Text = "検索後の書き換え";
            this.toolTip1.SetToolTip(this.btnRewrite, "タイトル情報の書き換え。TitleInfo_Prepare.ps1による書き換え");
            this.btnRewrite.UseVisualStyleBackColor = true;
            this.btnRewrite.Click += new System.EventHandler(this.btnRewrite_Click);
            // 
            // FormFileNameTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(660, 498);
            this.Controls.Add(this.btnRewrite);
            this.Controls.Add(this.btnPolicy);
            this.Controls.Add(this.btnScriptRewrite);
            this.Controls.Add(this.btnTagRemap);
            this.Controls.Add(this.btnNormalize);
            this.Controls.Add(this.panelContainer);
            this.Controls.Add(this.tvTitleInfo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbTitleList);
            this.Name = "FormFileNameTest";
            this.Text = "ファイル名生成テスト";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cbTitleList;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TreeView tvTitleInfo;
        private System.Windows.Forms.Panel panelContainer;
        private System.Windows.Forms.Button btnNormalize;
        private System.Windows.Forms.Button btnTagRemap;
        private System.Windows.Forms.Button btnScriptRewrite;
        private System.Windows.Forms.Button btnPolicy;
        private System.Windows.Forms.Button btnRewrite;
        private System.Windows.Forms.ToolTip toolTip1;
        private PluginInterface.TitleInfo RewritedTitleInfo;
        private PluginInterface.TitleInfo NormalizedTitleInfo;
        private PluginInterface.TitleInfo TagRemappedTitleInfo;
        private System.Collections.Hashtable ScriptRewritedTitleInfo;
    }
}
