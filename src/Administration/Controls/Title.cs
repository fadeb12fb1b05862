/*
 * A column-header row for the driver list: it shows localized headings for name, status, version,
 * description and action. The write-only properties set label text directly, but Title_Load
 * rewrites every heading with the language strings, so values set before the control loads are
 * replaced.
 */
using Administration.helper;
using System;
using System.Windows.Forms;

namespace Administration.Controls
{
    public partial class Title : UserControl
    {
        public string Model
        {
            set { this.TxtModel.Text = value; }
        }

        public string State
        {
            set { this.TxtState.Text = value; }
        }

        public string Version
        {
            set { this.TxtVersion.Text = value; }
        }

        public string Description
        {
            set { this.TxtDescription.Text = value; }
        }

        public Title()
        {
            InitializeComponent();
        }

        private void Title_Load(object sender, EventArgs e)
        {
            this.TxtModel.Text = helper.language.Name;
            this.TxtState.Text = helper.language.Status;
            this.TxtVersion.Text = helper.language.Version;
            this.TxtDescription.Text = helper.language.Description;
            label1.Text = helper.language.Action;
        }
    }
}
