/*
 * Builds a real archive with SharpZipLib's FastZip and has the unzip interface extract it on a
 * background worker. It polls the status flag until the run ends, then checks the file count and
 * the extracted contents. A missing archive is refused at once with -1.
 */
using System.IO;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace VRWalker.Tests
{
    public class UnzipTests
    {
        static object Call(string method, params object[] input) => Host.Call("unzip_Dll.Fun", "unzip_Dll", method, input);

        [Fact]
        public void A_zip_is_extracted_on_a_worker_and_a_missing_one_is_refused()
        {
            string src = Host.TempDir(), dest = Path.Combine(Host.TempDir(), "out");
            File.WriteAllText(Path.Combine(src, "a.txt"), "alpha");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "beta");
            string zip = Path.Combine(Host.TempDir(), "game.zip");
            // Recursing with an empty filter takes both files, the one in sub included, so the
            // count is 2.
            new FastZip().CreateZip(zip, src, true, "");

            Assert.Equal(-1, Call("Interface_Unzip_File", zip + ".none", dest));
            Assert.Equal(0, Call("Interface_Unzip_File", zip, dest));
            for (int i = 0; i < 200 && !(bool)Call("Interface_Get_Unzip_status"); i++) Thread.Sleep(50);
            Assert.True((bool)Call("Interface_Get_Unzip_status"));
            Assert.Equal(2, Call("Interface_Get_Unzip_Count"));
            Assert.Equal("beta", File.ReadAllText(Path.Combine(dest, "sub", "b.txt")));

            // A corrupt archive ends its run with nothing extracted, and the next run may start.
            string bad = Path.Combine(Host.TempDir(), "bad.zip");
            File.WriteAllText(bad, "not a zip");
            // A corrupt archive is still accepted with 0; the failure shows only as a count of 0
            // once the status flag is set.
            Assert.Equal(0, Call("Interface_Unzip_File", bad, dest));
            for (int i = 0; i < 200 && !(bool)Call("Interface_Get_Unzip_status"); i++) Thread.Sleep(50);
            Assert.Equal(0, Call("Interface_Get_Unzip_Count"));
            Thread.Sleep(100);
            // A second run of the good archive is accepted, so the failed run has not left the
            // worker busy.
            Assert.Equal(0, Call("Interface_Unzip_File", zip, dest));
        }
    }
}
