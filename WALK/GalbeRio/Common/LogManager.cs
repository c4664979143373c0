/*
 * Appends timestamped messages to daily log files in a folder. The public overload turns a LogFile
 * value into its name, and the private one builds the file name and writes the text.
 */
using System;
using System.IO;

namespace GalbeRio.Common
{
    public class LogManager
    {
        string LogPath = string.Empty;
        string LogFilePrefix = string.Empty;

        public LogManager(string path, string classification)
        {
            LogPath = path;
            LogFilePrefix = classification;
        }

        /// <summary>
        /// 写日志,追加方式。
        /// </summary>
        /// <param name="msg">消息。</param>
        private void WriteLog(string logFile, string msg)
        {
            // Any exception is swallowed, so logging never throws to its caller.
            try
            {
                if (!Directory.Exists(LogPath))
                {
                    Directory.CreateDirectory(LogPath);
                }
                // LogPath is joined without a separator, so it must end with one; prefix "Walk"
                // and LogFile Error give "Walk_Error_<yyyy_MM_dd>.Log".
                var sw = File.AppendText(LogPath + LogFilePrefix + "_" + logFile + "_" + DateTime.Now.ToString("yyyy_MM_dd") + ".Log");
                sw.WriteLine(DateTime.Now.ToString("======= yyyy-MM-dd HH:mm:ss ======="));
                sw.WriteLine(msg);
                sw.Close();
            }
            catch
            {

            }
        }

        public void WriteLog(LogFile logFile, string msg)
        {
            WriteLog(logFile.ToString(), msg);
        }
    }
}
