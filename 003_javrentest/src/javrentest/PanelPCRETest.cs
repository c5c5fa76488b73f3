/*
 * Lets the user try a regex against editable page text and lists what it captures. PageSource
 * loads the text and remembers it for Reset. SearchRegex fills the combo box with preset patterns,
 * and choosing one puts its pattern into the editable text. Each edit re-validates the pattern and
 * enables Test only when it compiles. Test refills the shared Result list, which the virtual list
 * view and the context menu read by row index.
 */
using javrenamelib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace javrentest {
    public class MatchResult {
        public string Name = "";
        public string Value = "";
        public MatchResult(string n, string v) {
            Name = n;
            Value = v;
        }
    }
    public partial class PanelPCRETest : UserControl {
        /// <summary>
        /// Row i of the virtual list is Result[i], so this list must change only together with
        /// VirtualListSize.
        /// </summary>
        private List<MatchResult> Result = new List<MatchResult>();
        /// <summary>
        /// Text last given through PageSource; paste and copy-to-source change only the shown text,
        /// so Reset can return to it.
        /// </summary>
        private string OriginalSource = "";
        public PanelPCRETest() {
            InitializeComponent();
        }
        public string PageSource {
            get { return editSource.Text; }
            set {
                OriginalSource = value;
                editSource.Text = value;
            }
        }
        public RegexProperty[] SearchRegex {
            get {
                return editRegex.Items.Cast<RegexProperty>().ToArray();
            }
            set {
                // Appends to the current items and does not clear them first; entries with an
                // empty pattern are dropped.
                editRegex.Items.AddRange(value.Where(a => a.RegexPattern.Length > 0).ToArray());
            }
        }

        private void btnTest_Click(object sender, EventArgs e) {
            listResult.BeginUpdate();
            Result.Clear();
            // Singleline lets "." match line breaks, so a match can span lines of the source.
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(editSource.Text, editRegex.Text, System.Text.RegularExpressions.RegexOptions.Singleline)) {
                if (m.Success) { //マッチがある
                    int start = 1;
                    // For "a(b)(c)", Groups.Count is 3 and rows are added for groups 1 and 2,
                    // named "1" and "2"; for "ab", Count is 1 and group 0, the whole match, is
                    // listed. A group that did not take part is still added, with an empty value.
                    if (m.Groups.Count == 1) {  //マッチサブグループが無いのでマッチ全体を対象とする
                        start = 0;
                    }
                    for (int i = start; i < m.Groups.Count; i++) {
                        Result.Add(new MatchResult(m.Groups[i].Name, m.Groups[i].Value));
                    }
                }
            }
            // The list view then fetches each visible row through RetrieveVirtualItem.
            listResult.VirtualListSize = Result.Count;
            listResult.EndUpdate();
            lbResultCount.Text = "抽出結果: " + Result.Count.ToString();
        }

        private void listResult_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e) {
            if (e.ItemIndex < Result.Count) {
                e.Item = new ListViewItem(Result[e.ItemIndex].Name);
                e.Item.SubItems.Add(Result[e.ItemIndex].Value);
            }
        }

        private void listResult_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
            cmCopyToClipboard.Enabled = listResult.SelectedIndices.Count > 0;
            cmCopyToSource.Enabled = listResult.SelectedIndices.Count > 0;
        }

        private void cmCopyToClipboard_Click(object sender, EventArgs e) {
            // The clipboard takes no empty text, so an empty value is not copied.
            if (listResult.SelectedIndices.Count > 0 && Result[listResult.SelectedIndices[0]].Value.Length > 0) {
                Clipboard.SetText(Result[listResult.SelectedIndices[0]].Value);
            }
        }

        private void cmCopyToSource_Click(object sender, EventArgs e) {
            if (listResult.SelectedIndices.Count > 0) {
                editSource.Text = Result[listResult.SelectedIndices[0]].Value;
            }
        }

        private void editRegex_TextChanged(object sender, EventArgs e) {
            // Clears any earlier error message before checking again.
            toolTip1.SetToolTip(editRegex, "");
            try {
                if (editRegex.Text.Length > 0) {
                    // Built only to test the pattern; a bad pattern throws, and its message
                    // becomes the tooltip. Empty text disables Test without a message.
                    new System.Text.RegularExpressions.Regex(editRegex.Text);
                    btnTest.Enabled = true;
                    return;
                }
            } catch (System.ArgumentException ex) {
                toolTip1.SetToolTip(editRegex, ex.Message);
            }
            btnTest.Enabled = false;
        }

        private void editRegex_SelectedIndexChanged(object sender, EventArgs e) {
            if (editRegex.SelectedIndex != -1) {
                // Posted to run after this event returns, so the combo box's own selection
                // handling finishes before its text is set to the pattern.
                this.BeginInvoke((Action)(() => {
                    editRegex.Text = ((RegexProperty)editRegex.Items[editRegex.SelectedIndex]).RegexPattern;
                }));
            }
        }

        private void btnCopy_Click(object sender, EventArgs e) {
            if (editSource.Text.Length > 0) {
                Clipboard.SetText(editSource.Text);
            }
        }

        private void btnPaste_Click(object sender, EventArgs e) {
            // Only text content replaces the source; otherwise it stays as it is.
            if (Clipboard.ContainsText()) {
                editSource.Text = Clipboard.GetText();
            }
        }

        private void btnReset_Click(object sender, EventArgs e) {
            editSource.Text = OriginalSource;
        }

        private void listResult_Resize(object sender, EventArgs e) {
            // The value column takes the width left over; a client width of 560 gives 560 - 150 -
            // 20 = 390.
            colValue.Width = listResult.ClientSize.Width - colValueName.Width - 20;
        }
    }
}
