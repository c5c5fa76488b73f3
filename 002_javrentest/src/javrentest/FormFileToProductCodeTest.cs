/*
 * Takes one file, by browsing or by drop, and keeps only its file name. When the test runs, it
 * converts that name to a target entry with freshly loaded settings and shows the first result's
 * ModelNo along with the conversion log.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MyCommonLib;
using javrenamelib;

namespace javrentest
{
    public partial class FormFileToProductCodeTest : Form
    {
        public FormFileToProductCodeTest()
        {
            InitializeComponent();
            // Drops on the text box accept one file and no folders; only the name part of the
            // first dropped path is kept.
            var ad = new AcceptDropFiles(editFileName);
            ad.AllowMulti = false;
            ad.AcceptDrop = true;
            ad.AcceptDirectory = false;
            ad.AcceptFile = true;
            ad.Dropped += (e, a) =>
            {
                editFileName.Text = Path.GetFileName(a[0]);
            };
        }

        public string ProductCode
        {
            get { return editProdutCode.Text; }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if(openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                editFileName.Text = Path.GetFileName(openFileDialog1.FileName);
            }
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            var setting = new Setting(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath), "setting.ini"));
            setting.Load();
            editDebugLog.Clear();
            var tf = JAVRenameMethods.FilesToTargetFiles(new[] {editFileName.Text}, setting.FileNameRemoval,
                x =>
                {
                    // Log text is appended as it arrives, so line breaks come only from the
                    // messages themselves.
                    editDebugLog.AppendText(x);
                });
            // If there is no result, the product-code box keeps its previous text.
            if (tf.Length > 0)
            {
                editProdutCode.Text = tf[0].ModelNo;
            }
        }
    }
}
