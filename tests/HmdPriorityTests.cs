/*
 * Checks that TORTALIX_HMD rewrites the HMDPluginPriority section of an ini file to SteamVR=20 and
 * OculusRift=10. The file is found either from a full path or from a game path searched through
 * the Steam libraries. The tests also check the codes answered for a missing file or a missing
 * steamapps folder.
 */
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace VRWalker.Tests
{
    public class HmdPriorityTests
    {
        const string Fun = "TORTALIX.Fun";

        static int Call(string method, string path) => (int)Host.Call(Fun, "TORTALIX_HMD", method, path);

        [Fact]
        public void Section_values_are_replaced_and_a_missing_section_is_appended()
        {
            string dir = Host.TempDir();
            string with = Path.Combine(dir, "with.ini"), without = Path.Combine(dir, "without.ini");
            // Keys inside the section are replaced wherever they sit, leading spaces included,
            // while the same keys in [Other] and [Next] keep their values.
            File.WriteAllLines(with, new[] { "[Other]", "SteamVR=1", "[HMDPluginPriority]", "  SteamVR=5", "OculusRift=30", "[Next]", "OculusRift=2" });
            File.WriteAllLines(without, new[] { "[Other]", "SteamVR=1" });

            Assert.Equal(0, Call("Interface_Edit_From_Fullpath", with));
            Assert.Equal(new[] { "[Other]", "SteamVR=1", "[HMDPluginPriority]", "SteamVR=20", "OculusRift=10", "[Next]", "OculusRift=2" }, File.ReadAllLines(with));
            Assert.Equal(0, Call("Interface_Edit_From_Fullpath", without));
            // Without the section, a blank line and the whole section are appended at the end of
            // the file.
            Assert.Equal(new[] { "[Other]", "SteamVR=1", "", "[HMDPluginPriority]", "SteamVR=20", "OculusRift=10" }, File.ReadAllLines(without));
            Assert.Equal(-1, Call("Interface_Edit_From_Fullpath", Path.Combine(dir, "none.ini")));
        }

        [Fact]
        public void Steam_libraries_from_libraryfolders_vdf_are_searched()
        {
            string steam = Host.TempDir(), library = Host.TempDir();
            File.WriteAllText(Path.Combine(steam, "steam.exe"), "");
            Directory.CreateDirectory(Path.Combine(steam, "steamapps"));
            // The vdf lists the library under key 1 next to a numeric entry that is not a folder;
            // the Steam folder's own steamapps has no common folder, so Engine.ini is reachable
            // only through that library.
            File.WriteAllLines(Path.Combine(steam, "steamapps", "libraryfolders.vdf"), new[]
            {
                "\"LibraryFolders\"", "{", "\t\"TimeNextStatsReport\"\t\t\"1700000000\"", "\t\"1\"\t\t\"" + library + "\"", "}",
            });
            string game = Path.Combine(library, "steamapps", "common", "Game");
            Directory.CreateDirectory(game);
            File.WriteAllLines(Path.Combine(game, "Engine.ini"), new[] { "[Core]" });

            // The Steam folder is found through the SteamExe value under HKCU, which is deleted
            // afterwards so it does not outlive the test.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Valve\Steam"))
            {
                key.SetValue("SteamExe", Path.Combine(steam, "steam.exe"));
                try
                {
                    Assert.Equal(0, Call("Interface_Edit_From_Steam", @"Game\Engine.ini"));
                    Assert.Contains("SteamVR=20", File.ReadAllLines(Path.Combine(game, "Engine.ini")));
                    Assert.Equal(-1, Call("Interface_Edit_From_Steam", @"Game\Missing.ini"));
                    Directory.Delete(Path.Combine(steam, "steamapps"), true);
                    Assert.Equal(-3, Call("Interface_Edit_From_Steam", @"Game\Engine.ini"));
                }
                finally { key.DeleteValue("SteamExe"); }
            }
        }
    }
}
