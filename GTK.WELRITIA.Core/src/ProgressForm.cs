using System.Windows.Forms;

namespace GTK.WELRITIA.Core
{
    /// <summary>
    /// Progress dialog shown while a long job runs. Cancel ends it with DialogResult.Cancel; the
    /// job closes it with DialogResult.OK when it is done.
    /// </summary>
    public partial class ProgressForm : Form
    {
        public ProgressForm(string title, string description)
        {
            InitializeComponent();
            Text = title;
            lblDescription.Text = description;
        }

        public int ProgressMax
        {
            set { pbProgress.Maximum = value; }
            get { return pbProgress.Maximum; }
        }

        public int ProgressValue
        {
            set { pbProgress.Value = value; }
            get { return pbProgress.Value; }
        }
    }
}
