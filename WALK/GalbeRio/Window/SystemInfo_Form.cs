/*
 * Displays the application version, a fixed device name and, for the headset and both controllers,
 * the type and model strings held in static members of Openvr_Driver. Those strings are read in
 * the constructor and again on each click of the update label, not on a timer, so the form shows a
 * snapshot. The update label's mouse handlers give button-like feedback: a hand cursor while
 * hovering and grey text while pressed.
 */
using System;
using System.Windows.Forms;

namespace GalbeRio.Window
{
    public partial class SystemInfo_Form : Form
    {
        private string Device_Name = "RENRITRO Walk Mini";
        public SystemInfo_Form()
        {
            InitializeComponent();
            label_Version_value.Text = Application.ProductVersion;
            label_Device_value.Text = Device_Name;
            VR_Device_Info_Update();
        }

        private void VR_Device_Info_Update()
        {
            // Each type line shows the device field's ToString in corner brackets, followed by the
            // controller-type string.
            label_HMD_Type_value.Text = "【" + Openvr_Driver.HMD_VR_Device.ToString() + "】" + Openvr_Driver.HMD_Prop_ControllerType_String_Runtime;
            label_HMD_ModelNumber_value.Text = Openvr_Driver.HMD_Prop_ModelNumber_String_Runtime;

            label_Left_Controller_Type_value.Text = "【" + Openvr_Driver.L_Controller_VR_Device.ToString() + "】" + Openvr_Driver.Left_Controller_Prop_ControllerType_String_Runtime;
            label_Left_Controller_ModelNumber_value.Text = Openvr_Driver.Left_Controller_Prop_ModelNumber_String_Runtime;

            label_Right_Controller_Type_value.Text = "【" + Openvr_Driver.R_Controller_VR_Device.ToString() + "】" + Openvr_Driver.Right_Controller_Prop_ControllerType_String_Runtime;
            label_Right_Controller_ModelNumber_value.Text = Openvr_Driver.Right_Controller_Prop_ModelNumber_String_Runtime;
        }

        private void button_Update_Click(object sender, EventArgs e)
        {
            VR_Device_Info_Update();
        }

        private void button_Update_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void button_Update_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        private void button_Update_MouseDown(object sender, MouseEventArgs e)
        {
            // MouseUp restores the text to white.
            button_Update.ForeColor = System.Drawing.Color.SlateGray;
        }

        private void button_Update_MouseUp(object sender, MouseEventArgs e)
        {
            button_Update.ForeColor = System.Drawing.Color.White;
        }
    }
}
