/*
 * Unzips an archive on a background thread and lets callers poll how the run is going. unzip_file
 * checks the archive exists, creates the target directory, refuses to start while a run is active,
 * stores both paths in static fields and starts a worker thread. The worker calls ExtractZipFile,
 * which drives SharpZipLib's FastZip. FastZip's callbacks update the shared file count and
 * percentage, and the worker sets thread_end when it finishes. The Interface_ methods take an
 * object array and return these static values as tasks, and Main polls them until thread_end turns
 * true.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading.Tasks;
using System.Threading;


namespace unzip_Dll
{
    class Fun
    {
        /// <summary>
        /// These two fields carry the paths from unzip_file to the worker thread, whose entry
        /// method takes no arguments.
        /// </summary>
        static string zip_file_path = string.Empty;
        static string unzip_path = string.Empty;
        static bool thread_start = false;
        /// <summary>
        /// Starts true, so a status query made before any run reports it as finished.
        /// </summary>
        static bool thread_end = true;
        static float unzip_file_progress = 0;
        static int unzip_file_count = 0;



        /// <summary>
        /// input[0] is the archive path and input[1] the target directory; the result is
        /// unzip_file's code of 0, -1 or -2.
        /// </summary>
        public async Task<object> Interface_Unzip_File(object[] input)
        {
            await Task.Delay(0);
            return unzip_file(input[0].ToString(), input[1].ToString());
        }
        public async Task<object> Interface_Get_Unzip_status(object[] input)
        {
            await Task.Delay(0);
            return thread_end;
        }
        public async Task<object> Interface_Get_Unzip_Count(object[] input)
        {
            await Task.Delay(0);
            return unzip_file_count;
        }
        public async Task<object> Interface_Get_Unzip_File_Progress(object[] input)
        {
            await Task.Delay(0);
            return unzip_file_progress;
        }
        
        /// <summary>
        /// The directory is created before the running check, so a call rejected with -2 can still
        /// create it.
        /// </summary>
        static int unzip_file(string zip, string unzip)
        {
            if (!File.Exists(zip))
            {
                return -1;
            }

            if (!Directory.Exists(unzip))
            {
                Directory.CreateDirectory(unzip);
            }

            if (thread_start) // 检查是否在运行中
            {
                return -2;
            }

            zip_file_path = zip;
            unzip_path = unzip;
            // The count is reset for each run, but progress is not, so it shows the previous run's
            // percentage until the first progress event.
            unzip_file_count = 0;
            thread_start = true;
            thread_end = false;
            Thread thread = new Thread(unzip_thread_events);
            thread.Start();
            return 0;
        }
        


        static void unzip_thread_events()
        {
            // A corrupt archive or a locked target ends the run early; the count then shows how
            // many files were extracted.
            try
            {
                ExtractZipFile(zip_file_path, unzip_path, null, update_Progress, 3, unzip_file_completed);
            }
            catch (Exception)
            {
            }


            // Both flags are reset even after an exception, so a later call can start a new run.
            thread_end = true;
            thread_start = false;
        }

        static void unzip_file_completed(object sender, ScanEventArgs e)
        {
            // FastZip calls this once per completed file.
            unzip_file_count += 1;
        }
        static void update_Progress(object sender, ProgressEventArgs e)
        {
            unzip_file_progress = e.PercentComplete;
        }



        /// <summary>
        /// seconds becomes the progress report interval; a null handler leaves its event unset, and
        /// a null or empty password sets none.
        /// </summary>
        static void ExtractZipFile(string zipFilePath, string extractPath, string password,
        ProgressHandler progressFun, double seconds, CompletedFileHandler completeFun)
        {
            FastZipEvents events = new FastZipEvents();
            if (progressFun != null)
            {
                events.Progress = progressFun;
                events.ProgressInterval = TimeSpan.FromSeconds(seconds);
            }
            if (completeFun != null)
                events.CompletedFile = completeFun;

            FastZip fastZip = new FastZip(events);
            //设定是否包括空目录
            fastZip.CreateEmptyDirectories = true;
            //密钥
            if (!string.IsNullOrEmpty(password))
                fastZip.Password = password;
            //UseZip64枚举值
            //Dynamic : 根据需要使用Zip64
            //On : 始终使用Zip64
            //Off ：不使用Zip64，文件过大就抛出异常
            fastZip.UseZip64 = UseZip64.On;
            //解压后是否还原文件属性
            fastZip.RestoreAttributesOnExtract = true;
            //解压后是否还原文件时间
            fastZip.RestoreDateTimeOnExtract = true;

            // Existing files are always overwritten with no confirm delegate, and the final true
            // restores entry timestamps.
            fastZip.ExtractZip(zipFilePath, extractPath, FastZip.Overwrite.Always, null, "", "", true);
        }



        /// <summary>
        /// 这是测试函数，除需要修改此处测试以处，其他地方不须修改
        /// </summary>
        static void Main(string[] args)
        {


            Console.WriteLine(unzip_file(@"C:\Users\demo_user\Desktop\Guns.zip", @"C:\Users\demo_user\Desktop\Game\RENRITRO"));

            // The loop prints the count and progress every millisecond until the worker sets
            // thread_end.
            while (!thread_end)
            {
                Console.WriteLine("file_num:    "+unzip_file_count+ "----------------progreass:  "+unzip_file_progress);
                Thread.Sleep(1);
            }


        }
    }
}
