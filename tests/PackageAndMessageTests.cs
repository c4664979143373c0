/*
 * Exercises two wrappers through Host.Call. The installation module opens a zip package by path,
 * checks its MD5, extracts it while its status is polled, can interrupt that, and closes it by
 * handle. The message manager receives, in send order, messages that a separate Python process
 * sends through the same native library.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace VRWalker.Tests
{
    public class PackageAndMessageTests
    {
        static object IM(string method, params object[] input) => Host.Call("InstallationModuleWrapper.IMWrapper", "InstallationModuleWrapper", method, input);

        static object MM(string method, params object[] input) => Host.Call("MessageManagerWarpper.MMWarpper", "MessageManagerWarpper", method, input);

        /// <summary>
        /// Writes a stored zip (level 0, no compression) holding the given MiB of seeded random
        /// bytes plus a two-byte readme.txt, so extraction time grows with the size.
        /// </summary>
        static string MakeZip(int megabytes)
        {
            string zip = Path.Combine(Host.TempDir(), "game.zip");
            using (var stream = new ZipOutputStream(File.Create(zip)))
            {
                stream.SetLevel(0);
                stream.PutNextEntry(new ZipEntry("data/big.bin"));
                var bytes = new byte[1 << 20];
                var random = new Random(1);
                for (int i = 0; i < megabytes; i++) { random.NextBytes(bytes); stream.Write(bytes, 0, bytes.Length); }
                stream.PutNextEntry(new ZipEntry("readme.txt"));
                stream.Write(new byte[] { (byte)'h', (byte)'i' }, 0, 2);
            }
            return zip;
        }

        [Fact]
        public void Package_is_checked_extracted_with_progress_and_interrupted()
        {
            string zip = MakeZip(4), dest = Path.Combine(Host.TempDir(), "out");
            // MD5 of the whole zip as upper-case hex; the check is expected to accept it
            // lower-cased.
            string md5 = BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(File.ReadAllBytes(zip))).Replace("-", "");
            // A path that does not exist gives the handle 0.
            Assert.Equal(0L, IM("OpenInstalledPackage", zip + ".none"));
            long handle = (long)IM("OpenInstalledPackage", zip);
            Assert.NotEqual(0L, handle);
            // The host hands the handle back as a double.
            Assert.Equal(1, IM("CheckInstalledPackage", (double)handle, md5.ToLowerInvariant()));
            Assert.Equal(0, IM("CheckInstalledPackage", handle, new string('0', 32)));
            // Status codes as the test expects them: 0 before extraction, 1 while running, 2 when
            // done, 3 when interrupted.
            Assert.Equal(0, IM("GetExtractStatus", handle));
            Assert.Equal(0, IM("ExtractInstalledPackage", handle, dest));
            // Waits at most 100 × 50 ms = 5 s for the status to leave 1.
            for (int i = 0; i < 100 && (int)IM("GetExtractStatus", handle) == 1; i++) Thread.Sleep(50);
            Assert.Equal(2, IM("GetExtractStatus", handle));
            Assert.Equal(100.0, IM("GetExtractProgress", handle));
            Assert.Equal("hi", File.ReadAllText(Path.Combine(dest, "readme.txt")));
            // 4 << 20 = 4,194,304 bytes, the four MiB MakeZip wrote.
            Assert.Equal(4 << 20, new FileInfo(Path.Combine(dest, "data", "big.bin")).Length);
            IM("CloseInstalledPackage", handle);

            // A 64 MiB package is still extracting when the interrupt comes right after the start,
            // so the status ends at 3 with progress below 100.
            handle = (long)IM("OpenInstalledPackage", MakeZip(64));
            Assert.Equal(0, IM("ExtractInstalledPackage", handle, Path.Combine(Host.TempDir(), "out")));
            Assert.Equal(0, IM("InterruptExtract", handle));
            for (int i = 0; i < 100 && (int)IM("GetExtractStatus", handle) == 1; i++) Thread.Sleep(50);
            Assert.Equal(3, IM("GetExtractStatus", handle));
            Assert.True((double)IM("GetExtractProgress", handle) < 100);
            IM("CloseInstalledPackage", handle);
        }

        [Fact]
        public void Messages_of_each_kind_cross_from_another_process()
        {
            // Removes a block left by an earlier run, so receiving starts empty and RecvMessage
            // answers 0.
            File.Delete("/dev/shm/MessageManager");
            Assert.Equal("0", MM("RecvMessage").ToString());
            Assert.Equal(0, MM("HelloFromPlatform"));
            // The other process: the same library, loaded by Python.
            string script = "import ctypes,time,sys\n" +
                "m=ctypes.CDLL(sys.argv[1])\nm.SendSingleMessage(1)\nm.SendMessageWithInt(2,42)\nm.SendMessageWithString(3,b'hello')\nprint('sent',flush=True)\ntime.sleep(10)\n";
            // The Python process prints sent only after its three sends, then sleeps ten seconds
            // so it stays alive while this side reads.
            var info = new ProcessStartInfo("python3", "-c \"" + script.Replace("\"", "\\\"") + "\" " + Path.Combine(Host.RunFolder, "libMessageManager.so"))
            { UseShellExecute = false, RedirectStandardOutput = true };
            Process other = Process.Start(info);
            try
            {
                Assert.Equal("sent", other.StandardOutput.ReadLine());
                Assert.Equal(1, MM("HelloFromPlatform"));
                // Each message comes back as an identifier that the Get methods take.
                string single = MM("RecvMessage").ToString(), number = MM("RecvMessage").ToString(), text = MM("RecvMessage").ToString();
                Assert.Equal(1, MM("GetMessageType", single));
                Assert.Equal(2, MM("GetMessageType", number));
                Assert.Equal(42, MM("GetMessageDataAsInt", number));
                Assert.Equal(3, MM("GetMessageType", text));
                Assert.Equal("hello", MM("GetMessageDataAsString", text));
                Assert.Equal("0", MM("RecvMessage").ToString());
            }
            finally { other.Kill(); }
        }
    }
}
