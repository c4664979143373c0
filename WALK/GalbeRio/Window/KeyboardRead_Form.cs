/*
 * Shows a small fixed dialog centred on its parent. The first key pressed is passed to
 * KeyboardDriver.Set_Key for the direction chosen at construction, and the form then ends with OK.
 */
using GalbeRio.Runtime;
using System.Drawing;
using System.Windows.Forms;

namespace GalbeRio.Window
{
    /// <summary>
    /// Waits for one key press, stores that key for the given direction and closes with OK.
    /// </summary>
    public class KeyboardRead_Form : Form
    {
        private KeyboardDriver.KEYS_TYPE keys_type;
        private Label label_tips;

        internal KeyboardRead_Form(KeyboardDriver.KEYS_TYPE type)
        {
            keys_type = type;
            label_tips = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.White, Text = "Press a key" };
            BackColor = Color.FromArgb(30, 30, 30);
            ClientSize = new Size(240, 80);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            // KeyPreview lets the form itself receive KeyDown, so any key, Escape included,
            // becomes the binding.
            KeyPreview = true;
            Text = type.ToString();
            Controls.Add(label_tips);
            KeyDown += KeyboardRead_Form_KeyDown;
        }

        private void KeyboardRead_Form_KeyDown(object sender, KeyEventArgs e)
        {
            KeyboardDriver.Set_Key(keys_type, e.KeyCode);
            // On a modal dialog, setting DialogResult already closes it; Close also ends a
            // non-modal one.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
