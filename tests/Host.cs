using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace VRWalker.Tests
{
    /// <summary>Calls a host-facing method the way edge-js does: create the class, invoke Task&lt;object&gt; Method(object[]).</summary>
    static class Host
    {
        public static object Call(string typeName, string assemblyName, string method, params object[] input)
        {
            Type type = Assembly.Load(assemblyName).GetType(typeName, true);
            object instance = Activator.CreateInstance(type, true);
            MethodInfo m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
            object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { input };
            return ((Task<object>)m.Invoke(instance, args)).Result;
        }

        /// <summary>A host of its own: a new application domain, so the class's statics start fresh.</summary>
        public static Isolated NewHost() => NewHost(out AppDomain domain);

        public static Isolated NewHost(out AppDomain domain)
        {
            domain = AppDomain.CreateDomain("host-" + Guid.NewGuid().ToString("N"), null, AppDomain.CurrentDomain.SetupInformation);
            return (Isolated)domain.CreateInstanceAndUnwrap(typeof(Isolated).Assembly.FullName, typeof(Isolated).FullName);
        }

        public static string RunFolder => Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "run"));

        /// <summary>Starts a program of the run folder under Mono, in the given working folder.</summary>
        public static Process Start(string exe, string args, string workdir)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(RunFolder, exe) + "\" " + args)
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = workdir,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(info);
        }

        [DllImport("libkernel32.so")]
        static extern IntPtr CreateFileMapping(IntPtr hFile, uint attributes, uint protect, uint sizeHigh, uint sizeLow, string name);

        [DllImport("libkernel32.so")]
        static extern IntPtr MapViewOfFile(IntPtr mapping, uint access, uint offsetHigh, uint offsetLow, UIntPtr bytes);

        /// <summary>Makes a block holding the text as its program would, through the kernel32 stand-in; this process holds it from then on.</summary>
        public static void Hold(string name, string text)
        {
            byte[] b = Encoding.ASCII.GetBytes(text + "\0");
            Marshal.Copy(b, 0, MapViewOfFile(CreateFileMapping((IntPtr)(-1), 0, 4, 0, 1024, name), 0xF001F, 0, 0, UIntPtr.Zero), b.Length);
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vrwalker-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    public class Isolated : MarshalByRefObject
    {
        public object Call(string typeName, string assemblyName, string method, params object[] input) => Host.Call(typeName, assemblyName, method, input);
    }
}
