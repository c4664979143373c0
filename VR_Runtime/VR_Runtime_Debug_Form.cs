/*
 * Builds a window whose only control is a label filling the client area. When the form loads, it
 * calls MainThread.Run, then rewrites the label every 500 ms from static fields of Openvr_Driver
 * and MainThread. The form only reads those fields and never writes them, so it shows whatever the
 * other code last stored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VR_Runtime
{
    /// <summary>
    /// The window Program opens instead of running headless when Debugging is set: it starts the same
    /// publishing threads and shows, twice a second, the values they write into shared memory.
    /// </summary>
    public class VR_Runtime_Debug_Form : Form
    {
        private Label Values_label;
        private Timer Update_timer;

        public VR_Runtime_Debug_Form()
        {
            Values_label = new Label { Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9F) };
            // This is the Windows Forms timer, so Tick runs on the UI thread and may set the
            // label's text directly; the display can trail the stored values by up to half a
            // second.
            Update_timer = new Timer { Interval = 500 };
            Update_timer.Tick += Update_timer_Tick;
            Text = "VR_Runtime Debug";
            ClientSize = new Size(520, 260);
            Controls.Add(Values_label);
            Load += VR_Runtime_Debug_Form_Load;
        }

        private void VR_Runtime_Debug_Form_Load(object sender, EventArgs e)
        {
            new MainThread().Run();
            Update_timer.Start();
        }

        private void Update_timer_Tick(object sender, EventArgs e)
        {
            // Values are joined with their default ToString, so a null string shows as nothing.
            // The monospace font keeps the padded captions in columns.
            Values_label.Text =
                "OpenVR init:  " + Openvr_Driver.OpenVR_Init + "    device: " + Openvr_Driver.VR_Device_Now + "\n" +
                "HMD:          " + Openvr_Driver.HMD_VR_Device + "  " + Openvr_Driver.HMD_Prop_ControllerType_String_Runtime + "  " + Openvr_Driver.HMD_Prop_ModelNumber_String_Runtime + "\n" +
                "Left:         " + Openvr_Driver.L_Controller_VR_Device + "  " + Openvr_Driver.Left_Controller_Prop_ControllerType_String_Runtime + "  " + Openvr_Driver.Left_Controller_Prop_ModelNumber_String_Runtime + "\n" +
                "Right:        " + Openvr_Driver.R_Controller_VR_Device + "  " + Openvr_Driver.Right_Controller_Prop_ControllerType_String_Runtime + "  " + Openvr_Driver.Right_Controller_Prop_ModelNumber_String_Runtime + "\n" +
                "HMD yaw:      " + MainThread.HMD + "    height: " + MainThread.HMD_Height + "\n" +
                "Left  [" + MainThread.index_left + "]:    " + MainThread.yaw_left + " / " + MainThread.pitch_left + " / " + MainThread.roll_left + "\n" +
                "Right [" + MainThread.index_right + "]:    " + MainThread.yaw_right + " / " + MainThread.pitch_right + " / " + MainThread.roll_right;
        }
    }
}
