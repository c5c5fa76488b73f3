/*
 * Hosts a PanelPCRETest that fills the form and passes the page source and search regex properties
 * straight to it. The panel is created in the constructor, so the properties work only after
 * construction.
 */
using System.Windows.Forms;
using javrenamelib;

namespace javrentest
{
    public partial class FormPCRETest : Form
    {
        PanelPCRETest Tester;

        public string PageSource
        {
            get { return Tester.PageSource; }
            set { Tester.PageSource = value; }
        }

        public RegexProperty[] SearchRegex
        {
            get { return Tester.SearchRegex; }
            set { Tester.SearchRegex = value; }
        }

        public FormPCRETest()
        {
            InitializeComponent();
            Tester = new PanelPCRETest();
            panelTester.Controls.Add(Tester);
            Tester.Dock = DockStyle.Fill;
        }
    }
}
