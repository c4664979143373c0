/*
 * In normal mode, Main kills any other process named VR_Runtime, starts MainThread's worker
 * threads and then runs a message loop with no form, which holds the main thread for the life of
 * the process. In debug mode it starts none of those threads and runs VR_Runtime_Debug_Form
 * instead.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace VR_Runtime
{
    /// <summary>
    /// Both fields are fixed at compile time; Runtime_Only_For_RENRITRO_Gateway gates the
    /// exit-with-gateway check.
    /// </summary>
    static class Program
    {
        private static bool Debugging = false;

        public static bool Runtime_Only_For_RENRITRO_Gateway = false;
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (!Debugging)
            {
                int CurrentProcessId = Process.GetCurrentProcess().Id;
                Process[] vrruntimelist = Process.GetProcessesByName("VR_Runtime");
                foreach (Process vrruntimeProcess in vrruntimelist)
                {
                    if (vrruntimeProcess.Id != CurrentProcessId)
                    {
                        // Only other instances are killed, compared by process id, so a single
                        // instance is left writing the shared-memory sections.
                        vrruntimeProcess.Kill();
                    }
                }
                MainThread MainThread = new MainThread();
                MainThread.Run();
                Application.Run();
            }
            else
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new VR_Runtime_Debug_Form());
            }
        }
    }
}
