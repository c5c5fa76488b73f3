/*
 * Drives the plugin tester's real forms in-process, finding controls by name and pumping the
 * message loop while it polls for results. Press waits until a button is visible and enabled,
 * because a running step hides or disables it. WithDialog uses a UI timer that fires inside a
 * modal dialog's own loop, acts on the dialog and then closes it. The tests open the main form,
 * pick the only plugin, open the plugin test form and walk through the age check, session, search
 * and detail steps, checking the tree nodes each step adds. Dispose closes all forms, so the next
 * test starts with none open.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using javrenamelib;
using javrentest;
using Xunit;

namespace javrename.Tests
{
    /// <summary>
    /// The tester's real forms under xvfb, with plugins/stubsite.jrp beside the exe and the
    /// stand-in site on 127.0.0.1:8642.
    /// </summary>
    public class TesterTests : IDisposable
    {
        /// <summary>
        /// The forms are copied to an array first, because disposing a form changes
        /// Application.OpenForms.
        /// </summary>
        public void Dispose()
        {
            foreach (var f in Application.OpenForms.Cast<Form>().ToArray())
            {
                f.Dispose();
            }
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; Single fails the test unless exactly one control has the
            // name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        static void WaitFor(Func<bool> done)
        {
            // One generous deadline covers steps that fetch pages or run scripts.
            var end = DateTime.Now.AddSeconds(120);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                // Polling runs on the UI thread, so DoEvents is what lets queued messages and
                // timers run while waiting.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        static void Press(Control parent, string button)
        {
            var b = Find<Button>(parent, button);
            WaitFor(() => b.Visible && b.Enabled);
            b.PerformClick();
        }

        /// <summary>
        /// Handles the form of type T that opens as a dialog during the given action, then closes
        /// it with OK.
        /// </summary>
        static void WithDialog<T>(Action open, Action<T> handle) where T : Form
        {
            Exception error = null;
            // A WinForms timer ticks on the UI thread, including inside a dialog's modal loop, so
            // it can reach the dialog while open() is blocked.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The Visible filter skips a form that has been created but not yet shown.
                var f = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                if (f == null) return;
                // The timer stops first, so handle runs only once even if it pumps messages.
                timer.Stop();
                // A failure is kept instead of thrown here, so the dialog still closes and the
                // error is rethrown after open returns.
                try { handle(f); } catch (Exception ex) { error = ex; }
                // Setting DialogResult on a modal form closes it, which lets open() return.
                f.DialogResult = DialogResult.OK;
            };
            timer.Start();
            open();
            timer.Dispose();
            if (error != null) throw error;
        }

        static FormPluginTesterMain StartMain()
        {
            var main = new FormPluginTesterMain();
            main.Show();
            // Index 0 is stubsite.jrp, the only plugin listed.
            Find<ListBox>(main, "lbPlugins").SelectedIndex = 0;
            return main;
        }

        static FormPluginTest OpenPluginTest(FormPluginTesterMain main)
        {
            Press(main, "btnPluginTest");
            // Last picks the newest test form.
            var test = Application.OpenForms.OfType<FormPluginTest>().Last();
            // The age-check button appears once the form is ready for the first step.
            WaitFor(() => Find<Button>(test, "btnEnterR18").Visible);
            return test;
        }

        static TreeNode Node(FormPluginTest test, string text)
        {
            TreeNode node = null;
            // Only top-level nodes are searched, and the lookup repeats until a step has added the
            // node.
            WaitFor(() => (node = Find<TreeView>(test, "tvSession").Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == text)) != null);
            return node;
        }

        /// <summary>
        /// Age check, session and search for ABC-001.
        /// </summary>
        static void RunSearch(FormPluginTest test)
        {
            Press(test, "btnEnterR18");
            Node(test, "年齢認証");
            // The session button stays disabled until a product code is set.
            Assert.False(Find<Button>(test, "btnInitializeSession").Enabled);
            test.ProductCode = "ABC-001";
            Press(test, "btnInitializeSession");
            Node(test, "検索セッション初期化(ABC-001)");
            Press(test, "btnSearch");
            WaitFor(() => Find<Button>(test, "btnGetDetail").Visible);
        }

        static void RunSteps(FormPluginTest test)
        {
            RunSearch(test);
            Press(test, "btnGetDetail");
            // Titles fill in when the detail step has finished.
            WaitFor(() => test.Titles.Length > 0);
        }

        [Fact]
        public void Start_ListsThePlugins()
        {
            var main = StartMain();
            Assert.Equal(new object[] { "stubsite.jrp" }, Find<ListBox>(main, "lbPlugins").Items.Cast<object>());
        }

        [Fact]
        public void PluginTest_StepsAddTheirNodes()
        {
            var test = OpenPluginTest(StartMain());
            Assert.Contains("StubSite", Find<TextBox>(test, "editPluginInfo").Text);
            Assert.IsType<PanelShowLog>(Node(test, "初期化").Tag);

            RunSteps(test);
            Assert.IsType<PanelEnterR18>(Node(test, "年齢認証").Tag);
            Assert.IsType<PanelShowLog>(Node(test, "年齢認証").Nodes[0].Tag);
            var session = Node(test, "検索セッション初期化(ABC-001)");
            Assert.Contains("ABC001", Find<TextBox>((Control)session.Tag, "editProductCodeList").Text);
            var search = Node(test, "検索結果(ABC-001)");
            Assert.Equal(new[] { "ABC-001", "ABC001" }, search.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // The page nodes sit two levels below the first code's node, one per search page.
            Assert.Equal(new[] { "1 ページ", "2 ページ" }, search.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.IsType<PanelSearch>(search.Nodes[0].Nodes[0].Nodes[0].Tag);
            var details = Node(test, "詳細情報");
            // Three detail nodes across both codes, matching the three titles in the list.
            Assert.Equal(3, details.Nodes.Cast<TreeNode>().Sum(n => n.Nodes.Count));
            Assert.Equal(3, test.Titles.Length);
            Assert.Contains(test.Titles, t => t.Title == "最初の作品");
        }

        [Fact]
        public void PluginTest_StepThatThrowsShowsItsErrorAndFreesTheButtons()
        {
            var test = OpenPluginTest(StartMain());
            // Nothing listens on loopback port 1, so the age-check step fails.
            using (new TestFile("plugins/down.ini", "[generic]\nSiteName=Down\nTopPage=http://127.0.0.1:1/\n"))
            {
                // The same jrp is used with its param swapped for the failing ini.
                var down = new PluginParam(System.IO.Path.Combine(TestFile.ExeDir, "plugins", "stubsite.jrp")) { Param = "plugins/down.ini" };
                test.SetPlugin(down);
                Press(test, "btnEnterR18");
                var log = (Control)Node(test, "年齢認証").Nodes[0].Tag;
                Assert.Contains("[Error]", Find<TextBox>(log, "editLog").Text);
                // After the failure, the step buttons must be usable again.
                Assert.True(Find<Button>(test, "btnEnterR18").Enabled);
                Assert.True(Find<Button>(test, "btnInitialize").Enabled);
            }
        }

        [Fact]
        public void PageSource_ListsGroupsOfTheChosenRegex()
        {
            var test = OpenPluginTest(StartMain());
            RunSearch(test);
            var page = Node(test, "検索結果(ABC-001)").Nodes[0].Nodes[0].Nodes[0];
            Find<TreeView>(test, "tvSession").SelectedNode = page;
            var panel = (PanelSearch)page.Tag;
            // Once its node is selected, the panel sits inside the test form, so FindForm reaches
            // it.
            Assert.Same(test, panel.FindForm());

            WithDialog<FormPCRETest>(() => Find<Button>(panel, "btnFilteredPageSource").PerformClick(), f =>
            {
                var regex = Find<ComboBox>(f, "editRegex");
                Assert.Single(regex.Items);
                regex.SelectedIndex = 0;
                WaitFor(() => regex.Text.StartsWith("<div class=\"item\">"));
                Press(f, "btnTest");
                // Two titles on the page, each with its url, thumburl and title groups.
                Assert.Equal("抽出結果: 6", Find<Label>(f, "lbResultCount").Text);
                Assert.Equal(6, Find<ListView>(f, "listResult").VirtualListSize);

                // Copying nothing, the empty source or a group that took no part, is no error.
                regex.Text = "(?<none>z)?<div class=\"item\">";
                Press(f, "btnTest");
                var list = Find<ListView>(f, "listResult");
                list.SelectedIndices.Add(0);
                list.ContextMenuStrip.Items["cmCopyToClipboard"].PerformClick();
                Find<TextBox>(f, "editSource").Text = "";
                Press(f, "btnCopy");

                // An unbalanced "(" is not a valid regex, which must disable the test button.
                regex.Text = "(";
                Assert.False(Find<Button>(f, "btnTest").Enabled);
            });
        }

        [Fact]
        public void FileToProductCode_HandsTheCodeToThePluginTest()
        {
            // The script prints a line and then returns the code unchanged.
            using (var ini = new TestFile("setting.ini", ""))
            using (new TestFile("ProductCode_Prepare.ps1", "param($code, $path)\nWrite-Host 'script saw it'\n$code\n"))
            {
                var setting = new Setting(ini.Path);
                // Removes a leading bracketed tag and the spaces after it, so "[site]
                // abc-123B.mp4" becomes "abc-123B.mp4".
                setting.FileNameRemoval = new[] { @"^\[.*?\]\s*" };
                setting.Save();
                var main = StartMain();
                var test = OpenPluginTest(main);
                WithDialog<FormFileToProductCodeTest>(() => Find<Button>(main, "btnFileToProductCode").PerformClick(), f =>
                {
                    Find<TextBox>(f, "editFileName").Text = "[site] abc-123B.mp4";
                    Press(f, "btnTest");
                    // Every message in order: the removal, the script, then the code found.
                    Assert.Matches("(?s)FileNameRemoval.*script saw it.*added as abc-123", Find<TextBox>(f, "editDebugLog").Text);
                });
                // The code found by the dialog is passed to the open plugin test form.
                Assert.Equal("abc-123", test.ProductCode);
            }
        }

        [Fact]
        public void FileNameGeneration_RunsEveryStageToTheName()
        {
            using (var ini = new TestFile("setting.ini", ""))
            {
                var setting = new Setting(ini.Path);
                // Each rewrite appends " Vol.1" to 作品, so a second press that built on the first
                // would give " Vol.1 Vol.1".
                setting.TitleReplace = new[] { new[] { "作品", "作品 Vol.1" } };
                setting.Save();
                var main = StartMain();
                RunSteps(OpenPluginTest(main));
                Press(main, "btnFileNameTest");
                var f = Application.OpenForms.OfType<FormFileNameTest>().Single();

                var titles = Find<ComboBox>(f, "cbTitleList");
                // The title is chosen by url, so the test does not depend on the order of the
                // list.
                titles.SelectedIndex = titles.Items.Cast<PluginInterface.TitleInfo>().ToList().FindIndex(t => t.url.EndsWith("/detail/ABC-001.html"));
                // The rewrite is pressed twice: each press starts from the found title.
                foreach (var button in new[] { "btnRewrite", "btnRewrite", "btnNormalize", "btnTagRemap", "btnScriptRewrite", "btnPolicy" })
                {
                    Press(f, button);
                }
                // The stages work on copies; the selected item keeps its original title.
                Assert.Equal("最初の作品", ((PluginInterface.TitleInfo)titles.SelectedItem).Title);
                var nodes = Find<TreeView>(f, "tvTitleInfo").Nodes.Cast<TreeNode>().ToArray();
                Assert.Equal(new[] { "初期状態", "検索後の書き換え", "正規化", "タグの置換", "スクリプトによる書き換え", "ファイル名ポリシー" }, nodes.Select(n => n.Text));
                // The final name is the code, then the rewritten title, then the cast joined with
                // ／.
                Assert.Equal("ABC-001 最初の作品 Vol.1 山田花子／鈴木一郎", Find<TextBox>((Control)nodes.Last().Tag, "editFileName").Text);
            }
        }
    }
}
