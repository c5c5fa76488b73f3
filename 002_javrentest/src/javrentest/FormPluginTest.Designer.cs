namespace javrentest
{
    partial class FormPluginTest
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelTester = new System.Windows.Forms.Panel();
            this.panelContainer = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.tvSession = new System.Windows.Forms.TreeView();
            this.panelOperation = new System.Windows.Forms.Panel();
            this.editProductCode = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnInitialize = new System.Windows.Forms.Button();
            this.btnGetDetail = new System.Windows.Forms.Button();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnInitializeSession = new System.Windows.Forms.Button();
            this.btnEnterR18 = new System.Windows.Forms.Button();
            this.editPluginInfo = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panelTester.SuspendLayout();
            this.panelOperation.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTester
            // 
            this.panelTester.Controls.Add(this.panelContainer);
            this.panelTester.Controls.Add(this.splitter1);
            this.panelTester.Controls.Add(this.tvSession);
            this.panelTester.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTester.Location = new System.Drawing.Point(0, 72);
            this.panelTester.Name = "panelTester";
            this.panelTester.Size = new System.Drawing.Size(800, 378);
            this.panelTester.TabIndex = 2;
            // 
            // panelContainer
            // 
            this.panelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContainer.Location = new System.Drawing.Point(302, 0);
            this.panelContainer.Name = "panelContainer";
            this.panelContainer.Size = new System.Drawing.Size(498, 378);
            this.panelContainer.TabIndex = 2;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(299, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 378);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // tvSession
            // 
            this.tvSession.Dock = System.Windows.Forms.DockStyle.Left;
            this.tvSession.Location = new System.Drawing.Point(0, 0);
            this.tvSession.Name = "tvSession";
            this.tvSession.Size = new System.Drawing.Size(299, 378);
            this.tvSession.TabIndex = 0;
            this.tvSession.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvSession_AfterSelect);
            // 
            // panelOperation
            // 
            this.panelOperation.Controls.Add(this.editProductCode);
            this.panelOperation.Controls.Add(this.label2);
            this.panelOperation.Controls.Add(this.btnInitialize);
            this.panelOperation.Controls.Add(this.btnGetDetail);
            this.panelOperation.Controls.Add(this.btnSearch);
            this.panelOperation.Controls.Add(this.btnInitializeSession);
            this.panelOperation.Controls.Add(this.btnEnterR18);
            this.panelOperation.Controls.Add(this.editPluginInfo);
            this.panelOperation.Controls.Add(this.label1);
            this.panelOperation.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelOperation.Location = new System.Drawing.Point(0, 0);
            this.panelOperation.Name = "panelOperation";
            this.panelOperation.Size = new System.Drawing.Size(800, 72);
            this.panelOperation.TabIndex = 8;
            // 
            // editProductCode
            // 
            this.editProductCode.Location = new System.Drawing.Point(593, 11);
            this.editProductCode.Name = "editProductCode";
            this.editProductCode.Size = new System.Drawing.Size(195, 19);
            this.editProductCode.TabIndex = 16;
            this.editProductCode.TextChanged += new System.EventHandler(this.editProductCode_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(515, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 12);
            this.label2.TabIndex = 15;
            this.label2.Text = "検索する型番";
            // 
            // btnInitialize
            // 
            this.btnInitialize.Location = new System.Drawing.Point(11, 36);
            this.btnInitialize.Name = "btnInitialize";
            this.btnInitialize.Size = new System.Drawing.Size(75, 23);
            this.btnInitialize.TabIndex = 14;
            this.btnInitialize.Text = "初期化";
            this.toolTip1.SetToolTip(this.btnInitialize, "プラグインを初期化");
            this.btnInitialize.UseVisualStyleBackColor = true;
            this.btnInitialize.Click += new System.EventHandler(this.btnInitialize_Click);
            // 
            // btnGetDetail
            // 
            this.btnGetDetail.Location = new System.Drawing.Point(362, 36);
            this.btnGetDetail.Name = "btnGetDetail";
            this.btnGetDetail.Size = new System.Drawing.Size(75, 23);
            this.btnGetDetail.TabIndex = 13;
            this.btnGetDetail.Text = "詳細取得";
            this.toolTip1.SetToolTip(this.btnGetDetail, "検索でヒットしたタイトルの詳細情報を取得");
            this.btnGetDetail.UseVisualStyleBackColor = true;
            this.btnGetDetail.Visible = false;
            this.btnGetDetail.Click += new System.EventHandler(this.btnGetDetail_Click);
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(281, 36);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 12;
            this.btnSearch.Text = "検索処理";
            this.toolTip1.SetToolTip(this.btnSearch, "型番からタイトルを検索");
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Visible = false;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnInitializeSession
            // 
            this.btnInitializeSession.Enabled = false;
            this.btnInitializeSession.Location = new System.Drawing.Point(173, 36);
            this.btnInitializeSession.Name = "btnInitializeSession";
            this.btnInitializeSession.Size = new System.Drawing.Size(102, 23);
            this.btnInitializeSession.TabIndex = 11;
            this.btnInitializeSession.Text = "セッション初期化";
            this.toolTip1.SetToolTip(this.btnInitializeSession, "検索セッションを初期化、サイト用ProductCode_Prepare.ps1による型番処理");
            this.btnInitializeSession.UseVisualStyleBackColor = true;
            this.btnInitializeSession.Visible = false;
            this.btnInitializeSession.Click += new System.EventHandler(this.btnInitializeSession_Click);
            // 
            // btnEnterR18
            // 
            this.btnEnterR18.Location = new System.Drawing.Point(92, 36);
            this.btnEnterR18.Name = "btnEnterR18";
            this.btnEnterR18.Size = new System.Drawing.Size(75, 23);
            this.btnEnterR18.TabIndex = 10;
            this.btnEnterR18.Text = "年齢認証";
            this.toolTip1.SetToolTip(this.btnEnterR18, "年齢認証プロセスを実施");
            this.btnEnterR18.UseVisualStyleBackColor = true;
            this.btnEnterR18.Visible = false;
            this.btnEnterR18.Click += new System.EventHandler(this.btnEnterR18_Click);
            // 
            // editPluginInfo
            // 
            this.editPluginInfo.Location = new System.Drawing.Point(67, 11);
            this.editPluginInfo.Name = "editPluginInfo";
            this.editPluginInfo.ReadOnly = true;
            this.editPluginInfo.Size = new System.Drawing.Size(429, 19);
            this.editPluginInfo.TabIndex = 9;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(49, 12);
            this.label1.TabIndex = 8;
            this.label1.Text = "プラグイン";
            // 
            // FormPluginTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.panelTester);
            this.Controls.Add(this.panelOperation);
            this.Name = "FormPluginTest";
            this.Text = "プラグインテスト";
            this.panelTester.ResumeLayout(false);
            this.panelOperation.ResumeLayout(false);
            this.panelOperation.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panelTester;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.TreeView tvSession;
        private System.Windows.Forms.Panel panelContainer;
        private System.Windows.Forms.Panel panelOperation;
        private System.Windows.Forms.Button btnInitialize;
        private System.Windows.Forms.Button btnGetDetail;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnInitializeSession;
        private System.Windows.Forms.Button btnEnterR18;
        private System.Windows.Forms.TextBox editPluginInfo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox editProductCode;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
