/*
 * Steps one selected TitleInfo through five stages: post-search rewrite, normalization, tag
 * remapping, script rewrite, then the file-name policy. Each stage reads the result field of the
 * stage before it and adds a tree node whose Tag holds the panel that shows the result. It also
 * stores that node in its own button's Tag and makes the next button visible. The Clear methods
 * call each other in stage order, so rerunning any stage first removes every later node and hides
 * the later buttons.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using javrenamelib;
using PluginInterface;

namespace javrentest
{
    public partial class FormFileNameTest : Form
    {
        /// <summary>
        /// The getter casts every combo box item, so only TitleInfo objects may be put in the list.
        /// </summary>
        public TitleInfo[] TitleList
        {
            get
            {
                return cbTitleList.Items.Cast<TitleInfo>().ToArray();
            }
            set
            {
                cbTitleList.Items.Clear();
                cbTitleList.Items.AddRange(value);
            }
        }

        public FormFileNameTest()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A new selection drops all derived stages and rebuilds the tree with only the
        /// initial-state node. The rewrite button is enabled only while an item is selected.
        /// </summary>
        private void cbTitleList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ClearRewrited();
            btnRewrite.Enabled = false;

            if (cbTitleList.SelectedIndex != -1)
            {
                btnRewrite.Enabled = true;

                // 初期状態
                tvTitleInfo.Nodes.Clear();
                TreeNode tn = tvTitleInfo.Nodes.Add("初期状態");
                var ti = cbTitleList.SelectedItem as TitleInfo;
                // The panel is built now but shown only when its node is selected, because
                // AfterSelect takes it from the node's Tag.
                var p = new PanelTitleDetail();
                p.URL = ti.url;
                p.SetVariables(ti);
                tn.Tag = p;
            }
        }

        /// <summary>
        /// Swaps the detail area to the control stored in the selected node's Tag and docks it to
        /// fill; a node without a Tag leaves the area empty. Panels stay in the Tags, so selecting
        /// a node again shows the same panel rather than a rebuilt one.
        /// </summary>
        private void tvTitleInfo_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if(e.Node != null && e.Node.IsSelected)
            {
                // Always removes index 0, because the collection shrinks after each Remove.
                while(panelContainer.Controls.Count > 0)
                    panelContainer.Controls.Remove(panelContainer.Controls[0]);
                if (e.Node.Tag != null)
                {
                    var c = (Control)e.Node.Tag;
                    panelContainer.Controls.Add(c);
                    c.Dock = DockStyle.Fill;
                }
            }
        }

        /// <summary>
        /// Undoes the rewrite stage and, through ClearNormalizedTitleInfo, every later stage. The
        /// rewrite node is found through btnRewrite.Tag, which is null when this stage has not run.
        /// </summary>
        private void ClearRewrited()
        {
            ClearNormalizedTitleInfo();
            btnNormalize.Visible = false;

            var rewrite = (TreeNode)btnRewrite.Tag;
            if (rewrite != null)
            {
                tvTitleInfo.Nodes.Remove(rewrite);
                btnRewrite.Tag = null;
                RewritedTitleInfo = null;
            }
        }

        private void btnRewrite_Click(object sender, EventArgs e)
        {
            ClearRewrited();
            // The button is disabled while the stage runs and enabled again at the end, even when
            // the rewrite returns nothing.
            btnRewrite.Enabled = false;

            if (cbTitleList.SelectedIndex != -1)
            {
                var ti = cbTitleList.SelectedItem as TitleInfo;
                // Each click builds and loads a new Setting from setting.ini in the entry
                // assembly's folder, so the stage uses that file as it is at the time of the
                // click.
                var setting = new Setting(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath), "setting.ini"));
                setting.Load();

                var debuglog = new List<string>();
                // The rewrite gets a one-element array holding a new TitleInfo built from the
                // selection. Its log lines are collected in debuglog for the log node.
                var rewrited = JAVRenameMethods.RewriteTitleInfoPostSearch(new[] { new TitleInfo(ti) }, setting.TitleRemoval, setting.TitleReplace,
                    s => debuglog.Add(s));
                // A null or empty result adds no node and leaves the normalize button hidden, so
                // the chain stops here.
                if (rewrited != null && rewrited.Length > 0)
                {
                    RewritedTitleInfo = rewrited[0];

                    // 検索後の書き換え
                    TreeNode tn = tvTitleInfo.Nodes.Add("検索後の書き換え");
                    var p = new PanelTitleDetail();
                    p.URL = ti.url;
                    p.SetVariables(RewritedTitleInfo);
                    tn.Tag = p;
                    // Kept so that ClearRewrited can find this node and remove it later.
                    btnRewrite.Tag = tn;

                    // The child node shows the collected log lines, joined with CRLF.
                    var ls = tn.Nodes.Add("ログ");
                    var log = new PanelShowLog();
                    log.SetLog(string.Join("\r\n", debuglog));
                    ls.Tag = log;

                    btnNormalize.Visible = true;
                }
            }

            btnRewrite.Enabled = true;
        }

        /// <summary>
        /// Removes the normalize node and everything after it. NormalizedTitleInfo keeps its value,
        /// but the tag-remap button that reads it is hidden.
        /// </summary>
        private void ClearNormalizedTitleInfo()
        {
            ClearTagRemap();
            btnTagRemap.Visible = false;

            var normalize = (TreeNode)btnNormalize.Tag;
            if (normalize != null)
            {
                tvTitleInfo.Nodes.Remove(normalize);
                btnNormalize.Tag = null;
            }
        }

        /// <summary>
        /// Runs only when a rewrite result exists. It normalizes RewritedTitleInfo with the four
        /// settings passed below and shows the result under a new node.
        /// </summary>
        private void btnNormalize_Click(object sender, EventArgs e)
        {
            ClearNormalizedTitleInfo();

            if (RewritedTitleInfo != null)
            {
                var setting = new Setting(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath), "setting.ini"));
                setting.Load();

                var debuglog = new List<string>();
                NormalizedTitleInfo = JAVRenameMethods.ProcessTitleInfo(RewritedTitleInfo,
                    setting.ProductCodeStaticConversion,
                    setting.RemoveLeadingNumeric,
                    setting.AddHyphen,
                    setting.DisableZen2Han,
                    log => debuglog.Add(log)
                    );

                // 正規化
                {
                    TreeNode tn = tvTitleInfo.Nodes.Add("正規化");
                    var p = new PanelTitleDetail();
                    p.URL = RewritedTitleInfo.url;
                    p.SetVariables(NormalizedTitleInfo);
                    tn.Tag = p;
                    btnNormalize.Tag = tn;

                    var ls = tn.Nodes.Add("ログ");
                    var log = new PanelShowLog();
                    log.SetLog(string.Join("\r\n", debuglog));
                    ls.Tag = log;

                    // Showing the next button is what lets the user go on to tag remapping.
                    btnTagRemap.Visible = true;
                }
            }
        }

        /// <summary>
        /// Clears the script stage and everything after it, then removes the tag-remap node and its
        /// result.
        /// </summary>
        private void ClearTagRemap()
        {
            ClearScriptRewrite();
            btnScriptRewrite.Visible = false;

            var tagremap = (TreeNode)btnTagRemap.Tag;
            if (tagremap != null)
            {
                tvTitleInfo.Nodes.Remove(tagremap);
                btnTagRemap.Tag = null;
                TagRemappedTitleInfo = null;
            }
        }

        /// <summary>
        /// Loads the remap table on every click, then applies it to a new TitleInfo built from
        /// NormalizedTitleInfo. Both calls write to the same log.
        /// </summary>
        private void btnTagRemap_Click(object sender, EventArgs e)
        {
            ClearTagRemap();

            if (NormalizedTitleInfo != null)
            {
                var debuglog = new List<string>();
                var tagremap = JAVRenameMethods.LoadTagRemap(s => debuglog.Add(s));
                TagRemappedTitleInfo = JAVRenameMethods.ApplyTagRemap(new TitleInfo(NormalizedTitleInfo), tagremap, s => debuglog.Add(s));

                // タグの置換
                {
                    TreeNode tn = tvTitleInfo.Nodes.Add("タグの置換");
                    var p = new PanelTitleDetail();
                    p.SetVariables(TagRemappedTitleInfo);
                    tn.Tag = p;
                    btnTagRemap.Tag = tn;

                    var ls = tn.Nodes.Add("ログ");
                    var log = new PanelShowLog();
                    log.SetLog(string.Join("\r\n", debuglog));
                    ls.Tag = log;

                    btnScriptRewrite.Visible = true;
                }
            }
        }

        private void ClearScriptRewrite()
        {
            ClearFileNamePolicy();
            btnPolicy.Visible = false;

            var target = (TreeNode)btnScriptRewrite.Tag;
            if (target != null)
            {
                tvTitleInfo.Nodes.Remove(target);
                btnScriptRewrite.Tag = null;
                ScriptRewritedTitleInfo = null;
            }
        }

        /// <summary>
        /// Turns TagRemappedTitleInfo into a Hashtable using the policy, separator and combinator
        /// settings. For this reason the result is shown with PanelHashtable instead of
        /// PanelTitleDetail.
        /// </summary>
        private void btnScriptRewrite_Click(object sender, EventArgs e)
        {
            ClearScriptRewrite();

            if (TagRemappedTitleInfo != null)
            {
                var setting = new Setting(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath), "setting.ini"));
                setting.Load();

                var debuglog = new List<string>();
                ScriptRewritedTitleInfo = JAVRenameMethods.ProcessForFileName(TagRemappedTitleInfo, setting.FileNamePolicy, setting.separator, setting.Combinator,
                    s => debuglog.Add(s));

                // スクリプトによる書き換え
                {
                    TreeNode tn = tvTitleInfo.Nodes.Add("スクリプトによる書き換え");
                    var p = new PanelHashtable();
                    p.SetVariables(ScriptRewritedTitleInfo);
                    tn.Tag = p;
                    btnScriptRewrite.Tag = tn;

                    var ls = tn.Nodes.Add("ログ");
                    var log = new PanelShowLog();
                    log.SetLog(string.Join("\r\n", debuglog));
                    ls.Tag = log;

                    btnPolicy.Visible = true;
                }
            }
        }

        /// <summary>
        /// Last link of the clear chain: it only removes the policy node and empties btnPolicy.Tag.
        /// </summary>
        private void ClearFileNamePolicy()
        {
            var target = (TreeNode)btnPolicy.Tag;
            if (target != null)
            {
                tvTitleInfo.Nodes.Remove(target);
                btnPolicy.Tag = null;
            }
        }

        /// <summary>
        /// btnPolicy becomes visible only after the script stage has set ScriptRewritedTitleInfo,
        /// which is given to the policy panel here.
        /// </summary>
        private void btnPolicy_Click(object sender, EventArgs e)
        {
            ClearFileNamePolicy();

            var setting = new Setting(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath), "setting.ini"));
            setting.Load();

            // ファイル名ポリシー
            {
                TreeNode tn = tvTitleInfo.Nodes.Add("ファイル名ポリシー");
                var p = new PanelFileNamePolicy();
                p.Policy = setting.FileNamePolicy;
                p.TitleInfo = ScriptRewritedTitleInfo;
                p.UpdatePolicy();
                tn.Tag = p;
                btnPolicy.Tag = tn;
            }
        }
    }
}
