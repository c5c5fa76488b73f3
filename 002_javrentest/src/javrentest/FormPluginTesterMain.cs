/*
 * Reads setting.ini from the program's folder and lists its plugins. Choosing one opens a plugin
 * test window. The product code test sends its result to the last plugin test opened, and the file
 * name test starts from that window's titles.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using javrenamelib;
using PluginInterface;

namespace javrentest {
	/// <summary>
	/// The start window: lists the plugins of setting.ini's folder and opens the testers.
	/// </summary>
	public class FormPluginTesterMain : Form {
		System.ComponentModel.IContainer components;
		Label label1;
		ListBox lbPlugins;
		Button btnPluginTest;
		Button btnFileToProductCode;
		Button btnFileNameTest;

		/// <summary>
		/// The list box items are added from this array in order, so a list index is also an index
		/// into this array.
		/// </summary>
		PluginParam[] Plugins;
		// The plugin test opened last; the other testers work with it.
		FormPluginTest PluginTest;

		public FormPluginTesterMain() {
			InitializeComponent();
			// The path comes from the entry assembly's location, so the working directory does not
			// matter; Load runs before GetPlugins reads the plugins.
			var setting = new Setting(Path.Combine(Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath), "setting.ini"));
			setting.Load();
			Plugins = setting.GetPlugins();
			this.lbPlugins.Items.AddRange(Plugins.Select(p => (object)Path.GetFileName(p.Name)).ToArray());
			}

		void btnPluginTest_Click(object sender, EventArgs e) {
			// Double-clicking the list also calls this; -1 means nothing is selected.
			if (this.lbPlugins.SelectedIndex != -1) {
				PluginTest = new FormPluginTest();
				// SetPlugin presses the initialize button, which does nothing on a hidden form.
				PluginTest.Show();
				PluginTest.SetPlugin(Plugins[this.lbPlugins.SelectedIndex]);
				}
			}

		void btnFileToProductCode_Click(object sender, EventArgs e) {
			using (var f = new FormFileToProductCodeTest()) {
				// A closed plugin test is disposed, so its product code is set only while it is
				// still open.
				if (f.ShowDialog(this) == DialogResult.OK && PluginTest != null && !PluginTest.IsDisposed) {
					PluginTest.ProductCode = f.ProductCode;
					}
				}
			}

		void btnFileNameTest_Click(object sender, EventArgs e) {
			var f = new FormFileNameTest();
			// With no open plugin test, the file name test starts with no titles.
			f.TitleList = PluginTest != null && !PluginTest.IsDisposed ? PluginTest.Titles : new TitleInfo[0];
			f.Show();
			}

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
				}
			base.Dispose(disposing);
			}

		void InitializeComponent() {
			this.label1 = new Label();
			this.lbPlugins = new ListBox();
			this.btnPluginTest = new Button();
			this.btnFileToProductCode = new Button();
			this.btnFileNameTest = new Button();
			this.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Text = "プラグイン";
			this.lbPlugins.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lbPlugins.Location = new Point(12, 27);
			this.lbPlugins.Name = "lbPlugins";
			this.lbPlugins.Size = new Size(300, 196);
			this.lbPlugins.TabIndex = 0;
			this.lbPlugins.DoubleClick += new EventHandler(this.btnPluginTest_Click);
			this.btnPluginTest.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnPluginTest.Location = new Point(318, 27);
			this.btnPluginTest.Name = "btnPluginTest";
			this.btnPluginTest.Size = new Size(160, 23);
			this.btnPluginTest.TabIndex = 1;
			this.btnPluginTest.Text = "プラグインテスト";
			this.btnPluginTest.UseVisualStyleBackColor = true;
			this.btnPluginTest.Click += new EventHandler(this.btnPluginTest_Click);
			this.btnFileToProductCode.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnFileToProductCode.Location = new Point(318, 56);
			this.btnFileToProductCode.Name = "btnFileToProductCode";
			this.btnFileToProductCode.Size = new Size(160, 23);
			this.btnFileToProductCode.TabIndex = 2;
			this.btnFileToProductCode.Text = "ファイル名→型番テスト";
			this.btnFileToProductCode.UseVisualStyleBackColor = true;
			this.btnFileToProductCode.Click += new EventHandler(this.btnFileToProductCode_Click);
			this.btnFileNameTest.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnFileNameTest.Location = new Point(318, 85);
			this.btnFileNameTest.Name = "btnFileNameTest";
			this.btnFileNameTest.Size = new Size(160, 23);
			this.btnFileNameTest.TabIndex = 3;
			this.btnFileNameTest.Text = "ファイル名生成テスト";
			this.btnFileNameTest.UseVisualStyleBackColor = true;
			this.btnFileNameTest.Click += new EventHandler(this.btnFileNameTest_Click);
			this.AutoScaleDimensions = new SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(490, 235);
			this.Controls.Add(this.btnFileNameTest);
			this.Controls.Add(this.btnFileToProductCode);
			this.Controls.Add(this.btnPluginTest);
			this.Controls.Add(this.lbPlugins);
			this.Controls.Add(this.label1);
			this.Name = "FormPluginTesterMain";
			this.Text = "プラグインテスター";
			this.ResumeLayout(false);
			this.PerformLayout();
			}
		}
	}
