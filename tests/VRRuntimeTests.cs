/*
 * Starts VR_Runtime.exe under mono inside xvfb-run and lets it run four seconds, with environment
 * variables naming the device list and tracker files. It then reads one /dev/shm block and checks
 * fields at fixed byte offsets. Text fields are zero-terminated ASCII at 64-byte spacing, and
 * numbers are Int32 or Double values.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace VRWalker.Tests
{
    [Collection("working folder")]
    public class VRRuntimeTests
    {
        static byte[] RunAndRead(string devices, string tracker, string block)
        {
            // Deleting the block first means any bytes read afterwards were written by this run.
            File.Delete("/dev/shm/" + block);
            var info = new ProcessStartInfo("xvfb-run", "-a mono \"" + Path.Combine(Host.RunFolder, "VR_Runtime.exe") + "\"") { UseShellExecute = false };
            info.EnvironmentVariables["OPENVR_DEVICES"] = devices ?? "";
            info.EnvironmentVariables["TRACKERDLL_FILE"] = tracker ?? "";
            // A null tracker removes the variable from the child's environment instead of setting
            // it to an empty string.
            if (tracker == null) info.EnvironmentVariables.Remove("TRACKERDLL_FILE");
            Process p = Process.Start(info);
            try
            {
                Thread.Sleep(4000);
                // The program must still be running after 4 s; an early exit fails the test.
                Assert.False(p.HasExited);
                return File.ReadAllBytes("/dev/shm/" + block);
            }
            finally
            {
                // Only the program: xvfb-run then ends its display.
                Process.Start("pkill", "-f \"^mono .*VR_Runtime.exe\"").WaitForExit();
                // Waiting here keeps xvfb-run from outliving the test.
                p.WaitForExit();
            }
        }

        /// <summary>
        /// Reads from offset up to the next zero byte, so an empty field reads as "".
        /// </summary>
        static string Text(byte[] b, int offset) => Encoding.ASCII.GetString(b, offset, Array.IndexOf(b, (byte)0, offset) - offset);

        [Fact]
        public void Device_info_maps_families_and_finds_a_roleless_hand_by_scanning()
        {
            string dir = Host.TempDir(), devices = Path.Combine(dir, "devices.txt");
            File.WriteAllLines(devices, new[]
            {
                "0;HMD;Invalid;indexhmd;Index HMD;1;Running_OK",
                "1;TrackingReference;Invalid;lighthouse;Base;1;Running_OK",
                "2;Controller;Invalid;oculus_touch;Touch Left;0.5;Running_OK",
                "3;Controller;RightHand;vive_cosmos_controller;Cosmos Right;0.7;Running_OK",
            });
            byte[] info = RunAndRead(devices, null, "RENRITRO_VR_DEVICE_INFO");
            Assert.Equal(1, BitConverter.ToInt32(info, 0));      // VR_INIT
            Assert.Equal(1, BitConverter.ToInt32(info, 4));      // a left hand found by the scan is "real"
            Assert.Equal(2, BitConverter.ToInt32(info, 8));      // left (found by the scan) decides: Oculus
            Assert.Equal("indexhmd", Text(info, 12));
            Assert.Equal("Index HMD", Text(info, 76));
            Assert.Equal("oculus_touch", Text(info, 140));
            Assert.Equal("Touch Left", Text(info, 204));
            Assert.Equal("vive_cosmos_controller", Text(info, 268));
            Assert.Equal("0.0.0", Text(info, 396));
            // Three Int32 codes follow the version string. The one at 420 belongs to the right
            // hand, as the second run shows by reading 0 there.
            Assert.Equal(new[] { 4, 2, 5 }, new[] { BitConverter.ToInt32(info, 412), BitConverter.ToInt32(info, 416), BitConverter.ToInt32(info, 420) });

            // A right hand that no role names and the scan does not find keeps its type empty.
            File.WriteAllLines(devices, new[]
            {
                "0;HMD;Invalid;indexhmd;Index HMD;1;Running_OK",
                "1;Controller;LeftHand;knuckles;Knuckles Left;0.8;Running_OK",
                "2;TrackingReference;Invalid;lighthouse;Base;1;Running_OK",
            });
            info = RunAndRead(devices, null, "RENRITRO_VR_DEVICE_INFO");
            Assert.Equal("knuckles", Text(info, 140));
            Assert.Equal("", Text(info, 268));
            Assert.Equal(0, BitConverter.ToInt32(info, 420));
        }

        [Fact]
        public void VR_data_carries_the_tracker_poses_once_its_Init_succeeds()
        {
            string dir = Host.TempDir(), tracker = Path.Combine(dir, "tracker.txt");
            byte[] data = RunAndRead(null, null, "RENRITRO_VR_DATA");
            // Without a tracker file, offset 0 stays 0.
            Assert.Equal(0, BitConverter.ToInt32(data, 0));      // VR_INIT false while Init fails

            File.WriteAllLines(tracker, new[] { "hmd_yaw 12.5", "hmd_height 1.7", "left 1 10 20 30", "right 2 40 50 60" });
            data = RunAndRead(null, tracker, "RENRITRO_VR_DATA");
            Assert.Equal(1, BitConverter.ToInt32(data, 0));
            Assert.Equal(1, BitConverter.ToInt32(data, 4));
            // Each hand record is 32 bytes: an Int32 id, padding, and three doubles. Left starts
            // at 4 with its doubles at 8, 16 and 24, and right starts at 32. Headset yaw and
            // height follow at 64 and 72.
            Assert.Equal(new[] { 10.0, 20, 30 }, new[] { BitConverter.ToDouble(data, 8), BitConverter.ToDouble(data, 16), BitConverter.ToDouble(data, 24) });
            Assert.Equal(2, BitConverter.ToInt32(data, 32));
            Assert.Equal(40.0, BitConverter.ToDouble(data, 40));
            Assert.Equal(new[] { 12.5, 1.7 }, new[] { BitConverter.ToDouble(data, 64), BitConverter.ToDouble(data, 72) });
        }
    }
}
