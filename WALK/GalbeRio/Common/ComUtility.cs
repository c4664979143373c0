using System;
using System.Collections.Generic;
using System.Drawing;

namespace GalbeRio.Common
{
    /// <summary>
    /// State shared by the whole runtime: the edition it runs as, how it was started, the process that
    /// started it, the approved game processes, the logs and the walking options.
    /// </summary>
    public static class ComUtility
    {
        /// <summary>
        /// None, B and C are the editions started by the host (B and C keep DevicesConfig.xml under
        /// the local application data folder); Developer and Offline are set only in code.
        /// </summary>
        public enum KATIO_VERSION { None, Developer, Offline, B, C }

        /// <summary>
        /// Runtime_Walk takes the master process id (and edition and game list) from the launch
        /// arguments; Runtime_Debuggging runs on its own, with its own id as the master.
        /// </summary>
        public enum Runtime_Show_Type { Runtime_Walk, Runtime_Debuggging }

        public static KATIO_VERSION KATIO = KATIO_VERSION.None;

        /// <summary>
        /// The process whose exit ends the runtime.
        /// </summary>
        public static int Master_Pid = 0;

        /// <summary>
        /// Names of the game processes (without ".exe") that unlock walking while one of them runs.
        /// </summary>
        public static List<string> RENRITRO_Process = new List<string>();

        public static LogManager walk_Log = new LogManager(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\katio\\walk_Runtime\\", "walk");
        public static LogManager mini_Log = new LogManager(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\katio\\mini_Runtime\\", "mini");

        /// <summary>
        /// When on, leaning back past the back threshold walks backwards; when off, it is ignored.
        /// </summary>
        public static bool Back_Mode = false;

        /// <summary>
        /// The accent colour of a selected option.
        /// </summary>
        public static Color RENRITRO_COLOR = Color.FromArgb(0, 174, 239);
    }
}
