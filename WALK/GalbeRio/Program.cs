/*
 * Sets fixed run-mode values, reads launch arguments when running in walk mode, takes a named
 * mutex so only one instance per mode runs, and then shows the main form. The process id, version
 * and process list are stored on ComUtility before MainForm is created.
 */
using GalbeRio.Common;
using GalbeRio.Window;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace GalbeRio
{
    internal static class Program
    {
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern bool AllocConsole();

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // These fixed values decide which branch below runs.
            ComUtility.KATIO = ComUtility.KATIO_VERSION.None;
            MainForm.Show_Type = ComUtility.Runtime_Show_Type.Runtime_Debuggging;

            bool RunApp = true;
            // This unnamed mutex is owned from the start, so the ReleaseMutex call at the end
            // still works when neither branch replaces it.
            Mutex mutex = new Mutex(true);

            if (ComUtility.KATIO == ComUtility.KATIO_VERSION.Developer)
            {
                if (MainForm.Show_Type == ComUtility.Runtime_Show_Type.Runtime_Walk)
                {
                    if (args.Length != 1)
                    {
                        Environment.Exit(0);
                    }

                    // The single argument must be the owning process id. A non-numeric value shows
                    // an error and exits.
                    if (!int.TryParse(args[0], out ComUtility.Master_Pid))
                    {
                        MessageBox.Show("Launch argument error!", "Error");
                        Environment.Exit(0);
                    }
                }
                else
                {
                    ComUtility.Master_Pid = Process.GetCurrentProcess().Id;
                }

                // If another process already owns this name, RunApp becomes false.
                mutex = new Mutex(true, "WALK_Mini_Industry", out RunApp);
            }
            else if (ComUtility.KATIO != ComUtility.KATIO_VERSION.Offline)
            {
                if (MainForm.Show_Type == ComUtility.Runtime_Show_Type.Runtime_Walk)
                {
                    if (args.Length < 2)
                    {
                        Environment.Exit(0);
                    }

                    // Expected arguments are a pid, a letter, a count n, then n entries. For
                    // example, "1234 B 2 x y" sets version B and adds x and y. A letter other than
                    // B or C leaves KATIO unchanged. int.Parse throws on bad numbers.
                    ComUtility.Master_Pid = int.Parse(args[0]);

                    if (args[1] == "B")
                    {
                        ComUtility.KATIO = ComUtility.KATIO_VERSION.B;
                    }

                    if (args[1] == "C")
                    {
                        ComUtility.KATIO = ComUtility.KATIO_VERSION.C;
                    }

                    for (int index = 0; index < int.Parse(args[2]); index++)
                    {
                        ComUtility.RENRITRO_Process.Add(args[index + 3]);
                    }
                }
                else
                {
                    ComUtility.Master_Pid = Process.GetCurrentProcess().Id;
                }

                mutex = new Mutex(true, "WALK_Mini", out RunApp);
            }

            if (RunApp)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainForm());
                // Runs after the form closes, on the same thread that took ownership of the mutex.
                mutex.ReleaseMutex();
            }
            else
            {
                MessageBox.Show("Runtime is already runnning!", "Tips");
                Environment.Exit(0);
            }
        }
    }
}
