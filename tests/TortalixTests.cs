/*
 * Calls TORTALIX methods by name through Host.Call and checks what each call visibly does. The
 * effects checked are bytes in /dev/shm blocks, values read back from them, edits to
 * DevicesConfig.xml, registry keys, a UDP datagram on loopback and a launch recorded by a helper.
 * Many cases steer the code under test through environment variables that point at temporary files
 * or folders, and clear those variables in finally blocks so later tests get the default lookups.
 * Tests that leave threads or runtimes behind use a separate host whose AppDomain is unloaded at
 * the end. The "working folder" xUnit collection makes its tests run one after another with the
 * other classes that change the current directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace VRWalker.Tests
{
    /// <summary>TORTALIX.Fun as the Node host calls it.</summary>
    [Collection("working folder")]
    public class TortalixTests
    {
        /// <summary>
        /// Results come back as object, so each assert compares boxed values and the type must
        /// match as well as the value: true is not equal to 1.
        /// </summary>
        static object Call(string method, params object[] input) => Host.Call("TORTALIX.Fun", "TORTALIX", method, input);

        /// <summary>
        /// A shared block is a file under /dev/shm named after the block, so the tests read and
        /// write blocks with ordinary file calls.
        /// </summary>
        static string Shm(string name) => "/dev/shm/" + name;

        /// <summary>
        /// Decodes ASCII up to the first zero byte, so a block holding "STOP", 0, ... reads as
        /// "STOP". A block with no zero byte makes IndexOf return -1, and GetString then throws.
        /// </summary>
        static string Text(string block) { byte[] b = File.ReadAllBytes(Shm(block)); return Encoding.ASCII.GetString(b, 0, Array.IndexOf(b, (byte)0)); }

        [Fact]
        public void Haptic_commands_go_into_their_blocks_and_the_exist_flag_is_read_back()
        {
            Assert.Equal(true, Call("Interface_Haptic_Config_Set", true, 1, 2, 3, 4));
            byte[] config = File.ReadAllBytes(Shm("RENRITRO_Haptic_Config_Command"));
            // The config block is five consecutive Int32 values: the boolean as 1, then the four
            // numbers in order, so (true, 1, 2, 3, 4) gives 1, 1, 2, 3, 4.
            Assert.Equal(new[] { 1, 1, 2, 3, 4 }, Enumerable.Range(0, 5).Select(i => BitConverter.ToInt32(config, i * 4)));
            // A first argument that is not a boolean is answered with false rather than an
            // exception.
            Assert.Equal(false, Call("Interface_Haptic_Config_Set", "yes", 1, 2, 3, 4));

            // Two identical control commands must still be told apart. The first Int32 is a
            // counter that the second call leaves one higher, and the second Int32 holds the
            // argument 7.
            Call("Interface_Haptic_Control", 7);
            int first = BitConverter.ToInt32(File.ReadAllBytes(Shm("RENRITRO_Haptic_Control_Command")), 0);
            Call("Interface_Haptic_Control", 7);
            byte[] control = File.ReadAllBytes(Shm("RENRITRO_Haptic_Control_Command"));
            Assert.Equal(first + 1, BitConverter.ToInt32(control, 0));
            Assert.Equal(7, BitConverter.ToInt32(control, 4));

            // FileMode.Open needs the haptic memory block to exist already. A first byte of 1 is
            // what makes the exist getter return true.
            using (var f = new FileStream(Shm("RENRITRO_Haptic_Memory"), FileMode.Open, FileAccess.Write)) f.WriteByte(1);
            Assert.Equal(true, Call("Interface_Haptic_Exist_Get"));
        }

        [Fact]
        public void USB_and_display_lists_give_the_walker_and_VR_types()
        {
            string root = Host.TempDir();
            // Each device is a folder under the temporary root with idVendor, idProduct and
            // product files, each ending in a newline.
            Action<string, string, string, string> add = (dir, vid, pid, name) =>
            {
                Directory.CreateDirectory(Path.Combine(root, dir));
                File.WriteAllText(Path.Combine(root, dir, "idVendor"), vid + "\n");
                File.WriteAllText(Path.Combine(root, dir, "idProduct"), pid + "\n");
                File.WriteAllText(Path.Combine(root, dir, "product"), name + "\n");
            };
            Environment.SetEnvironmentVariable("USB_DEVICES_ROOT", root);
            try
            {
                // With no device folders and no display list, both types are 0.
                Assert.Equal(0, Call("Interface_Get_RENRITRO_Type"));
                Assert.Equal(0, Call("Interface_Get_VR_Type"));
                add("1-2", "0451", "1608", "Second");
                // The 0451/1608 device alone leaves the type at 0, and both devices together give
                // 2. Once 1-2 is deleted, leaving only 0451/16b4, the type is 1. So the result
                // depends on which product ids are present together.
                Assert.Equal(0, Call("Interface_Get_RENRITRO_Type"));
                add("1-1", "0451", "16b4", "Walker");
                Assert.Equal(2, Call("Interface_Get_RENRITRO_Type"));
                Directory.Delete(Path.Combine(root, "1-2"), true);
                Assert.Equal(1, Call("Interface_Get_RENRITRO_Type"));
                add("1-3", "c4f4", "8f26", "Haptic");
                // The c4f4/8f26 device is the one that turns the haptic USB check true.
                Assert.Equal(true, Call("Interface_Haptic_USB_Exist_Get"));

                string displays = Path.Combine(root, "displays.txt");
                File.WriteAllLines(displays, new[] { "Generic PnP Monitor", "Mixed Reality headset" });
                // USER32_DISPLAYS names a file with one display name per line. The "Mixed Reality
                // headset" line gives VR type 2, and adding the 2833/0031 USB device changes it to
                // 1, so that device wins over the display list.
                Environment.SetEnvironmentVariable("USER32_DISPLAYS", displays);
                Assert.Equal(2, Call("Interface_Get_VR_Type"));
                add("1-4", "2833", "0031", "Rift S");
                Assert.Equal(1, Call("Interface_Get_VR_Type"));
            }
            finally
            {
                // Cleared in finally so a failed assert does not leave later tests reading the
                // temporary folder.
                Environment.SetEnvironmentVariable("USB_DEVICES_ROOT", null);
                Environment.SetEnvironmentVariable("USER32_DISPLAYS", null);
            }
        }

        [Fact]
        public void Machine_codes_hash_MAC_and_CPU_id_in_both_orders()
        {
            string mac = (string)Call("Interface_GetEthernetMacAddress"), cpu = (string)Call("Interface_GetCPUSerialNumber");
            // Only the CPU id has to be non-empty; an empty MAC simply adds nothing to the
            // concatenation.
            Assert.False(string.IsNullOrEmpty(cpu));
            // Lowercase hex MD5 of the UTF-8 bytes, two digits per byte, so 32 characters per
            // code.
            Func<string, string> md5 = s => string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
            // MAC then CPU id for the RENRITRO code; CPU id then MAC for the other.
            Assert.Equal(md5(mac + cpu), Call("Interface_Get_RENRITRO_Machine_Code"));
            Assert.Equal(md5(cpu + mac), Call("Interface_Get_Machine_Code"));
        }

        [Fact]
        public void Volume_is_clamped_and_mute_kept()
        {
            // Out-of-range volumes are clamped, not refused: 150 reads back as 100 and -5 as 0.
            Call("Interface_Vol_Value_Set", 150);
            Assert.Equal(100, Call("Interface_Vol_Value_Get"));
            Call("Interface_Vol_Value_Set", -5);
            Assert.Equal(0, Call("Interface_Vol_Value_Get"));
            Call("Interface_Vol_Mute_Set", true);
            Assert.Equal(true, Call("Interface_Vol_Mute_Get"));
        }

        [Fact]
        public void Game_list_check_finds_a_listed_process_running()
        {
            // The check runs on a thread that never ends, so it runs in a host of its own that is unloaded after.
            Isolated host = Host.NewHost(out AppDomain domain);
            // A running process named sleep matches the second list entry. It is killed before its
            // 30 seconds end.
            Process game = Process.Start("sleep", "30");
            try
            {
                // A count of 0 returns -1, and a count of 2 with two names returns 2. The check
                // stays false right after loading; the test allows 3.5 s of polling before
                // expecting true.
                Assert.Equal(-1, host.Call("TORTALIX.Fun", "TORTALIX", "Interface_RENRITRO_Game_List_Init", 0));
                Assert.Equal(2, host.Call("TORTALIX.Fun", "TORTALIX", "Interface_RENRITRO_Game_List_Init", 2, "not_running", "sleep"));
                Assert.Equal(false, host.Call("TORTALIX.Fun", "TORTALIX", "Interface_RENRITRO_Game_Check"));
                // Loading the list again starts no more polling threads.
                int threads = Directory.GetDirectories("/proc/self/task").Length;
                for (int i = 0; i < 5; i++) host.Call("TORTALIX.Fun", "TORTALIX", "Interface_RENRITRO_Game_List_Init", 2, "not_running", "sleep");
                // Each folder under /proc/self/task is one thread of this process. Five reloads
                // may add at most two, which leaves room for unrelated runtime threads but would
                // fail with one new thread per reload.
                Assert.InRange(Directory.GetDirectories("/proc/self/task").Length, 0, threads + 2);
                Thread.Sleep(3500);
                Assert.Equal(true, host.Call("TORTALIX.Fun", "TORTALIX", "Interface_RENRITRO_Game_Check"));
                game.Kill();
                // Waiting for exit before the second 3.5 s pause ensures the process is gone when
                // the next poll runs.
                game.WaitForExit();
                Thread.Sleep(3500);
                Assert.Equal(false, host.Call("TORTALIX.Fun", "TORTALIX", "Interface_RENRITRO_Game_Check"));
            }
            finally
            {
                if (!game.HasExited) game.Kill();
                // Unloading the domain is what ends the polling thread.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void WALK_runtime_commands_status_and_config_updates()
        {
            // With all five blocks deleted, the status reads "-1" and Start returns false instead
            // of throwing.
            foreach (string b in new[] { "WALK_Memory", "WALK_Status", "WALK_Error", "RENRITRO_Userdata", "RENRITRO_GAME" }) File.Delete(Shm(b));
            Assert.Equal("-1", Call("Interface_Get_WALK_Runtime_Status"));
            Assert.Equal(false, Call("Interface_WALK_Runtime_Start", 2, 1));

            Host.Hold("WALK_Memory", "");
            Host.Hold("WALK_Status", "1_80_70_60_1");
            Host.Hold("WALK_Error", "0");
            Host.Hold("RENRITRO_Userdata", "12.5_300");
            Host.Hold("RENRITRO_GAME", "");
            // Status, error and user data come back exactly as written to their blocks.
            Assert.Equal("1_80_70_60_1", Call("Interface_Get_WALK_Runtime_Status"));
            Assert.Equal("1", Call("Interface_Get_WALK_SteamVR_Status"));
            Assert.Equal("0", Call("Interface_Get_WALK_Runtime_Error_Code"));
            Assert.Equal("12.5_300", Call("Interface_Get_WALK_Runtime_Userdata"));
            // A status as long as its buffer is cut there and leaves the heap whole.
            Host.Hold("WALK_Status", new string('9', 1000));
            // Twenty reads followed by a forced collection give any write past the 100-character
            // buffer a chance to surface as a crash.
            for (int i = 0; i < 20; i++) Assert.Equal(new string('9', 100), Call("Interface_Get_WALK_Runtime_Status"));
            GC.Collect();
            Assert.Equal(true, Call("Interface_WALK_Runtime_Start", 2, 1));
            // Each command overwrites WALK_Memory: START with both arguments joined by
            // underscores, then STOP, then Calibration. "STOP" reading back alone after
            // "START_2_1" shows a zero is written after the shorter text.
            Assert.Equal("START_2_1", Text("WALK_Memory"));
            Assert.Equal(true, Call("Interface_WALK_Runtime_Stop"));
            Assert.Equal("STOP", Text("WALK_Memory"));
            Assert.Equal(true, Call("Interface_WALK_Runtime_Calibration"));
            Assert.Equal("Calibration", Text("WALK_Memory"));
            Call("Interface_WALK_Runtime_RENRITRO_Game_ReLoad", 2, "GameA", "GameB");
            // Every game name is followed by an asterisk, so two names give "GameA*GameB*".
            Assert.Equal("GameA*GameB*", Text("RENRITRO_GAME"));

            // The compact runtime's config updates go to %LOCALAPPDATA%\katio\DevicesConfig.xml for mode C;
            // from a folder without the runtime, its start fails after the path is set.
            string data = Host.TempDir();
            // Saved so the de-DE culture set below is undone in finally even if an assert fails.
            var culture = Thread.CurrentThread.CurrentCulture;
            // On Mono the local application data folder follows XDG_DATA_HOME, so the katio folder
            // for mode C is created inside the temporary folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            Directory.SetCurrentDirectory(data);
            try
            {
                Directory.CreateDirectory(Path.Combine(data, "katio"));
                string config = Path.Combine(data, "katio", "DevicesConfig.xml");
                // Every setting starts at 0 except Speed, which is 13, so each later change can be
                // seen in the file.
                File.WriteAllText(config, "<root><CCS Value=\"0\"/><Back Value=\"0\"/><Lateral Value=\"0\"/><STEP Value=\"0\"/><Speed Value=\"13\"/></root>");
                File.Delete(Shm("WALK_Mini_Memory"));
                Assert.ThrowsAny<Exception>(() => Call("Interface_WALK_Mini_Runtime_Open", "C", 0));
                // No runtime block: the file is changed, the signal is not sent.
                Assert.Equal(false, Call("Interface_WALK_Mini_Runtime_Back_Update", 1));
                Assert.Contains("<Back Value=\"1\"", File.ReadAllText(config));
                Host.Hold("WALK_Mini_Memory", "");
                Assert.Equal(true, Call("Interface_WALK_Mini_Runtime_CCS_Update", 1));
                // The int 4 is refused with false and only the double 2.5 is accepted. After it
                // the file holds 14.5 and the K getter returns "2.5".
                Assert.Equal(false, Call("Interface_WALK_Mini_Runtime_Speed_Update", 4));
                // Under de-DE a culture-based format would write "14,5", so the "14.5" assert
                // checks that the value is written with a dot.
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                Assert.Equal(true, Call("Interface_WALK_Mini_Runtime_Speed_Update", 2.5));
                Thread.CurrentThread.CurrentCulture = culture;
                Assert.Contains("<Speed Value=\"14.5\"", File.ReadAllText(config));
                Assert.Contains("<CCS Value=\"1\"", File.ReadAllText(config));
                Assert.Equal("2.5", Call("Interface_WALK_Mini_Runtime_Get_Speed_K"));
                // Each signal replaces the previous text in the block, so the last update's name
                // is what remains.
                Assert.Equal("SpeedUpdate", Text("WALK_Mini_Memory"));

                // Mode A, opened twice after C, keeps the config in the working folder.
                File.Copy(config, Path.Combine(data, "DevicesConfig.xml"));
                // Both opens throw for the same reason as in mode C, but they still switch the
                // config to the copy in the working folder.
                for (int i = 0; i < 2; i++) Assert.ThrowsAny<Exception>(() => Call("Interface_WALK_Mini_Runtime_Open", "A", 0));
                Assert.Equal(true, Call("Interface_WALK_Mini_Runtime_Step_Update", 1));
                Assert.Contains("<STEP Value=\"1\"", File.ReadAllText(Path.Combine(data, "DevicesConfig.xml")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void WALK_Mini_runtime_is_started_signalled_and_ended()
        {
            // With the block deleted, CCS updates return false until it exists again; the loop
            // below waits up to 50 × 100 ms for true.
            File.Delete(Shm("WALK_Mini_Memory"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Host.TempDir());
            // The run folder is the current directory so Open can find the runtime there, unlike
            // the empty folder in the previous test.
            Directory.SetCurrentDirectory(Host.RunFolder);
            Isolated host = Host.NewHost(out AppDomain domain);
            Func<string, object[], object> call = (m, a) => host.Call("TORTALIX.Fun", "TORTALIX", m, a);
            try
            {
                // A null argument array is passed for methods that take no arguments.
                Assert.Equal(false, call("Interface_WALK_Mini_Runtime_Is_Open", null));
                call("Interface_WALK_Mini_Runtime_Open", new object[] { "C", 0 });
                Assert.Equal(true, call("Interface_WALK_Mini_Runtime_Is_Open", null));
                object signalled = false;
                for (int i = 0; i < 50 && signalled.Equals(false); i++) { Thread.Sleep(100); signalled = call("Interface_WALK_Mini_Runtime_CCS_Update", new object[] { 1 }); }
                Assert.Equal(true, signalled);
                // A CCS update writes the text OtherAcitonUpdate into the block.
                Assert.Equal("OtherAcitonUpdate", Text("WALK_Mini_Memory"));
                call("Interface_WALK_Mini_Runtime_Close", null);
                for (int i = 0; i < 50 && call("Interface_WALK_Mini_Runtime_Is_Open", null).Equals(true); i++) Thread.Sleep(100);
                Assert.Equal(false, call("Interface_WALK_Mini_Runtime_Is_Open", null));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
                // pkill -x matches the exact process name, so a runtime that did not close is
                // still ended before the next test.
                Process.Start("pkill", "-x WALK_Mini.exe").WaitForExit();
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void Steam_checks_read_the_registry_and_games_open_through_the_steam_handler()
        {
            string steam = Host.TempDir(), log = Path.Combine(steam, "opened.txt");
            // SteamExe points at this empty file in a temporary folder.
            File.WriteAllText(Path.Combine(steam, "steam.exe"), "");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Valve\Steam"))
            {
                key.SetValue("SteamExe", Path.Combine(steam, "steam.exe"));
                // ActiveUser 0 reads as logged out, and 42 as logged in.
                key.CreateSubKey("ActiveProcess").SetValue("ActiveUser", 0);
                // An Apps\620 key with Installed 1 marks that app installed; 999 has no key and
                // reads false.
                key.CreateSubKey(@"Apps\620").SetValue("Installed", 1);
                try
                {
                    Assert.Equal(true, Call("Interface_Check_Steam_Setup"));
                    Assert.Equal(false, Call("Interface_Check_Steam_Login"));
                    key.CreateSubKey("ActiveProcess").SetValue("ActiveUser", 42);
                    Assert.Equal(true, Call("Interface_Check_Steam_Login"));
                    Assert.Equal(true, Call("Interface_Check_Steam_Game_Setup", "620"));
                    Assert.Equal(false, Call("Interface_Check_Steam_Game_Setup", "999"));
                }
                finally { Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Valve\Steam"); }
            }
            Assert.Equal(false, Call("Interface_Check_Steam_Setup"));

            // EXPLORER_LOG names the file where the opened address is recorded; the test waits up
            // to 5 s for it to appear.
            Environment.SetEnvironmentVariable("EXPLORER_LOG", log);
            Directory.SetCurrentDirectory(Host.RunFolder);
            try
            {
                Call("Interface_Start_Steam_Game", 1, "620");
                for (int i = 0; i < 50 && !File.Exists(log); i++) Thread.Sleep(100);
                Assert.Equal("steam://launch/620/Vr", File.ReadAllText(log).Trim());
                // No SteamVR: its helpers say so and the version is "-1".
                Assert.Equal("-1", Call("Interface_Get_InSteam_Version"));
            }
            finally { Environment.SetEnvironmentVariable("EXPLORER_LOG", null); }
        }

        [Fact]
        public void Card_serial_is_read_only_from_a_card_whose_block_5_matches()
        {
            string card = Path.Combine(Host.TempDir(), "card.txt");
            Environment.SetEnvironmentVariable("IC_CARD_FILE", card);
            try
            {
                File.WriteAllLines(card, new[] { "serial 00AB12CD", "key FFFFFFFFFFFF", "block 5 01000011011010000110010101101110" });
                // The serial's leading 00 is dropped from the result.
                Assert.Equal("AB12CD", Call("Interface_Read_IC_Card"));
                File.WriteAllLines(card, new[] { "serial 00AB12CD", "key FFFFFFFFFFFF", "block 5 01000011011010000110010101101111" });
                // Changing only the last bit of block 5 makes the read return "-1", as does a
                // missing card file.
                Assert.Equal("-1", Call("Interface_Read_IC_Card"));
                File.Delete(card);
                Assert.Equal("-1", Call("Interface_Read_IC_Card"));
            }
            finally { Environment.SetEnvironmentVariable("IC_CARD_FILE", null); }
        }

        [Fact]
        public void Motion_platform_init_code_is_sent_over_loopback()
        {
            // Binding loopback port 7408 makes this socket the receiver. The 5 s timeout makes
            // Receive throw instead of hanging if nothing is sent.
            using (var box = new UdpClient(new IPEndPoint(IPAddress.Loopback, 7408)))
            {
                box.Client.ReceiveTimeout = 5000;
                Assert.Equal(0, Call("Interface_Speed_Init", 3));
                Assert.Equal(0, Call("Interface_Speed_Update"));
                IPEndPoint from = null;
                // Init with code 3 and one Update both return 0; the datagram received is the
                // ASCII text "INIT 3" sent from port 8401.
                Assert.Equal("INIT 3", Encoding.ASCII.GetString(box.Receive(ref from)));
                Assert.Equal(8401, from.Port);
                Call("Interface_Speed_Close");
            }
        }
    }
}
