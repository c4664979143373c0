/*
 * Exposes a native package-installation library to a host that calls async methods with an
 * object[] of arguments. Each IMWrapper method converts the array entries, calls the matching
 * InstallationModule import and returns the result boxed as object. OpenInstalledPackage turns a
 * path into a long handle, which the other calls take as their first argument until
 * CloseInstalledPackage is called with it.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

namespace InstallationModuleWrapper
{
    public class IMWrapper
    {
        public async Task<object> OpenInstalledPackage(object[] input)
        {
            // Task.Delay(0) returns a completed task, so the native call still runs synchronously
            // on the calling thread.
            await Task.Delay(0);
            // The cast throws InvalidCastException unless the argument is a string or null.
            return InstallationModule.OpenInstalledPackage((String)input[0]);
        }

        public async Task<object> CloseInstalledPackage(object[] input)
        {
            await Task.Delay(0);
            // The handle arrives as whatever number type the host passes back (int, long or
            // double), so it is converted rather than unboxed.
            InstallationModule.CloseInstalledPackage(Convert.ToInt64(input[0]));
            // The native close returns void, so a fixed 0 is returned to the host.
            return 0;
        }

        public async Task<object> CheckInstalledPackage(object[] input)
        {
            await Task.Delay(0);
            return InstallationModule.CheckInstalledPackage(Convert.ToInt64(input[0]), (String)input[1]);
        }

        public async Task<object> ExtractInstalledPackage(object[] input)
        {
            await Task.Delay(0);
            return InstallationModule.ExtractInstalledPackage(Convert.ToInt64(input[0]), (String)input[1]);
        }

        public async Task<object> GetExtractStatus(object[] input)
        {
            await Task.Delay(0);
            return InstallationModule.GetExtractStatus(Convert.ToInt64(input[0]));
        }
        /// <summary>
        /// The double from the native call is returned boxed as a double.
        /// </summary>
        public async Task<object> GetExtractProgress(object[] input)
        {
            await Task.Delay(0);
            return InstallationModule.GetExtractProgress(Convert.ToInt64(input[0]));
        }
        public async Task<object> InterruptExtract(object[] input)
        {
            await Task.Delay(0);
            return InstallationModule.InterruptExtract(Convert.ToInt64(input[0]));
        }
    }

    /// <summary>
    /// The imports use the Cdecl convention and default string marshalling, which is ANSI. Handles
    /// are passed as a 64-bit long whatever the process bitness.
    /// </summary>
    public static class InstallationModule
    {
        [DllImport("InstallationModule.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern long OpenInstalledPackage(String path);

        [DllImport("InstallationModule.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CloseInstalledPackage(long ptr);

        [DllImport("InstallationModule.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CheckInstalledPackage(long ptr, String md5);

        [DllImport("InstallationModule.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ExtractInstalledPackage(long ptr, String path);

        [DllImport("InstallationModule.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetExtractStatus(long ptr);

        [DllImport("InstallationModule.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double GetExtractProgress(long ptr);

        [DllImport("InstallationModule.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterruptExtract(long ptr);

    }
}
