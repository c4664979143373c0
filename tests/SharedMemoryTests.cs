/*
 * Checks programs and host methods that exchange text through named shared-memory blocks, which
 * appear as files under /dev/shm. One case runs Runtime_Debugging while WALK runs and again after
 * it ends. The other reads an IC card through the IC_Server that the open starts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace VRWalker.Tests
{
    [Collection("working folder")]
    public class SharedMemoryTests
    {
        static string Block(string name) => Path.Combine("/dev/shm", name);

        [Fact]
        public void Runtime_Debugging_writes_SHOW_while_WALK_runs_and_finds_no_block_once_it_has_ended()
        {
            WalkTests.StartWalk(Host.TempDir());
            try
            {
                Host.Start("Runtime_Debugging.exe", "", Host.RunFolder).WaitForExit();
                Assert.Equal("SHOW", WalkTests.Text("RENRITRO_Debugging"));
            }
            finally { WalkTests.StopWalk(); }
            // With WALK stopped and its input closed, Runtime_Debugging reports on its first line
            // that it found nothing to attach to.
            Process p = Host.Start("Runtime_Debugging.exe", "", Host.RunFolder);
            p.StandardInput.Close();
            Assert.Equal("Unable to detect GalbeRio", p.StandardOutput.ReadLine());
            p.WaitForExit();
        }

        [Fact]
        public void IC_card_is_read_through_the_started_IC_Server()
        {
            string card = Path.Combine(Host.TempDir(), "card.txt");
            File.WriteAllLines(card, new[] { "serial AB12CD", "key FFFFFFFFFFFF" });
            // Child processes inherit this process's environment, so the programs started below
            // see the card file.
            Environment.SetEnvironmentVariable("IC_CARD_FILE", card);
            File.Delete(Block("IC_Server_Memory"));
            Directory.SetCurrentDirectory(Host.RunFolder);
            try
            {
                // No block yet: "0".
                Assert.Equal("0", Host.Call("TORTALIX.Fun", "TORTALIX_IC", "Interface_Read_IC_Card_Fun"));
                Assert.Equal(0, Host.Call("TORTALIX.Fun", "TORTALIX_IC", "Interface_IC_Server_Open_Fun"));
                object read = "0";
                // Polls up to 20 × 200 ms = 4 s while the started server has not yet written the
                // serial.
                for (int i = 0; i < 20 && read.Equals("0"); i++)
                {
                    Thread.Sleep(200);
                    read = Host.Call("TORTALIX.Fun", "TORTALIX_IC", "Interface_Read_IC_Card_Fun");
                }
                Assert.Equal("AB12CD", read);

                // The console: a line starts the server, 1 reads; it ends with its input.
                Process console = Host.Start("TORTALIX_IC.exe", "", Host.RunFolder);
                console.StandardInput.WriteLine("open");
                string line = "0";
                // Each 1 gets one output line, with up to ten tries until the answer is no longer
                // 0.
                for (int i = 0; i < 10 && line == "0"; i++) { console.StandardInput.WriteLine("1"); line = console.StandardOutput.ReadLine(); }
                Assert.Equal("AB12CD", line);
                console.StandardInput.Close();
                Assert.True(console.WaitForExit(5000));
            }
            finally
            {
                // pkill -f matches full command lines against the pattern, ending the IC_Server
                // started by the open as well as any console left running.
                Process.Start("pkill", "-f \"IC_Server.exe|TORTALIX_IC.exe\"").WaitForExit();
                Environment.SetEnvironmentVariable("IC_CARD_FILE", null);
            }
        }
    }
}
