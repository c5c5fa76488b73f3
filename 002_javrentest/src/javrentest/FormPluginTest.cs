/*
 * Drives a plugin through its test steps one at a time: load, age check, search-session setup,
 * search and detail fetch, each started by its own button and run through a PluginDebugger. Each
 * step puts its results into new nodes of the tvSession tree, and each node's Tag holds the panel
 * to show. Selecting a node places that panel in panelContainer. Steps must run in order, because
 * a finished step makes the next step's button visible, and rerunning a step first removes its own
 * nodes and those of every later step through the Clear chain. The asynchronous steps bring their
 * callbacks onto the UI thread with Invoke and disable the step buttons until they finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using javrenamelib;
using PluginInterface;

namespace javrentest
{
    public partial class FormPluginTest : Form
    {
        /// <summary>
        /// Full path of the plugin assembly, built by SetPlugin; empty until then.
        /// </summary>
        private string PluginFile = "";
        /// <summary>
        /// Wraps the loaded plugin. It is null before a successful load and after ClearInitialize;
        /// the later step handlers use it freely because their buttons only become visible after a
        /// load succeeded.
        /// </summary>
        private PluginDebugger DebugTarget;
        private string PluginParam;
        /// <summary>
        /// Valid titles from completed detail fetches; each fetch appends to it, and Titles hands
        /// out a copy as an array.
        /// </summary>
        private List<TitleInfo> TitleList = new List<TitleInfo>();

        public FormPluginTest()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting it raises TextChanged when the text differs, which decides again whether the
        /// session button is enabled.
        /// </summary>
        public string ProductCode
        {
            get
            {
                return editProductCode.Text;
            }
            set
            {
                editProductCode.Text = value;
            }
        }

        public TitleInfo[] Titles
        {
            get
            {
                return TitleList.ToArray();
            }
        }

        /// <summary>
        /// Resets the form for a new plugin and then runs the load step straight away by clicking
        /// btnInitialize in code.
        /// </summary>
        public void SetPlugin(PluginParam plugin)
        {
            DebugTarget = null;
            editPluginInfo.Text = "";
            PluginParam = plugin.Param;
            // The plugin file name is resolved against the entry assembly's directory. CodeBase is
            // a file URI, LocalPath turns it into a path, and Path.Combine appends the name, so
            // "x.dll" with the exe in directory D becomes D\x.dll.
            PluginFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath), plugin.FileName);
            btnInitialize.PerformClick();
        }

        /// <summary>
        /// Loads the plugin afresh; its log goes into the 初期化 node, and the age check is offered
        /// only when it loaded.
        /// </summary>
        private void btnInitialize_Click(object sender, EventArgs e)
        {
            ClearInitialize();
            var log = new List<string>();
            var manager = new javrename.PluginManager();
            // The log list is locked here and again when read below, because the event may be
            // raised from another thread.
            manager.DebugLog += (s, a) =>
            {
                lock (log)
                {
                    log.Add(a.DebugLog);
                }
            };
            // The "as PluginBase" cast yields null both when loading fails and when the object is
            // not a PluginBase; either way the else branch records the failure in the log.
            var plugin = manager.LoadPlugin(PluginFile, PluginParam) as PluginBase;

            var tn = tvSession.Nodes.Add("初期化");
            var panellog = new PanelShowLog();
            tn.Tag = panellog;
            // Records the created node in the button's Tag so ClearInitialize can remove it on the
            // next load.
            btnInitialize.Tag = new TreeNode[] { tn };
            if (plugin != null)
            {
                editPluginInfo.Text = plugin.GetPluginName() + " : " + plugin.GetSiteName() + " (" + PluginFile + ")";
                DebugTarget = new PluginDebugger(plugin);
                btnEnterR18.Visible = true;
            }
            else
            {
                log.Add("Plugin " + PluginFile + "/$" + PluginParam + " could not be loaded.\r\n");
            }
            lock (log)
            {
                panellog.SetLog(string.Join("", log));
            }
        }

        /// <summary>
        /// Runs the age check. The callback builds the 年齢認証 node with the plugin's variables and a
        /// ログ child holding the debug log, then enables the buttons again and reveals session
        /// setup.
        /// </summary>
        private void btnEnterR18_Click(object sender, EventArgs e)
        {
            ClearEnterR18();
            btnInitialize.Enabled = false;
            btnEnterR18.Enabled = false;
            DebugTarget.EnterR18(() =>
            {
                // Invoke runs the body on the form's UI thread, as tree and button updates
                // require, whichever thread the callback comes from.
                Invoke(new Action(() =>
                {
                    var tn = tvSession.Nodes.Add("年齢認証");
                    var panel = new PanelEnterR18();
                    panel.SetVariables(DebugTarget.EnterR18Var);
                    tn.Tag = panel;
                    var tnlog = tn.Nodes.Add("ログ");
                    var panellog= new PanelShowLog();
                    panellog.SetLog(DebugTarget.GetDebugLog());
                    tnlog.Tag = panellog;
                    btnEnterR18.Tag = new TreeNode[] { tn };
                    btnEnterR18.Enabled = true;
                    btnInitialize.Enabled = true;
                    btnInitializeSession.Visible = true;
                }));
            });
        }

        /// <summary>
        /// Sets up a search session for the typed product code. The node label reads the text box
        /// when the callback runs, not when the button was clicked.
        /// </summary>
        private void btnInitializeSession_Click(object sender, EventArgs e)
        {
            ClearInitializeSession();
            btnInitialize.Enabled = false;
            btnEnterR18.Enabled = false;
            btnInitializeSession.Enabled = false;
            DebugTarget.InitializeSession(editProductCode.Text, () =>
            {
                Invoke(new Action(() =>
                {
                    var tn = tvSession.Nodes.Add("検索セッション初期化(" + editProductCode.Text + ")");
                    var panel = new PanelInitializeSession();
                    panel.SetVariables(DebugTarget.SearchSessionVar);
                    tn.Tag = panel;
                    var tnlog = tn.Nodes.Add("ログ");
                    var panellog= new PanelShowLog();
                    panellog.SetLog(DebugTarget.GetDebugLog());
                    tnlog.Tag = panellog;
                    btnInitializeSession.Tag = new TreeNode[] { tn };
                    btnEnterR18.Enabled = true;
                    btnInitialize.Enabled = true;
                    btnInitializeSession.Enabled = true;
                    btnSearch.Visible = true;
                }));
            });
        }

        /// <summary>
        /// The result node is created up front so that each per-product-code callback can add its
        /// children under it; the second callback only marks completion.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            ClearSearch();
            btnInitialize.Enabled = false;
            btnEnterR18.Enabled = false;
            btnInitializeSession.Enabled = false;
            btnSearch.Enabled = false;
            var tn = tvSession.Nodes.Add("検索結果(" + editProductCode.Text + ")");
            // The first callback fires once for each product code passed in, and the second when
            // the search ends. GetDebugLog is read inside each callback at that moment and shown
            // in that code's child node.
            DebugTarget.Search((productcode) =>
            {
                Invoke(new Action(() =>
                {
                    var tc = tn.Nodes.Add(productcode);
                    var log = new PanelShowLog();
                    log.SetLog(DebugTarget.GetDebugLog());
                    tc.Tag = log;
                    // サイトごとに異なる連続処理されたsearchval束ごとに、ページごとの変数を列挙します。
                    foreach (string searchval in DebugTarget.SearchProcessVars.Select(a => a.SearchValName).Distinct())
                    {
                        // Distinct keeps first-seen order, so variables named A, B, A give the
                        // nodes "Search: A" and "Search: B". Each of these lists only the pages
                        // whose product code matches this callback's code.
                        var tv = tc.Nodes.Add("Search: " + searchval);
                        foreach (var searchvar in DebugTarget.SearchProcessVars.Where(a => a.SearchValName.Equals(searchval)).Where(a => a.SearchProductCode.Equals(productcode)))
                        {
                            var tp = tv.Nodes.Add(searchvar.PageNo.ToString() + " ページ");
                            var panel = new PanelSearch();
                            panel.SearchURL = searchvar.SearchURL;
                            panel.SetPageSource(searchvar.PageSource);
                            panel.SetFilteredPageSource(searchvar.FilteredPageSource);
                            panel.SetRegex(searchvar.AppliedRegex.Values.Cast<RegexProperty>().ToArray());
                            tp.Tag = panel;
                            foreach (var titledetail in searchvar.GetTitleDetails())
                            {
                                var tt = tp.Nodes.Add(titledetail.SerialNo.ToString() ?? "");
                                var titlepanel = new PanelTitleDetail();
                                titlepanel.URL = titledetail.SearchURL;
                                titlepanel.SetVariables(titledetail.TitleInfo);
                                tt.Tag = titlepanel;
                            }
                        }
                    }
                }));
            }, () =>
            {
                Invoke(new Action(() =>
                        {
                            btnSearch.Tag = new TreeNode[] { tn };
                            btnEnterR18.Enabled = true;
                            btnInitialize.Enabled = true;
                            btnInitializeSession.Enabled = true;
                            btnSearch.Enabled = true;
                            btnGetDetail.Visible = true;
                        }));
            });
        }

        /// <summary>
        /// Fetches details for the search hits. The per-serial-number logs are collected as each
        /// fetch finishes, and the tree is built only at completion, grouped by the session's
        /// product code list.
        /// </summary>
        private void btnGetDetail_Click(object sender, EventArgs e)
        {
            ClearGetDetail();
            btnInitialize.Enabled = false;
            btnEnterR18.Enabled = false;
            btnInitializeSession.Enabled = false;
            btnSearch.Enabled = false;
            btnGetDetail.Enabled = false;
            var parent = tvSession.Nodes.Add("詳細情報");
            Dictionary<String, String> logs = new Dictionary<string, string>();
            DebugTarget.GetTitleDetail((serialno) =>
            {
                Invoke(new Action(() =>
                {
                    // Keys are serial numbers as strings, matching the SerialNo.ToString() lookup
                    // further down; a repeated serial number would make Add throw.
                    logs.Add(serialno, DebugTarget.GetDebugLog());
                }));
            },
            () =>
            {
                Invoke(new Action(() =>
                {
                    foreach (var productcode in DebugTarget.SearchSessionVar.SearchProductCodeList)
                    {
                        var tc = parent.Nodes.Add(productcode);
                        foreach (var title in DebugTarget.SearchProcessVars.SelectMany(a => a.GetTitleDetails()).Where(a => a.SearchProductCode.Equals(productcode)))
                        {
                            var tn = tc.Nodes.Add(title.SerialNo.ToString() ?? "");
                            var panel = new PanelTitleDetail();
                            panel.URL = title.SearchURL;
                            panel.SetVariables(title.TitleInfo);
                            // Titles the plugin marked invalid are still listed, but in grey, and
                            // they are left out of TitleList below.
                            if (!title.ValidData)
                            {
                                tn.ForeColor = System.Drawing.Color.Gray;
                            }
                            tn.Tag = panel;
                            var tnlog = tn.Nodes.Add("ログ");
                            var panellog = new PanelShowLog();
                            panellog.SetLog(logs[title.SerialNo.ToString()]);
                            tnlog.Tag = panellog;
                            // Adds one PanelSearch per detail section. They all share the title's
                            // full page source, but each has its own filtered source and regex
                            // set.
                            foreach (string section in title.SectionFilteredPageSource.Keys)
                            {
                                var tns = tn.Nodes.Add(section);
                                var panels = new PanelSearch();
                                panels.SearchURL = title.TitleInfo.url;
                                panels.SetPageSource(title.PageSource);
                                panels.SetFilteredPageSource(title.SectionFilteredPageSource[section]);
                                panels.SetRegex(title.DetailRegex[section].Values.Cast<RegexProperty>().ToArray());

                                tns.Tag = panels;
                            }
                        }
                    }
                    TitleList.AddRange(DebugTarget.SearchProcessVars.SelectMany(a => a.GetTitleDetails()).Where(a => a.ValidData).Select(a => a.TitleInfo));
                    btnGetDetail.Tag = new TreeNode[] { parent };
                    btnEnterR18.Enabled = true;
                    btnInitialize.Enabled = true;
                    btnInitializeSession.Enabled = true;
                    btnSearch.Enabled = true;
                    btnGetDetail.Enabled = true;
                }));
            });
        }

        /// <summary>
        /// Removes only the detail nodes. It is the end of the Clear chain, which every other step
        /// reaches through its own Clear method.
        /// </summary>
        private void ClearGetDetail()
        {
            if (btnGetDetail.Tag != null)
            {
                foreach (var tn in (TreeNode[])btnGetDetail.Tag)
                {
                    tvSession.Nodes.Remove(tn);
                }
                btnGetDetail.Tag = null;
            }
        }

        /// <summary>
        /// Detail results come from a search, so they go before the search's own nodes, and the
        /// detail button is hidden until a new search completes.
        /// </summary>
        private void ClearSearch()
        {
            ClearGetDetail();
            btnGetDetail.Visible = false;
            if (btnSearch.Tag != null)
            {
                foreach (var tn in (TreeNode[])btnSearch.Tag)
                {
                    tvSession.Nodes.Remove(tn);
                }
                btnSearch.Tag = null;
            }
        }

        private void ClearInitializeSession()
        {
            ClearSearch();
            btnSearch.Visible = false;
            if (btnInitializeSession.Tag != null)
            {
                foreach (var tn in (TreeNode[])btnInitializeSession.Tag)
                {
                    tvSession.Nodes.Remove(tn);
                }
                btnInitializeSession.Tag = null;
            }
        }

        private void ClearEnterR18()
        {
            ClearInitializeSession();
            btnInitializeSession.Visible = false;
            if (btnEnterR18.Tag != null)
            {
                foreach (var tn in (TreeNode[])btnEnterR18.Tag)
                {
                    tvSession.Nodes.Remove(tn);
                }
                btnEnterR18.Tag = null;
            }
        }

        /// <summary>
        /// Top of the chain. It walks down through ClearEnterR18, ClearInitializeSession,
        /// ClearSearch and ClearGetDetail; each removes the nodes its button's Tag records and
        /// hides the next step's button, so the tree ends up empty of step nodes.
        /// </summary>
        private void ClearInitialize()
        {
            ClearEnterR18();
            btnEnterR18.Visible = false;
            if (btnInitialize.Tag != null)
            {
                foreach (var tn in (TreeNode[])btnInitialize.Tag)
                {
                    tvSession.Nodes.Remove(tn);
                }
                btnInitialize.Tag = null;
            }
            // Dropping the debugger means a failed reload leaves no old plugin behind for the
            // later buttons, which are hidden by then anyway.
            DebugTarget = null;
        }

        /// <summary>
        /// Reacts only to an actual selection. Hosted controls are removed but not disposed, so a
        /// node's panel keeps its content and can be shown again when the node is selected later.
        /// </summary>
        private void tvSession_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node == null || !e.Node.IsSelected)
            {
                return;
            }
            while (panelContainer.Controls.Count > 0)
            {
                panelContainer.Controls.Remove(panelContainer.Controls[0]);
            }
            // Grouping nodes such as the "Search: …" nodes, or the product-code nodes under 詳細情報,
            // have no Tag and leave the area empty.
            if (e.Node.Tag!=null)
            {
                var c = (Control)e.Node.Tag;
                panelContainer.Controls.Add(c);
                // Docking after adding makes the panel fill panelContainer, whatever its earlier
                // size.
                c.Dock = DockStyle.Fill;
            }
        }

        private void editProductCode_TextChanged(object sender, EventArgs e)
        {
            // Session setup needs a product code, so its button is enabled only while the box has
            // at least one character and no step is running (they all disable btnInitialize).
            btnInitializeSession.Enabled = editProductCode.Text.Length > 0 && btnInitialize.Enabled;
        }
    }
}
