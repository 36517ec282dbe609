/*
 * Wraps a rich text box as a log view that appends text at the end, optionally coloured, and
 * scrolls to it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GTK.WELRITIA.Core
{
    public partial class InfoWindow : UserControl
    {
        public InfoWindow()
        {
            InitializeComponent();
        }

        public bool ReadOnly
        {
            set
            {
                rtbInfo.ReadOnly = value;
                // White is set on every change so the back colour stays the same whether or not
                // the box is read-only.
                rtbInfo.BackColor = Color.White;
            }
            get { return rtbInfo.ReadOnly; }
        }

        public void AddLine(string s)
        {
            AddText(s + "\n");
        }

        public void AddLine(string s, Color c)
        {
            AddText(s + "\n", c);
        }

        public void AddText(string s)
        {
            AddText(s,Color.Black);
        }

        public void AddText(string s, Color c)
        {
            // Moving the caret to the end makes the assignment below append rather than replace
            // text. The earlier selection colour is then put back, and DoEvents lets new text
            // paint during long-running loops.
            this.rtbInfo.SelectionStart = this.rtbInfo.Text.Length;
            this.rtbInfo.ScrollToCaret();
            
            Color beforecolor = rtbInfo.SelectionColor;
            this.rtbInfo.SelectionColor = c ;
            this.rtbInfo.SelectedText += s;
            this.rtbInfo.ScrollToCaret();
            this.rtbInfo.SelectionColor = beforecolor;
            Application.DoEvents();
        }
    }
}
