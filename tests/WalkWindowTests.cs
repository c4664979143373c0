using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GalbeRio.Walker;
using GalbeRio.Window;
using Xunit;

namespace VRWalker.Tests
{
    /// <summary>WALK's own forms, opened in this process (under Xvfb) and used through their handlers.</summary>
    [Collection("working folder")]
    public class WalkWindowTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        static object Field(object owner, string name) => owner.GetType().GetField(name, Any).GetValue(owner);

        static object Static(string type, string name) => typeof(MainForm).Assembly.GetType(type).GetField(name, Any).GetValue(null);

        static void SetStatic(string type, string name, object value) => typeof(MainForm).Assembly.GetType(type).GetField(name, Any).SetValue(null, value);

        static void Click(object owner, string handler) => owner.GetType().GetMethod(handler, Any).Invoke(owner, new object[] { null, EventArgs.Empty });

        /// <summary>Closes each Tips_Form that a modal call opens, keeping its text.</summary>
        static List<string> AnswerTips(Action action)
        {
            var texts = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form tip in Application.OpenForms.OfType<Tips_Form>().ToList())
                {
                    texts.Add(((Label)Field(tip, "label_content")).Text);
                    tip.Close();
                }
            };
            timer.Start();
            try { action(); } finally { timer.Stop(); }
            return texts;
        }

        [Fact]
        public void Main_window_controls_write_DevicesConfig_and_the_system_info_shows_VR_values()
        {
            string dir = Host.TempDir(), sensors = Path.Combine(dir, "sensors.txt");
            File.WriteAllText(sensors, "usb 1\nleft 0 0 8192 115\nright 0 0 8192 120\nwaist 300 60 125\n");
            Environment.SetEnvironmentVariable("COMMON_INTERFACE_FILE", sensors);
            MainForm.devicesConfigPath = dir;
            // As Program does when the runtime runs on its own: this process is the master.
            GalbeRio.Common.ComUtility.Master_Pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            var form = new MainForm();
            try
            {
                // Wired (one receiver): the walking model reads the sensors itself.
                Assert.Equal(0, ImuDevice.mode);
                for (int i = 0; i < 50 && ImuDevice.fb_data != 60; i++) Thread.Sleep(50);
                Click(form, "Stationary_Click");
                Assert.Equal(new[] { "66", "54" }, new[] { WalkTests.Config(dir, "setfront"), WalkTests.Config(dir, "setback") });
                Assert.Equal(66, ImuDevice.setfront);
                Click(form, "button_reset_Click");
                Assert.Equal(new[] { "65", "55" }, new[] { WalkTests.Config(dir, "setfront"), WalkTests.Config(dir, "setback") });
                // Yaw calibration: realyaw 300 with the headset at 90° (256 units) keeps 44; at 180°, 300 - 512 wraps to 812.
                MainForm.HMD = 180;
                Click(form, "Calibration_Click");
                Assert.Equal("812", WalkTests.Config(dir, "yaw"));
                ((CheckBox)Field(form, "checkBox_BackMode")).Checked = false;
                Assert.Equal("0", WalkTests.Config(dir, "BackMode_Walk"));
                Assert.False(GalbeRio.Common.ComUtility.Back_Mode);

                // The minimize label hides the window and leaves HIDE for the debugging tool; a SHOW command
                // brings it back and is consumed. (Whether the window is minimized is the window manager's
                // to say; Xvfb has none, so only what the handlers set is checked.)
                form.Show();
                Click(form, "label4_Click");
                Assert.False(form.ShowInTaskbar);
                Assert.Equal("HIDE", WalkTests.Text("RENRITRO_Debugging"));
                MainForm.Copy(System.Text.Encoding.ASCII.GetBytes("SHOW\0"), (IntPtr)typeof(MainForm).GetField("addr_Control", Any).GetValue(null));
                Click(form, "Update_state_timer_Tick");
                Assert.True(form.ShowInTaskbar);
                Assert.Equal("_", WalkTests.Text("WALK_Memory"));

                // START_<mode>_<InSteam code>: bits 4..7 of the code pick the hand (0x15: right, 0x05: left).
                IntPtr control = (IntPtr)typeof(MainForm).GetField("addr_Control", Any).GetValue(null);
                MainForm.Copy(System.Text.Encoding.ASCII.GetBytes("START_3_21\0"), control);
                Click(form, "Update_state_timer_Tick");
                Assert.True(PlayerBody.isgamestart);
                Assert.Equal(new[] { 3, 21 }, new[] { MainForm.GameMode, MainForm.InSteamMode });
                Assert.Equal("RightHand", typeof(MainForm).GetField("Hand", Any).GetValue(null).ToString());
                MainForm.Copy(System.Text.Encoding.ASCII.GetBytes("START_3_5\0"), control);
                Click(form, "Update_state_timer_Tick");
                Assert.Equal("LeftHand", typeof(MainForm).GetField("Hand", Any).GetValue(null).ToString());
                MainForm.Copy(System.Text.Encoding.ASCII.GetBytes("STOP\0"), control);
                Click(form, "Update_state_timer_Tick");
                Assert.False(PlayerBody.isgamestart);

                SetStatic("GalbeRio.Openvr_Driver", "HMD_Prop_ControllerType_String_Runtime", "indexhmd");
                var info = new SystemInfo_Form();
                SetStatic("GalbeRio.Openvr_Driver", "L_Controller_VR_Device", Enum.Parse(typeof(MainForm).Assembly.GetType("GalbeRio.Openvr_Driver+VR_Device"), "Index"));
                Click(info, "button_Update_Click");
                Assert.EndsWith("indexhmd", ((Label)Field(info, "label_HMD_Type_value")).Text);
                Assert.StartsWith("【Index】", ((Label)Field(info, "label_Left_Controller_Type_value")).Text);
                info.Dispose();
            }
            finally
            {
                ((DataLayer)Field(form, "dataLayer")).StopLayer();
                foreach (string timer in new[] { "update_state_timer", "RENRITRO_Game_Check_Timer" }) ((System.Windows.Forms.Timer)Field(form, timer)).Stop();
                form.Dispose();
                Environment.SetEnvironmentVariable("COMMON_INTERFACE_FILE", null);
            }
        }

        [Fact]
        public void Game_mode_screen_sets_the_mode_the_InSteam_code_the_keys_and_the_virtual_pad()
        {
            var modeForm = new GameMode_Form();
            ((RadioButton)Field(modeForm, "radioButton_insteam")).Checked = true;
            Assert.Equal("InSteam", Static("GalbeRio.Runtime.GameMode", "Mode").ToString());
            ((RadioButton)Field(modeForm, "radioButton_Right")).Checked = true;
            ((RadioButton)Field(modeForm, "radioButton_Trigger")).Checked = true;
            ((RadioButton)Field(modeForm, "radioButton_Direction_Controller")).Checked = true;
            // "2" + linear 0 (loaded from the code 0) + direction 1 + right 1 + trigger 3, read as hex.
            Assert.Equal(0x20113, Static("GalbeRio.InSteamDriver", "InSteamMode"));
            // Opened again, the form loads that code back whole.
            var again = new GameMode_Form();
            Assert.Equal(0x20113, Static("GalbeRio.InSteamDriver", "InSteamMode"));
            Assert.True(((RadioButton)Field(again, "radioButton_Direction_Controller")).Checked);
            again.Dispose();

            // A key captured by KeyboardRead_Form becomes the forward key.
            Type keyboard = typeof(MainForm).Assembly.GetType("GalbeRio.Runtime.KeyboardDriver");
            var read = (Form)Activator.CreateInstance(typeof(KeyboardRead_Form), Any, null, new[] { Enum.Parse(keyboard.GetNestedType("KEYS_TYPE"), "keys_Up") }, null);
            read.GetType().GetMethod("KeyboardRead_Form_KeyDown", Any).Invoke(read, new object[] { null, new KeyEventArgs(Keys.Up) });
            Assert.Equal(DialogResult.OK, read.DialogResult);
            Assert.Equal(Keys.Up, (Keys)keyboard.GetNestedType("Virtual_Keys").GetField("keys_Up").GetValue(Static("GalbeRio.Runtime.KeyboardDriver", "virtual_keys")));

            // Xinput with no bus driver: the error tip and the form's label say so; the form then still
            // connects mode 1 through the driver that has no pad, which throws, as the code has it.
            var tips = AnswerTips(() => Assert.ThrowsAny<NullReferenceException>(() => ((RadioButton)Field(modeForm, "radioButton_xinput")).Checked = true));
            Assert.Contains("Xbox viGEm Init Error.", tips);
            Assert.Equal("Xinput driver lost, Unable to Initialize.", ((Label)Field(modeForm, "label_xinput_error")).Text);
            modeForm.Dispose();

            // With the bus there, mode 1 plugs in a virtual pad and sends its centred report.
            string reports = Path.Combine(Host.TempDir(), "reports.txt");
            Environment.SetEnvironmentVariable("VIGEM_BUS", "1");
            Environment.SetEnvironmentVariable("VIGEM_REPORTS", reports);
            try
            {
                SetStatic("GalbeRio.Runtime.GameMode", "Mode", Enum.Parse(typeof(MainForm).Assembly.GetType("GalbeRio.Runtime.GameMode+Mode_Type"), "RENRITRO_SDK"));
                modeForm = new GameMode_Form();
                ((RadioButton)Field(modeForm, "radioButton_xinput")).Checked = true;
                Assert.Equal("", ((Label)Field(modeForm, "label_xinput_error")).Text);
                Assert.Contains("slot=0 buttons= lx=0 ly=0 rx=0 ry=0 lt=0 rt=0", File.ReadAllLines(reports));
                // Mode 2 needs a real pad beside the virtual one: with none, the tip asks for one.
                tips = AnswerTips(() => ((RadioButton)Field(modeForm, "radioButton_xinput_mode2")).Checked = true);
                Assert.Contains("Please connect your \r\nXbox controllers to your PC, then click the \"OK\" button", tips);
                modeForm.Dispose();
            }
            finally
            {
                Environment.SetEnvironmentVariable("VIGEM_BUS", null);
                Environment.SetEnvironmentVariable("VIGEM_REPORTS", null);
            }
        }

        [Fact]
        public void Haptic_screen_writes_its_settings_into_the_driver()
        {
            var haptic = new Haptic_Control_Form();
            ((CheckBox)Field(haptic, "checkBox_haptic")).Checked = true;
            ((NumericUpDown)Field(haptic, "numericUpDown_lateral")).Value = 4;
            Assert.Equal(true, Static("GalbeRio.HapticDriver", "Haptic_Module_Enable"));
            Assert.Equal(4, Static("GalbeRio.HapticDriver", "Haptic_Module_by_Lateral_Level"));
            Click(haptic, "button_lateral_test_Click");
            Assert.Equal(4, Static("GalbeRio.HapticDriver", "Vibrate_Test_Value"));
            Assert.True(Environment.TickCount - (int)Static("GalbeRio.HapticDriver", "Vibrate_Start_Time") < 3000);
            Click(haptic, "button_restore_Click");
            Assert.Equal(3, Static("GalbeRio.HapticDriver", "Haptic_Module_by_Lateral_Level"));
            haptic.Dispose();
        }
    }
}
