namespace javrentest {
    partial class PanelPCRETest {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose( bool disposing ) {
            if( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.lbResultCount = new System.Windows.Forms.Label();
            this.listResult = new System.Windows.Forms.ListView();
            this.colValueName = new System.Windows.Forms.ColumnHeader();
            this.colValue = new System.Windows.Forms.ColumnHeader();
            this.cmResult = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmCopyToSource = new System.Windows.Forms.ToolStripMenuItem();
            this.cmCopyToClipboard = new System.Windows.Forms.ToolStripMenuItem();
            this.btnTest = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.editSource = new System.Windows.Forms.TextBox();
            this.editRegex = new System.Windows.Forms.ComboBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnReset = new System.Windows.Forms.Button();
            this.btnPaste = new System.Windows.Forms.Button();
            this.btnCopy = new System.Windows.Forms.Button();
            this.cmResult.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbResultCount
            // 
            this.lbResultCount.AutoSize = true;
            this.lbResultCount.Location = new System.Drawing.Point(330, 56);
            this.lbResultCount.Name = "lbResultCount";
            this.lbResultCount.Size = new System.Drawing.Size(53, 12);
            this.lbResultCount.TabIndex = 24;
            this.lbResultCount.Text = "抽出結果";
            // 
            // listResult
            // 
            this.listResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listResult.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colValueName,
            this.colValue});
            this.listResult.ContextMenuStrip = this.cmResult;
            this.listResult.FullRowSelect = true;
            this.listResult.HideSelection = false;
            this.listResult.Location = new System.Drawing.Point(326, 72);
            this.listResult.MultiSelect = false;
            this.listResult.Name = "listResult";
            this.listResult.Size = new System.Drawing.Size(567, 332);
            this.listResult.TabIndex = 23;
            this.listResult.UseCompatibleStateImageBehavior = false;
            this.listResult.View = System.Windows.Forms.View.Details;
            this.listResult.VirtualMode = true;
            this.listResult.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listResult_ItemSelectionChanged);
            this.listResult.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.listResult_RetrieveVirtualItem);
            this.listResult.Resize += new System.EventHandler(this.listResult_Resize);
            // 
            // colValueName
            // 
            this.colValueName.Text = "名前";
            this.colValueName.Width = 150;
            // 
            // colValue
            // 
            this.colValue.Text = "抽出されたテキスト";
            this.colValue.Width = 220;
            // 
            // cmResult
            // 
            this.cmResult.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmCopyToSource,
            this.cmCopyToClipboard});
            this.cmResult.Name = "cmResult";
            this.cmResult.Size = new System.Drawing.Size(169, 48);
            // 
            // cmCopyToSource
            // 
            this.cmCopyToSource.Name = "cmCopyToSource";
            this.cmCopyToSource.Size = new System.Drawing.Size(168, 22);
            this.cmCopyToSource.Text = "HTMLソースにコピー";
            this.cmCopyToSource.Click += new System.EventHandler(this.cmCopyToSource_Click);
            // 
            // cmCopyToClipboard
            // 
            this.cmCopyToClipboard.Name = "cmCopyToClipboard";
            this.cmCopyToClipboard.Size = new System.Drawing.Size(168, 22);
            this.cmCopyToClipboard.Text = "クリップボードにコピー";
            this.cmCopyToClipboard.Click += new System.EventHandler(this.cmCopyToClipboard_Click);
            // 
            // btnTest
            // 
            this.btnTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTest.Enabled = false;
            this.btnTest.Location = new System.Drawing.Point(848, 27);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(45, 19);
            this.btnTest.TabIndex = 22;
            this.btnTest.Text = "テスト";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(330, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(79, 12);
            this.label3.TabIndex = 21;
            this.label3.Text = "正規表現テスト";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 12);
            this.label2.TabIndex = 19;
            this.label2.Text = "HTMLソース";
            // 
            // editSource
            // 
            this.editSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.editSource.Location = new System.Drawing.Point(0, 38);
            this.editSource.Multiline = true;
            this.editSource.Name = "editSource";
            this.editSource.ReadOnly = true;
            this.editSource.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.editSource.Size = new System.Drawing.Size(317, 366);
            this.editSource.TabIndex = 18;
            // 
            // editRegex
            // 
            this.editRegex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.editRegex.FormattingEnabled = true;
            this.editRegex.Location = new System.Drawing.Point(326, 27);
            this.editRegex.Name = "editRegex";
            this.editRegex.Size = new System.Drawing.Size(516, 20);
            this.editRegex.TabIndex = 26;
            this.editRegex.SelectedIndexChanged += new System.EventHandler(this.editRegex_SelectedIndexChanged);
            this.editRegex.TextChanged += new System.EventHandler(this.editRegex_TextChanged);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(248, 10);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(55, 19);
            this.btnReset.TabIndex = 29;
            this.btnReset.Text = "リセット";
            this.toolTip1.SetToolTip(this.btnReset, "最初の内容に戻す");
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnPaste
            // 
            this.btnPaste.Location = new System.Drawing.Point(187, 10);
            this.btnPaste.Name = "btnPaste";
            this.btnPaste.Size = new System.Drawing.Size(55, 19);
            this.btnPaste.TabIndex = 28;
            this.btnPaste.Text = "ペースト";
            this.toolTip1.SetToolTip(this.btnPaste, "クリップボードから貼り付け");
            this.btnPaste.UseVisualStyleBackColor = true;
            this.btnPaste.Click += new System.EventHandler(this.btnPaste_Click);
            // 
            // btnCopy
            // 
            this.btnCopy.Location = new System.Drawing.Point(132, 10);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(49, 19);
            this.btnCopy.TabIndex = 27;
            this.btnCopy.Text = "コピー";
            this.toolTip1.SetToolTip(this.btnCopy, "クリップボードにコピー");
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // PanelPCRETest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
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
            this.Size = new System.Drawing.Size(908, 407);
            this.cmResult.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbResultCount;
        private System.Windows.Forms.ListView listResult;
        private System.Windows.Forms.ColumnHeader colValueName;
        private System.Windows.Forms.ColumnHeader colValue;
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox editSource;
        private System.Windows.Forms.ContextMenuStrip cmResult;
        private System.Windows.Forms.ToolStripMenuItem cmCopyToSource;
        private System.Windows.Forms.ToolStripMenuItem cmCopyToClipboard;
        private System.Windows.Forms.ComboBox editRegex;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.Button btnPaste;
        private System.Windows.Forms.Button btnReset;
    }
}
