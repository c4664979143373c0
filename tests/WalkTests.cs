/*
 * Each test runs WALK.exe as a separate process under xvfb-run, with a temporary folder as its
 * working folder and HOME. It then checks what WALK publishes: its shared-memory blocks under
 * /dev/shm and the DevicesConfig.xml it writes in that folder. StartWalk and StopWalk bracket
 * every test, with StopWalk in finally so that the next start never meets a running instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using Xunit;

namespace VRWalker.Tests
{
    /// <summary>WALK.exe started as its users start it, in a working folder of its own.</summary>
    [Collection("working folder")]
    public class WalkTests
    {
        internal static readonly string[] Blocks = { "WALK_Memory", "WALK_Error", "WALK_Status", "RENRITRO_Debugging", "RENRITRO_Userdata", "RENRITRO_GAME" };

        internal static Process StartWalk(string dir, string sensors = null)
        {
            // Stale blocks from an earlier run are removed so they cannot satisfy the readiness
            // wait below.
            foreach (string b in Blocks) File.Delete("/dev/shm/" + b);
            var info = new ProcessStartInfo("xvfb-run", "-a \"" + Path.Combine(Host.RunFolder, "WALK", "WALK.exe") + "\"") { UseShellExecute = false, WorkingDirectory = dir };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["HOME"] = dir;
            if (sensors != null) info.EnvironmentVariables["COMMON_INTERFACE_FILE"] = sensors;
            Process p = Process.Start(info);
            // Polls up to 100 times at 100 ms, about 10 seconds; on timeout the process is still
            // returned, so the later assertions are what fail.
            for (int i = 0; i < 100 && Text("WALK_Status") == ""; i++) Thread.Sleep(100);
            return p;
        }

        /// <summary>Ends WALK alone, so that xvfb-run ends its display, and waits until it is gone.</summary>
        internal static void StopWalk()
        {
            // -x matches the exact name WALK.exe only, so xvfb-run is not signalled directly.
            Process.Start("pkill", "-x WALK.exe").WaitForExit();
            for (int i = 0; i < 50 && Process.GetProcessesByName("WALK").Length > 0; i++) Thread.Sleep(100);
        }

        internal static string Text(string block)
        {
            string path = "/dev/shm/" + block;
            if (!File.Exists(path)) return "";
            byte[] b = File.ReadAllBytes(path);
            // Blocks are zero-padded; the text stops at the first zero byte, so the bytes
            // "2_0\0\0" read as "2_0".
            int end = Array.IndexOf(b, (byte)0);
            return Encoding.ASCII.GetString(b, 0, end < 0 ? b.Length : end);
        }

        /// <summary>
        /// Throws if the file is missing, is not well-formed, or lacks a root/&lt;name&gt; element.
        /// </summary>
        internal static string Config(string dir, string name) =>
            ((XmlElement)new XmlDocument { InnerXml = File.ReadAllText(Path.Combine(dir, "DevicesConfig.xml")) }.SelectSingleNode("root/" + name)).GetAttribute("Value");

        [Fact]
        public void Main_window_creates_its_config_with_defaults_and_serves_its_blocks()
        {
            string dir = Host.TempDir();
            StartWalk(dir);
            try
            {
                Assert.Equal("65", Config(dir, "setfront"));
                Assert.Equal("55", Config(dir, "setback"));
                Assert.Equal("800", Config(dir, "DeadZone"));
                Assert.All(Blocks, b => Assert.True(File.Exists("/dev/shm/" + b), b));
                // No walker: mode 2, no batteries, no waist module, SteamVR not open.
                Assert.Equal("2_0_0_-1_0", Text("WALK_Status"));
                Assert.Equal("0_0_0", Text("WALK_Error"));
            }
            finally { StopWalk(); }
        }

        [Fact]
        public void A_corrupt_config_is_replaced_by_the_defaults()
        {
            string dir = Host.TempDir();
            // The XML is cut off mid-element, so WALK cannot parse it; 65 rather than 70 shows the
            // defaults were written.
            File.WriteAllText(Path.Combine(dir, "DevicesConfig.xml"), "<root><setfront Value=\"70\"");
            StartWalk(dir);
            try { Assert.Equal("65", Config(dir, "setfront")); }
            finally { StopWalk(); }
        }
    }
}
