/*
 * Shows a message under a title made of a warning sign plus an optional heading, and sets
 * DialogResult.OK only when the OK button is clicked.
 */
using System;
using System.Windows.Forms;

namespace GalbeRio.Window
{
    public partial class Tips_Form : Form
    {
        public Tips_Form(string content, string head_tip = "")
        {
            InitializeComponent();
            this.DialogResult = DialogResult.No;
            this.Text = "⚠ " + head_tip;
            this.label_content.Text = content;
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
