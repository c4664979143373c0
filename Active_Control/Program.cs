/*
 * Brings the main window of each running process named by the first argument to the foreground,
 * printing the name, window handle and whether the switch succeeded.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Active_Control
{
    class Program
    {
        [DllImport("User32.dll")]
        static extern Boolean SetForegroundWindow(IntPtr hWnd);

        static void Main(string[] args)
        {
            // With no arguments, this indexing throws IndexOutOfRangeException.
            String pname = args[0];
            // Matches use the process name without its ".exe" extension; when nothing matches,
            // nothing is printed.
            foreach(Process proc in Process.GetProcessesByName(pname))
            {
                Console.WriteLine("Process Name:  " + pname);
                Console.WriteLine("Handle:  " + proc.MainWindowHandle.ToString());
                Console.WriteLine(SetForegroundWindow(proc.MainWindowHandle));
            }
        }
    }
}
