/*
 * Sets a [HMDPluginPriority] section in an ini-style config file so that SteamVR=20 and
 * OculusRift=10. The file can be given as a full path, as a path under local application data, or
 * as a path inside a Steam library found through the registry and libraryfolders.vdf. Each public
 * async entry point reads only input[0] as the path and returns an Error_Code boxed as object. The
 * Steam route clears and refills the shared static library list on every call, then edits the
 * first library that holds the file.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace TORTALIX
{
    //Node接口
    public class Fun
    {
        //错误代码
        private enum Error_Code
        {
            None = 0,               //操作成功
            FileNotFound = -1,      //文件未找到
            SteamNotFound = -2,     //Steam未安装
            SteamLibraryFoldersNotFound = -3,     //Steam库设置文件未找到
            RegistError = -4,       //注册表访问出错
            EditFailed = -5,        //修改失败
        }

        /// <summary>
        /// Shared by every call; each Steam lookup clears it and refills it from scratch.
        /// </summary>
        private static ArrayList game_libraries = new ArrayList(); //游戏库路径列表
        private static RegistryKey steamKey = Registry.CurrentUser;    //注册表访问

        //通过Steam修改指定文件
        public async Task<object> Interface_Edit_From_Steam(object[] input)
        {
            // Delay(0) is already complete, so the edit below runs synchronously before the
            // returned task finishes.
            await Task.Delay(0);
            return Alter_Config_From_Steam(input[0].ToString());
        }
        //通过Appdata修改指定文件
        public async Task<object> Interface_Edit_From_Appdata(object[] input)
        {
            await Task.Delay(0);
            return Alter_Config_From_Appdata(input[0].ToString());
        }

        //通过全路径修改指定文件
        public async Task<object> Interface_Edit_From_Fullpath(object[] input)
        {
            await Task.Delay(0);
            return Alter_Config_From_Full_Path(input[0].ToString());
        }

        #region main 

        /// <summary>
        /// Only prints the local application data folder and waits for Enter; none of the interface
        /// methods call it.
        /// </summary>
        private static void Main(string[] args)
        {
            Console.WriteLine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            Console.ReadLine();
        }
        #endregion

        //通过Appdata修改指定文件
        private static Error_Code Alter_Config_From_Appdata(string appdata_relative_path)
        {
            // For example, "Game\Config\Engine.ini" becomes
            // "<LocalAppData>\Game\Config\Engine.ini".
            return Alter_Config_From_Full_Path(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\" + appdata_relative_path);
        }

        //通过Steam修改指定文件
        private static Error_Code Alter_Config_From_Steam(string steam_relative_path)
        {
            try
            {
                game_libraries.Clear();
                // A missing registry key makes OpenSubKey return null, and the call then throws;
                // the catch below reports that as RegistError. A missing SteamExe value gives
                // null, which fails File.Exists and leads to SteamNotFound.
                string steamEXE = (string)steamKey.OpenSubKey(@"SOFTWARE\Valve\Steam", false).GetValue("SteamExe");
                string steamDir = "";
                if (File.Exists(steamEXE))
                {
                    steamDir = System.IO.Path.GetDirectoryName(steamEXE);
                    Console.WriteLine("Steam Folder: " + steamDir);
                    Console.WriteLine();
                    string steam_library_setting_path = steamDir + @"\steamapps\libraryfolders.vdf";
                    if (File.Exists(steam_library_setting_path))
                    {
                        Steam_File_Analysis.Steam_File_To_Path(steam_library_setting_path, game_libraries);
                        // The default library is added after the ones read from the vdf file, so
                        // those are searched first.
                        game_libraries.Add(steamDir + @"\steamapps\common");
                        foreach (string path in game_libraries)
                        {
                            if (File.Exists(path + @"\" + steam_relative_path))
                            {
                                return Alter_Config_From_Full_Path(path + @"\" + steam_relative_path);
                            }
                        }
                        return Error_Code.FileNotFound;
                    }
                    Console.WriteLine("Not found Steam libraryfolders");
                    return Error_Code.SteamLibraryFoldersNotFound;
                }
                else
                { Console.WriteLine("Not found Steam"); return Error_Code.SteamNotFound; }
                
               
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                // Every exception in this method ends here, including read errors from the vdf
                // parse, and each one is reported as RegistError.
                return Error_Code.RegistError;
            }

        }

        //通过全路径修改指定文件
        private static Error_Code Alter_Config_From_Full_Path(string config_full_path)
        {
            if (!File.Exists(config_full_path)) { return Error_Code.FileNotFound; }
            bool editflag = false;
            string[] lines = File.ReadAllLines(config_full_path);
            for (int index = 0; index < lines.Length; index++)
            {
                if (!editflag)
                {
                    // Once the section header has been seen, the flag stays set, and the lines
                    // up to the next section header are checked.
                    if (lines[index].Trim().Equals("[HMDPluginPriority]")) { editflag = true; }
                }
                if (editflag)
                {
                    // A later header ends the section, but a repeated [HMDPluginPriority] header
                    // does not.
                    if (lines[index].Trim().StartsWith("[") && !lines[index].Trim().Equals("[HMDPluginPriority]")) { break; }
                    // The match uses Contains, and the line is replaced whole. So "  SteamVR=5 ;x"
                    // becomes "SteamVR=20", losing its indentation and trailing text.
                    if (lines[index].Trim().Contains("SteamVR="))
                    {
                        lines[index] = "SteamVR=20";
                    }
                    if (lines[index].Trim().Contains("OculusRift="))
                    {
                        lines[index] = "OculusRift=10";
                    }
                }
            }
            try
            {
                FileStream stream;
                // When the header exists, only existing keys are rewritten; keys missing from the
                // section are not added.
                if (editflag)
                {
                    // FileMode.Create truncates the file, and every line is rewritten with
                    // StreamWriter's default UTF-8 encoding.
                    stream = new FileStream(config_full_path, FileMode.Create, FileAccess.ReadWrite);
                    StreamWriter writer = new StreamWriter(stream);
                    foreach (string line in lines)
                    {
                        writer.WriteLine(line);
                    }
                    writer.Flush();
                    writer.Close(); stream.Close();
                }
                else
                {
                    // The header was not found, so a new section is appended after a blank line.
                    stream = new FileStream(config_full_path, FileMode.Append, FileAccess.Write);
                    StreamWriter writer = new StreamWriter(stream);
                    writer.WriteLine();
                    writer.WriteLine("[HMDPluginPriority]");
                    writer.WriteLine("SteamVR=20");
                    writer.WriteLine("OculusRift=10");
                    writer.Flush();
                    writer.Close(); stream.Close();
                }
                
                return Error_Code.None;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return Error_Code.EditFailed;
            }
        }
    }
    /// <summary>
    /// Reads Steam library paths from libraryfolders.vdf, one line at a time.
    /// </summary>
    class Steam_File_Analysis
    {
        private static int game_library_count_max = 10; //最大游戏库数量
        public static bool Steam_File_To_Path(string file_Path, ArrayList game_library)//读取Steam库文件并获得游戏库路径
        {
            foreach (string line in File.ReadAllLines(file_Path))
            {
                // This captures the text between each pair of adjacent quotes. For the line "1"
                // <tab><tab> "D:\\Games", it yields three matches: 1, the tabs, and D:\\Games.
                // That is why the path is at index 2.
                var pattern = "(?<=\").*?(?=\")";
                var reg = new System.Text.RegularExpressions.Regex(pattern);
                var matchres = reg.Matches(line);
                int num = 0;
                // Only lines whose first quoted token parses as an integer from 1 to 9 are used.
                // Lines such as "path" "..." or "0" { are skipped.
                if (matchres.Count == 3 && int.TryParse(matchres[0].Value, out num) && num > 0 && num < game_library_count_max)
                {
                    // The vdf format doubles each backslash, so "D:\\Games" becomes "D:\Games".
                    string path = matchres[2].Value.Replace(@"\\", @"\");
                    game_library.Add(path + @"\steamapps\common");
                }
            }
            // Returns true in every case; failures show up only as exceptions from reading the
            // file.
            return true;

        }

    }
}
