/*
 * Runs the whole chain in a separate host. TORTALIX opens WALK in mode A from the run folder,
 * VR_Runtime publishes device records, and a sleep process is the approved game. Sensor readings
 * come from a text file rewritten between steps; alternating the left value between 30000 and 8192
 * makes steps. The test reads what WALK publishes through TORTALIX getters and /dev/shm blocks. It
 * goes through start, calibration, stationary, config changes, stop, a restart after the game ends
 * and a device switching off, then closes WALK and ends the helper processes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace VRWalker.Tests
{
    /// <summary>WALK driven by TORTALIX.Fun as the Node host drives it, from the run folder.</summary>
    [Collection("working folder")]
    public class WalkJobsTests
    {
        static void Sensors(string file, int left, int right, int fb = 60) =>
            File.WriteAllText(file, "usb 2\nleft 0 0 " + left + " 115\nright 0 0 " + right + " 120\nwaist 300 " + fb + " 125\n");

        /// <summary>
        /// Parsed with the invariant culture so the dot separator reads the same under any current
        /// culture.
        /// </summary>
        static double Speed() => double.Parse(WalkTests.Text("RenritroValue").Split('_')[0], System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void TORTALIX_starts_commands_reads_and_ends_WALK_which_walks_only_while_an_approved_game_runs()
        {
            string dir = Host.TempDir(), sensors = Path.Combine(dir, "sensors.txt"), devices = Path.Combine(dir, "devices.txt"), tracker = Path.Combine(dir, "tracker.txt");
            Sensors(sensors, 8192, 8192);
            File.WriteAllLines(devices, new[] { "0;HMD;Invalid;vive_pro;VIVE Pro MV;1;Running_OK", "1;Controller;LeftHand;knuckles;Knuckles Left;0.8;Running_OK" });
            File.WriteAllLines(tracker, new[] { "hmd_yaw 90", "hmd_height 1.7", "left 1 10 20 30", "right 2 40 50 60" });
            // Set on this process, so VR_Runtime and any process TORTALIX starts inherit them.
            foreach (var v in new[] { ("COMMON_INTERFACE_FILE", sensors), ("OPENVR_DEVICES", devices), ("TRACKERDLL_FILE", tracker) })
                Environment.SetEnvironmentVariable(v.Item1, v.Item2);
            foreach (string b in WalkTests.Blocks.Concat(new[] { "RenritroValue", "RENRITRO_VR_DEVICE_INFO", "VR_DEVICE_INFO_HMD", "VR_DEVICE_INFO_L_Controller", "VR_DEVICE_INFO_R_Controller" })) File.Delete("/dev/shm/" + b);
            // With no config in the run folder, WALK starts from its own defaults, which the test
            // expects to give setfront 65.
            File.Delete(Path.Combine(Host.RunFolder, "DevicesConfig.xml"));
            Directory.SetCurrentDirectory(Host.RunFolder);
            Isolated host = Host.NewHost();
            Func<string, object[], object> call = (m, a) => host.Call("TORTALIX.Fun", "TORTALIX", m, a);
            Process vr = Process.Start(new ProcessStartInfo("mono", "VR_Runtime.exe") { UseShellExecute = false });
            Process game = Process.Start("sleep", "120");
            try
            {
                call("Interface_WALK_Runtime_Open", new object[] { "A", 0 });
                // WALK_Status becoming non-empty is the sign that WALK is up; the test waits up to
                // 10 s.
                for (int i = 0; i < 100 && WalkTests.Text("WALK_Status") == ""; i++) Thread.Sleep(100);
                Assert.Equal(true, call("Interface_WALK_Runtime_Is_Open", null));
                Assert.Equal("65", WalkTests.Config(Host.RunFolder, "setfront"));

                // The approved list is taken and marked read; START unlocks walking while "sleep" runs.
                call("Interface_WALK_Runtime_RENRITRO_Game_ReLoad", new object[] { 1, "sleep" });
                // WALK replaces the list text with "1" once it has taken the list.
                for (int i = 0; i < 30 && WalkTests.Text("RENRITRO_GAME") != "1"; i++) Thread.Sleep(100);
                Assert.Equal("1", WalkTests.Text("RENRITRO_GAME"));
                call("Interface_WALK_Runtime_Start", new object[] { 2, 21 });
                int steps = 0;
                // Steps continue until the speed first rises above 0, for at most 40 × 250 ms; the
                // six extra steps keep it above 0 for the assert.
                for (; steps < 40 && !(WalkTests.Text("RenritroValue") != "" && Speed() > 0); steps++) { Sensors(sensors, steps % 2 == 0 ? 30000 : 8192, 8192); Thread.Sleep(250); }
                for (int i = 0; i < 6; i++, steps++) { Sensors(sensors, steps % 2 == 0 ? 30000 : 8192, 8192); Thread.Sleep(250); }
                Assert.True(Speed() > 0);
                Assert.Equal("105.5", WalkTests.Text("RenritroValue").Split('_')[1]);

                // What WALK publishes, read back: mode 1 (two receivers), batteries 115 and 120 as 50 and 75,
                // waist 125 as 100, SteamVR open; distance and calories; VR device records from VR_Runtime.
                Assert.Equal("1_50_75_100_1", call("Interface_Get_WALK_Runtime_Status", null));
                Assert.Equal("0_0_0", call("Interface_Get_WALK_Runtime_Error_Code", null));
                Assert.True(double.Parse(((string)call("Interface_Get_WALK_Runtime_Userdata", null)).Split('_')[0], System.Globalization.CultureInfo.InvariantCulture) > 0);
                Assert.Equal("VIVE***vive_pro***VIVE Pro MV", call("Interface_WALK_Runtime_Get_VR_Device_HMD", null));
                Assert.Equal("Index***knuckles***Knuckles Left", call("Interface_WALK_Runtime_Get_VR_Device_L_Controller", null));

                // Calibration: waist yaw 300 less the headset's 90° (256 units); Stationary: tilt 60 ± 6.
                call("Interface_WALK_Runtime_Calibration", null);
                Thread.Sleep(600);
                call("Interface_WALK_Runtime_Stationary", null);
                Thread.Sleep(600);
                Assert.Equal(new[] { "44", "66", "54" }, new[] { "yaw", "setfront", "setback" }.Select(n => WalkTests.Config(Host.RunFolder, n)));
                // Once both commands are handled, WALK_Memory reads "_".
                Assert.Equal("_", WalkTests.Text("WALK_Memory"));
                Thread.Sleep(1500);
                // The second field changes from 105.5 to 90.0 once calibration is applied.
                Assert.Equal("90.0", WalkTests.Text("RenritroValue").Split('_')[1]);

                // DevicesConfig.xml changes reach the walking model through DataLayer's polling: a dead
                // zone and decay beyond any step stop the walk.
                string config = Path.Combine(Host.RunFolder, "DevicesConfig.xml");
                var xml = new System.Xml.XmlDocument();
                xml.Load(config);
                // Both values are set far beyond any step, so alternating steps can no longer
                // raise the speed.
                foreach (string n in new[] { "DeadZone", "DecSpeed" }) ((System.Xml.XmlElement)xml.SelectSingleNode("root/" + n)).SetAttribute("Value", "100000000");
                xml.Save(config);
                for (int i = 0; i < 10; i++) { Sensors(sensors, i % 2 == 0 ? 30000 : 8192, 8192); Thread.Sleep(250); }
                Assert.Equal(0.0, Speed());
                // A config read while half-written is read again on the next pass; WALK runs on.
                File.WriteAllText(config, "<root><DeadZone Value=\"\"/>");
                // The half-written file stays in place through at least one polling pass before
                // the whole config is saved back.
                Thread.Sleep(2500);
                xml.Save(config);
                Assert.Equal(true, call("Interface_WALK_Runtime_Is_Open", null));

                // STOP: the output is left at a standstill and stays there.
                call("Interface_WALK_Runtime_Stop", null);
                Thread.Sleep(500);
                // A strong left reading after STOP must not move the output.
                Sensors(sensors, 30000, 8192);
                Thread.Sleep(500);
                Assert.Equal(0.0, Speed());
                // Started again but the game has ended: locked, no output.
                call("Interface_WALK_Runtime_Start", new object[] { 2, 21 });
                game.Kill();
                game.WaitForExit();
                // The pause lets the game check see that sleep has exited before steps are
                // simulated.
                Thread.Sleep(1500);
                for (int i = 0; i < 4; i++) { Sensors(sensors, i % 2 == 0 ? 8192 : 30000, 8192); Thread.Sleep(250); }
                Assert.Equal(0.0, Speed());

                // The left hand switched off: its record is written anew, with no tail of the old one.
                File.WriteAllLines(devices, new[] { "0;HMD;Invalid;vive_pro;VIVE Pro MV;1;Running_OK" });
                for (int i = 0; i < 50 && !((string)call("Interface_WALK_Runtime_Get_VR_Device_L_Controller", null)).StartsWith("None"); i++) Thread.Sleep(100);
                // A missing device gives "None" followed by two empty fields, each separated by
                // "***".
                Assert.Equal("None******", call("Interface_WALK_Runtime_Get_VR_Device_L_Controller", null));

                call("Interface_WALK_Runtime_Close", null);
                Thread.Sleep(500);
                Assert.Equal(false, call("Interface_WALK_Runtime_Is_Open", null));
            }
            finally
            {
                // Runs even after a failed assert, so WALK, VR_Runtime and the game do not outlive
                // the test and the variables no longer point at the temporary files.
                WalkTests.StopWalk();
                if (!vr.HasExited) vr.Kill();
                if (!game.HasExited) game.Kill();
                foreach (string v in new[] { "COMMON_INTERFACE_FILE", "OPENVR_DEVICES", "TRACKERDLL_FILE" }) Environment.SetEnvironmentVariable(v, null);
            }
        }
    }
}
