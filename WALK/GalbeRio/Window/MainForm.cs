/*
 * Runs the walking-sensor runtime window. The constructor loads DevicesConfig.xml, recreating it
 * if it cannot be parsed, creates six named 1024-byte shared-memory maps, starts sensor reading,
 * launches a thread that waits for the tracker DLL, and starts a 1-second timer that locks
 * movement unless a listed game process is running. A 200 ms timer refreshes the UI and exits if
 * the master process is gone. It publishes error codes, battery levels, SteamVR state and
 * distance/calories into the maps as underscore-separated, null-terminated strings, and acts on
 * command strings read from the control map. Two 50 ms timers started on Load read controller
 * angles and publish controller indices. Calibration actions write yaw and front/back thresholds
 * into the XML, save it, then call ImuDevice.change_fb.
 */
using GalbeRio.Common;
using GalbeRio.Walker;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace GalbeRio.Window
{
  /// <summary>
  /// Most state is static, so the maps, angles and flags are shared with the background threads and
  /// with other classes that read these public fields.
  /// </summary>
  public class MainForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// With an hFile of IntPtr(-1) the mapping is backed by the paging file. If a mapping with the
    /// same name already exists, Windows opens that one, so another process using the same name
    /// shares the memory.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
    private static extern System.IntPtr CreateFileMapping(IntPtr hFile, UInt32 lpAttributes, UInt32 flProtect, UInt32 dwMaximumSizeHigh, UInt32 dwMaximumSizeLow, string lpName);

    /// <summary>
    /// A byte count of 0 maps the whole mapping, here mapLength bytes.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
    private static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, UInt32 dwDesiredAccess, UInt32 dwFileOffsetHigh, UInt32 dwFileOffsetLow, UInt32 dwNumberOfBytesToMap);
       

    private const int INVALID_HANDLE_VALUE = -1;
    private const int PAGE_READWRITE = 0x04;
    private const int FILE_MAP_ALL_ACCESS = 0x0002;
    private const int FILE_MAP_WRITE = 0x0002;

    private const int WM_NCLBUTTONDBLCLK = 0x00A3;
    private const int HTCAPTION = 0x0002;
    private const int HTCLIENT = 0x0001;
    private const int WM_NCHITTEST = 0x0084;
    private const int WM_FORMWINDOWS = 0x0112;
    private const int CLOSEWINDOWS = 0xF060;

    /// <summary>
    /// Handles and view addresses are filled only by Memory_Create. Until it runs, the addresses
    /// are zero, and Copy or byteCopy would dereference them.
    /// </summary>
    private static System.IntPtr handle_Control = System.IntPtr.Zero;
    private static System.IntPtr handle_Error_Code = System.IntPtr.Zero;
    public static System.IntPtr handle_Status = System.IntPtr.Zero;
    public static System.IntPtr handle_Debugging = System.IntPtr.Zero;
    public static System.IntPtr handle_Userdata = System.IntPtr.Zero;
    public static System.IntPtr handle_RENRITRO_Game_Protect = System.IntPtr.Zero;
    /// <summary>
    /// Used both as the size of every map and as the bound for reads. Writers only copy when the
    /// encoded string, including its terminator, is shorter than this.
    /// </summary>
    public static uint mapLength = 1024;
    private static System.IntPtr addr_Control;
    private static System.IntPtr addr_Error_Code;
    public static System.IntPtr addr_Status;
    public static System.IntPtr addr_Debugging;
    public static System.IntPtr addr_Userdata;
    public static System.IntPtr addr_RENRITRO_Game_Protect;

    /// <summary>
    /// Published on every UI tick into WALK_Error as "Head_Body_Foot", for example "0_0_0".
    /// </summary>
    public static int Error_Code_Head = 0;
    public static int Error_Code_Body = 0;
    public static int Error_Code_Foot = 0;
    private static XmlDocument doc = null;
    /// <summary>
    /// Starts as the working directory. For KATIO B or C it is replaced by a folder under
    /// LocalApplicationData, and the file name is appended only when that folder exists.
    /// </summary>
    public static string devicesConfigPath = System.Environment.CurrentDirectory;//config檔路徑

    /// <summary>
    /// All four are WinForms timers, so their Tick handlers run on the UI thread. The controller
    /// timers tick every 50 ms from Load, the state timer every 200 ms from init, and the game
    /// check every 1000 ms from the constructor.
    /// </summary>
    System.Windows.Forms.Timer update_controller_data = new System.Windows.Forms.Timer();
    System.Windows.Forms.Timer update_controller_state = new System.Windows.Forms.Timer();
    System.Windows.Forms.Timer update_state_timer = new System.Windows.Forms.Timer();
    System.Windows.Forms.Timer RENRITRO_Game_Check_Timer = new System.Windows.Forms.Timer();
    public static GalbeRio.Runtime.RENRITRO_MemoryMap InSteamMemory = new GalbeRio.Runtime.RENRITRO_MemoryMap("RenritroInSteam", 1024);
    public static GalbeRio.Runtime.RENRITRO_MemoryMap RenritroInSteamSharedData = new GalbeRio.Runtime.RENRITRO_MemoryMap("RenritroInSteamSharedData", 1024);
    /// <summary>
    /// Chosen on every tick that sees a START command, from bits 4–7 of InSteamMode.
    /// </summary>
    internal static InSteamDriver.InSteamController Hand = InSteamDriver.InSteamController.None;
    public static int InSteamMode = 0;
    public static ComUtility.Runtime_Show_Type Show_Type = ComUtility.Runtime_Show_Type.Runtime_Walk;
    public static XinputDriver xinput;
    /// <summary>
    /// Used to convert the Math.Acos result from radians to degrees.
    /// </summary>
    private double PAI = 3.1415926535898;

    /// <summary>
    /// Headset yaw in degrees from GetHmdYaw. Calibration_Click subtracts it from the sensor yaw.
    /// </summary>
    public static double HMD = 0;
    /// <summary>
    /// Filled by Controller_GetYawPitchRoll, then yaw_left and yaw_right are overwritten in place
    /// with integer degrees in 0–359.
    /// </summary>
    public static double yaw_left = 0, pitch_left = 0, roll_left = 0, yaw_right = 0, pitch_right = 0, roll_right = 0;
    public static double hand_left = 0, hand_right = 0;

    public static int index_left = 0, index_right = 0;
    public static int GameMode = 0;
    /// <summary>
    /// Set once by check_steamvr_thread after Init succeeds and never cleared. The tracker and
    /// OpenVR calls are made only while it is true.
    /// </summary>
    public static bool steamvr_open = false;
    private GalbeRio.Walker.DataLayer dataLayer;
    /// <summary>
    /// Set whenever movement is locked, so the next unlock writes the log line exactly once.
    /// </summary>
    private bool RENRITRO_GAME_ERROR_START_LOG_LOCK = false;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.TextBox textBox_data;
    private System.Windows.Forms.Label veisioncode;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label imu2;
    private System.Windows.Forms.Label imu1;
    private System.Windows.Forms.ProgressBar imu2battery;
    private System.Windows.Forms.ProgressBar imu1battery;
    private System.Windows.Forms.Button button_1;
    private System.Windows.Forms.Button button_2;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label_waist;
    private System.Windows.Forms.ProgressBar waist_battery;
    private System.Windows.Forms.Button button_reset;
    private System.Windows.Forms.CheckBox checkBox_BackMode;
    private System.Windows.Forms.Panel Button_System;

    public MainForm()
    {
      // The logger must exist before any other step, because every later stage, including the
      // error paths, writes to it.
      ComUtility.walk_Log = new LogManager(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\katio\\walk_Runtime\\", "walk");
      InitializeComponent();
      ComUtility.walk_Log.WriteLog(LogFile.Trace, "Runtime " + ComUtility.KATIO + " Start");
      ComUtility.walk_Log.WriteLog(LogFile.Trace, "Runtime User MyDocuments Path: " + Environment.GetFolderPath(Environment.SpecialFolder.Personal));
      ComUtility.walk_Log.WriteLog(LogFile.Trace, "Runtime User LocalApplicationData Path: " + Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
      ComUtility.walk_Log.WriteLog(LogFile.Trace, "Runtime User ApplicationData Path: " + Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
      if (ComUtility.KATIO == ComUtility.KATIO_VERSION.B)//Check KATIO version
      {
        devicesConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\katio_b";
      }
      if (ComUtility.KATIO == ComUtility.KATIO_VERSION.C)
      {
        devicesConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\katio";
      }
      //先檢查路徑
      if (Directory.Exists(devicesConfigPath))
      {
        // Only an existing folder gets the file name appended. A missing file is created there
        // before loading.
        devicesConfigPath += "\\DevicesConfig.xml";
        if (!File.Exists(devicesConfigPath))
        {
          //建立一個配置檔
          DeviceConfig.Create(devicesConfigPath);
        }
      }
      else
      {
        // Leaving here skips the XML load, the maps, sensor start, the SteamVR thread and the
        // game-check timer. doc stays null, which the BackMode handler checks.
        ComUtility.walk_Log.WriteLog(LogFile.Error, devicesConfigPath + "    Config Directory Not Found");
        return;
      }

      try
      {
        doc = new System.Xml.XmlDocument();
        // No resolver is set, so loading does not fetch external DTDs or entities.
        doc.XmlResolver = null;
        doc.Load(devicesConfigPath);
        ComUtility.walk_Log.WriteLog(LogFile.Trace, "Config load sucess");
      }
      catch (System.Exception e1)
      {
        ComUtility.walk_Log.WriteLog(LogFile.Error, "Config load failed:    \r\n" + e1.ToString());
        //删除现有的配置檔
        //建立一個配置檔
        //重新load一次
        try
        {
          ComUtility.walk_Log.WriteLog(LogFile.Trace, "Config File Corrupted, Create Again    \r\n");
          // A config that fails to parse is deleted and recreated with defaults, which drops any
          // saved calibration. If that also fails, the form closes and nothing more is started.
          File.Delete(devicesConfigPath);
          ComUtility.walk_Log.WriteLog(LogFile.Trace, "Residual Config File Delete Sucess    \r\n");
          DeviceConfig.Create(devicesConfigPath);
          ComUtility.walk_Log.WriteLog(LogFile.Trace, "Config File Create Sucess \r\n");

          doc.Load(devicesConfigPath);
          ComUtility.walk_Log.WriteLog(LogFile.Trace, "Config load sucess");
        }
        catch (Exception e2)
        {
          ComUtility.walk_Log.WriteLog(LogFile.Error, "Config File Repair Failed:    \r\n" + e2.ToString());
          Close();
          return;
        }
      }

      //判斷後傾表現模式
      int BackMode_Value = 0;
      // If there are several BackMode_Walk nodes, the last one wins. With none, the value stays 0.
      // A non-numeric Value throws out of the constructor.
      foreach (XmlNode nod in doc.SelectNodes("root/BackMode_Walk"))
      {
        XmlElement xe = (XmlElement)nod;
        BackMode_Value = Int16.Parse(xe.GetAttribute("Value"), System.Globalization.CultureInfo.InvariantCulture);
      }
      if (BackMode_Value == 1)
      {
        ComUtility.Back_Mode = true;
        // CheckedChanged fires only when the value actually changes. The box starts unchecked, so
        // only the true case runs the handler during construction.
        checkBox_BackMode.Checked = true;
      }
      else
      {
        ComUtility.Back_Mode = false;
        checkBox_BackMode.Checked = false;
      }


      // The maps must exist before init and the timers below, because their handlers read and
      // write the addr_ fields.
      Memory_Create();

      StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;//設定視窗位置在畫面中心
      init();

      // Polls Init once a second on its own thread, so the form does not wait for SteamVR.
      System.Threading.Thread t = new System.Threading.Thread(check_steamvr_thread);
      t.Start();
      ComUtility.walk_Log.WriteLog(LogFile.Trace, "SteamVR check thread start");
      ComUtility.walk_Log.WriteLog(LogFile.Trace, "RENRITRO Check Cout:" + ComUtility.RENRITRO_Process.Count);

      // Started after Memory_Create because the tick reads addr_RENRITRO_Game_Protect.
      RENRITRO_Game_Check_Timer.Interval = 1000;
      RENRITRO_Game_Check_Timer.Tick += new EventHandler(RENRITRO_Game_Check_Timer_Tick);
      RENRITRO_Game_Check_Timer.Enabled = true;

      ComUtility.walk_Log.WriteLog(LogFile.Trace, "All Check Start");
      if (ComUtility.KATIO == ComUtility.KATIO_VERSION.B)//Check KATIO version
      {
        this.Text = this.Text + "B";
      }
      if (ComUtility.KATIO == ComUtility.KATIO_VERSION.C)
      {
        this.Text = this.Text + "C";
      }
    }
    /// <summary>
    /// Runs every second. Reloads the approved game list from the RENRITRO_GAME map and locks
    /// movement unless one of those processes is running.
    /// </summary>
    private void RENRITRO_Game_Check_Timer_Tick(object sender, EventArgs e)
    {
      // byteCopy stops after the first zero byte, and the rest of the fresh buffer stays zero. The
      // decoded 1024-character string is therefore the text plus trailing nulls, which are trimmed
      // before comparing.
      byte[] buff = new byte[1024];
      byteCopy(buff, addr_RENRITRO_Game_Protect);
      string Game_check = System.Text.Encoding.Default.GetString(buff, 0, buff.Length);
      // "1" marks a list that has already been consumed, and empty means nothing was published.
      // Anything else is a '*'-separated list, for example "gameA*gameB " becomes "gameA" and
      // "gameB", each with trailing whitespace removed.
      if (Game_check.TrimEnd('\x0000') != "1" && Game_check.TrimEnd('\x0000') != string.Empty)
      {
        ComUtility.RENRITRO_Process.Clear();
        string[] GPSS_list = Game_check.TrimEnd('\x0000').Split('*');
        for (int i = 0; i < GPSS_list.Length; i++)
        {
          ComUtility.RENRITRO_Process.Add(GPSS_list[i].TrimEnd());
        }
        // Writing "1" back acknowledges the list, so it is parsed again only when the publisher
        // writes a new one.
        byte[] Info = System.Text.Encoding.Default.GetBytes("1" + '\x0000');
        if (Info.Length < mapLength)
        {
          Copy(Info, addr_RENRITRO_Game_Protect);
        }
        ComUtility.walk_Log.WriteLog(LogFile.Trace, "RENRITRO Check Reload, Cout:" + ComUtility.RENRITRO_Process.Count);
      }
      int PC_Status = 0;
      // GameMode comes from the START command. A negative value forces the lock whatever processes
      // are running.
      if (GameMode >= 0)//>=0
      {
        foreach (string s in ComUtility.RENRITRO_Process)
        {
          // GetProcessesByName matches the process name without its ".exe" extension. One match
          // for any listed name is enough to unlock.
          if (Process.GetProcessesByName(s).Length != 0)
          {
            PC_Status = 1;
            break;
          }
        }
        if (PC_Status == 0)
        {
          PlayerBody.RENRITRO_LOCK = true;
          RENRITRO_GAME_ERROR_START_LOG_LOCK = true;
        }
        else
        {
          PlayerBody.RENRITRO_LOCK = false;
          if (RENRITRO_GAME_ERROR_START_LOG_LOCK)
          {
            ComUtility.walk_Log.WriteLog(LogFile.Trace, "RENRITRO GAME ERROR START");
            RENRITRO_GAME_ERROR_START_LOG_LOCK = false;
          }
        }
      }
      else
      {
        PlayerBody.RENRITRO_LOCK = true;
        RENRITRO_GAME_ERROR_START_LOG_LOCK = true;
      }
    }
    /// <summary>
    /// Creates the six maps in order: control, error, status, debugging, userdata and game list.
    /// The returned handles and addresses are stored without checks.
    /// </summary>
    private void Memory_Create()
    {
      mapLength = 1024;
      System.IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1); //無窮大記憶體

      handle_Control = CreateFileMapping(INVALID_HANDLE_VALUE, 0, PAGE_READWRITE, 0, mapLength, "WALK_Memory");
      addr_Control = MapViewOfFile(handle_Control, FILE_MAP_ALL_ACCESS, 0, 0, 0);

      handle_Error_Code = CreateFileMapping(INVALID_HANDLE_VALUE, 0, PAGE_READWRITE, 0, mapLength, "WALK_Error");
      addr_Error_Code = MapViewOfFile(handle_Error_Code, FILE_MAP_ALL_ACCESS, 0, 0, 0);

      handle_Status = CreateFileMapping(INVALID_HANDLE_VALUE, 0, PAGE_READWRITE, 0, mapLength, "WALK_Status");
      addr_Status = MapViewOfFile(handle_Status, FILE_MAP_ALL_ACCESS, 0, 0, 0);

      handle_Debugging = CreateFileMapping(INVALID_HANDLE_VALUE, 0, PAGE_READWRITE, 0, mapLength, "RENRITRO_Debugging");
      addr_Debugging = MapViewOfFile(handle_Debugging, FILE_MAP_ALL_ACCESS, 0, 0, 0);

      handle_Userdata = CreateFileMapping(INVALID_HANDLE_VALUE, 0, PAGE_READWRITE, 0, mapLength, "RENRITRO_Userdata");
      addr_Userdata = MapViewOfFile(handle_Userdata, FILE_MAP_ALL_ACCESS, 0, 0, 0);

      handle_RENRITRO_Game_Protect = CreateFileMapping(INVALID_HANDLE_VALUE, 0, PAGE_READWRITE, 0, mapLength, "RENRITRO_GAME");
      addr_RENRITRO_Game_Protect = MapViewOfFile(handle_RENRITRO_Game_Protect, FILE_MAP_ALL_ACCESS, 0, 0, 0);
    }
    /// <summary>
    /// ImuDevice.checkMode must run before DataLayer and RuntimeStart, because both the StartLayer
    /// decision and the wired/wireless branch read ImuDevice.mode.
    /// </summary>
    private void init()
    {
      ImuDevice.checkMode();
      ComUtility.walk_Log.WriteLog(LogFile.Trace, "Sensors mode check :" + ImuDevice.mode);
      dataLayer = new DataLayer();

      RuntimeStart();
      // Mode 0 is shown as wired: the foot battery bars are hidden and no wireless reader threads
      // start. Any other mode starts both reader threads.
      if (ImuDevice.mode == 0)
      {
        imu1battery.Visible = false;
        imu2battery.Visible = false;
        imu1.Visible = false;
        imu2.Visible = false;
        label2.Visible = false;
        this.Text = "RENRITRO Walk Runtime(wired)";
      }
      else
      {
        this.Text = "RENRITRO Walk Runtime(wireless)";
        // Both loops call the driver back to back with no sleep, so their pace is set by how long
        // each driver call takes to return.
        System.Threading.Thread t1 = new System.Threading.Thread(wr_data_thread_event);
        System.Threading.Thread t2 = new System.Threading.Thread(c_data_thread_event);
        t1.Start();
        t2.Start();
      }
      //更新ui timer
      update_state_timer.Interval = 200;
      update_state_timer.Tick += new EventHandler(Update_state_timer_Tick);
      update_state_timer.Enabled = true;
      ComUtility.walk_Log.WriteLog(LogFile.Trace, "Data update timer start");
    }
    public void wr_data_thread_event()
    {
      while (true)
      {
        // A result of -1 from the foot-sensor read zeroes both feet's walk power, so the player
        // stops instead of keeping the last value.
        if (ImuDevice.GET_WR_SENSORS_Data(ref ImuDevice.imu0ax, ref ImuDevice.imu0ay, ref ImuDevice.imu0az, ref ImuDevice.battery1, ref ImuDevice.imu1ax, ref ImuDevice.imu1ay, ref ImuDevice.imu1az, ref ImuDevice.battery2) == -1)
        {
          PlayerBody.leftWalkPower = 0.0f;
          PlayerBody.leftWalkPower_p = 0.0f;
          PlayerBody.rightWalkPower = 0.0f;
          PlayerBody.rightWalkPower_p = 0.0f;
        }
        // Set after every read attempt, whether it failed or not.
        ImuDevice.flag = true;
      }
    }
    public void c_data_thread_event()
    {
      while (true)
      {
        // The waist module counts as present only while the driver reports exactly 1. The UI tick
        // uses this flag to show the waist bar and choose the status format.
        int waist_state = 0;
        ImuDevice.GET_C_SENSORS_Data(ref ImuDevice.SSI, ref ImuDevice.FB, ref waist_state, ref ImuDevice.battery_Back);
        if (waist_state == 1)
          ImuDevice.Waist_mode = true;
        else
          ImuDevice.Waist_mode = false;
      }
    }
    /// <summary>
    /// Tells the platform process to quit by writing "E" into the RenritroVRPlatform map, after
    /// sending message 6 to the device.
    /// </summary>
    private void RENRITRO_VRPlatform_Close()//退出KATVRplatform程式
    {
      ImuDevice.SendSingleMessage(6);

      System.IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1); //無窮大記憶體
      IntPtr Mapfile_Handle = CreateFileMapping(INVALID_HANDLE_VALUE, 0, PAGE_READWRITE, 0, mapLength, "RenritroVRPlatform");
      IntPtr Mapper_addr = IntPtr.Zero;
      Mapper_addr = MapViewOfFile(Mapfile_Handle, FILE_MAP_ALL_ACCESS, 0, 0, 0);
      byte[] SendByte = System.Text.Encoding.Default.GetBytes("E");
      if (Mapper_addr != IntPtr.Zero && SendByte.Length < mapLength)
      {
        Copy(SendByte, Mapper_addr);
      }
    }
    /// <summary>
    /// Each call refreshes the text, checks the master process, publishes the error, status and
    /// userdata maps, then handles commands from the control and debugging maps, and finally
    /// updates the OpenVR device data.
    /// </summary>
    private void Update_state_timer_Tick(object sender, EventArgs e)//更新資料
    {
      textBox_data.Text = dataLayer.PrintDetail();//顯示資料
      //如果master process死掉
      try
      {
        // GetProcessById throws when no process has that id. The catch then tells the platform to
        // quit and ends this process.
        Process ExistPro = Process.GetProcessById(ComUtility.Master_Pid);
      }
      catch (System.Exception ex)
      {
        RENRITRO_VRPlatform_Close();
        Console.WriteLine(ex.ToString());
        Environment.Exit(0);
      }

      //error code memap
      byte[] IntPtr_Info = System.Text.Encoding.Default.GetBytes(Error_Code_Head + "_" + Error_Code_Body + "_" + Error_Code_Foot + '\x0000');
      // The encoded string includes its terminator and must fit inside mapLength, or the map is
      // left unchanged.
      if (IntPtr_Info.Length < mapLength)
      {
        Copy(IntPtr_Info, addr_Error_Code);
      }

      //跟white同步waist battery
      int Back_Battery_Info = 105;
      //判斷有沒有腰部模塊
      if (ImuDevice.Waist_mode)
      {
        label_waist.Visible = true;
        waist_battery.Visible = true;
        // The bars run from 105 to 125. The waist value is clamped into that range, for example
        // 130 becomes 125 and 90 becomes 105.
        if (ImuDevice.battery_Back >= (waist_battery.Maximum))
        {
          Back_Battery_Info = 125;
        }
        else if (ImuDevice.battery_Back <= (waist_battery.Minimum))
        {
          Back_Battery_Info = 105;
        }
        else
        {
          Back_Battery_Info = ImuDevice.battery_Back;
        }
        waist_battery.Value = Back_Battery_Info;
      }
      else
      {
        label_waist.Visible = false;
        waist_battery.Visible = false;
      }
      // Pumps pending window messages in the middle of the tick, so other handlers can run before
      // the rest of this method.
      Application.DoEvents();
      // The foot bars are refreshed from DataLayer only in mode 1. In other modes they keep their
      // value, 105 unless set earlier.
      if (ImuDevice.mode == 1)//有線不用偵測電池狀態，無線再偵測
      {
        setBattery1(getBattery1());//電量顯示
        setBattery2(getBattery2());//電量顯示            
      }

      //status memap
      int steamvr_status = 0;
      if (steamvr_open)
        steamvr_status = 1;
      if (ImuDevice.Waist_mode)
      {
        // Each bar maps to a percentage as (value - 105) * 5, so 105 gives 0, 117 gives 60 and 125
        // gives 100. Example status: "1_60_100_40_1". Without a waist module, that field is -1.
        IntPtr_Info = System.Text.Encoding.Default.GetBytes(ImuDevice.mode + "_" + (((int)imu1battery.Value) - 105) * 5 + "_" + (((int)imu2battery.Value) - 105) * 5 + "_" + (((int)waist_battery.Value) - 105) * 5 + "_" + steamvr_status + '\x0000');
      }
      else
      {
        IntPtr_Info = System.Text.Encoding.Default.GetBytes(ImuDevice.mode + "_" + (((int)imu1battery.Value) - 105) * 5 + "_" + (((int)imu2battery.Value) - 105) * 5 + "_" + (-1) + "_" + steamvr_status + '\x0000');
      }
      if (IntPtr_Info.Length < mapLength)
      {
        Copy(IntPtr_Info, addr_Status);
      }
      //userdata memap
      IntPtr_Info = System.Text.Encoding.Default.GetBytes(PlayerBody.Distance_Real.ToString("0.0") + "_" + PlayerBody.Calorie.ToString("0.0") + '\x0000');
      if (IntPtr_Info.Length < mapLength)
      {
        Copy(IntPtr_Info, addr_Userdata);
      }
      //輸入表情命令
      byte[] outputBytes = new byte[100];
      // Reads at most 100 bytes, up to the first null, from the control map.
      byteCopy(outputBytes, addr_Control);
      string output_string = System.Text.Encoding.Default.GetString(outputBytes, 0, outputBytes.Length);

      string[] GAME_INFO = output_string.Split('_');
      // START_<GameMode>_<InSteamMode> stays in the map and is parsed again on every tick. STOP
      // only clears isgamestart.
      if (GAME_INFO.Length >= 3 && GAME_INFO[0] == "START")
      {
        PlayerBody.isgamestart = true;
        GameMode = int.Parse(GAME_INFO[1]);
        InSteamMode = int.Parse(GAME_INFO[2]);
        // Bits 4–7 of InSteamMode select the hand: 3 gives 3 >> 4 = 0, so the left hand, while 16
        // gives 1, so the right hand.
        if (((InSteamMode >> 4) % 16) == 0)
        {
          Hand = InSteamDriver.InSteamController.LeftHand;
        }
        else
        {
          Hand = InSteamDriver.InSteamController.RightHand;
        }
      }
      // The trimmed text must match a command exactly. The one-shot commands below are overwritten
      // with "_" so they run once. "_" splits into fewer than three fields, so it never matches
      // START.
      if (output_string.TrimEnd('\x0000') == "STOP")
      {
        PlayerBody.isgamestart = false;
      }
      if (output_string.TrimEnd('\x0000') == "Calibration")
      {
        Calibration_Click(sender, e);
        // SCalibration below runs the yaw calibration first and then the front/back one, and both
        // save the XML.
        Copy(System.Text.Encoding.Default.GetBytes("_" + '\x0000'), addr_Control);
      }
      if (output_string.TrimEnd('\x0000') == "Stationary")
      {
        Stationary_Click(sender, e);
        Copy(System.Text.Encoding.Default.GetBytes("_" + '\x0000'), addr_Control);
      }
      if (output_string.TrimEnd('\x0000') == "SCalibration")
      {
        Calibration_Click(sender, e);
        Stationary_Click(sender, e);
        Copy(System.Text.Encoding.Default.GetBytes("_" + '\x0000'), addr_Control);
      }
      if (output_string.TrimEnd('\x0000') == "SHOW")
      {
        WindowState = FormWindowState.Normal;
        Activate();
        ShowInTaskbar = true;
        Copy(System.Text.Encoding.Default.GetBytes("_" + '\x0000'), addr_Control);
      }
      byte[] debugBytes = new byte[100];
      byteCopy(debugBytes, addr_Debugging);
      // This SHOW is not cleared, so it restores the window on any later tick that finds it
      // minimized, until label4_Click replaces it with HIDE.
      if (System.Text.Encoding.Default.GetString(debugBytes, 0, debugBytes.Length).TrimEnd('\x0000').Equals("SHOW") && WindowState == FormWindowState.Minimized)
      {
        WindowState = FormWindowState.Normal;
        Activate();
        ShowInTaskbar = true;
        Application.DoEvents();
      }
      // Runs only after Init has succeeded on the SteamVR thread.
      if (steamvr_open)
      {
        Openvr_Driver.VR_Device_Data_Update();//跟新虛擬控制器的資料
      }
    }
    /// <summary>
    /// Copies from shared memory into dst until a zero byte, which is also copied, or until
    /// min(dst.Length, mapLength) bytes. For example "STOP\0x" into a 100-byte array copies 5 bytes
    /// and leaves the rest untouched.
    /// </summary>
    private static unsafe void byteCopy(byte[] dst, System.IntPtr src)
    {
      fixed (byte* p = dst)
      {
        byte* pd = p;
        byte* ps = (byte*)src;
        int count = dst.Length;
        if (count > mapLength)
          count = (int)mapLength;
        byte c;
        for (int i = 0; i < count; i++)
        {
          *pd++ = c = *ps++;
          if (c == '\x0000')
            break;
        }
      }
    }

    /// <summary>
    /// Writes every byte of byteSrc to dst with no bound and adds no terminator. Callers append
    /// '\0' themselves and check the length against mapLength first.
    /// </summary>
    public static unsafe void Copy(byte[] byteSrc, IntPtr dst)
    {
      fixed (byte* pSrc = byteSrc)
      {
        byte* pDst = (byte*)dst;
        byte* ps = pSrc;
        for (int i = 0; i < byteSrc.Length; i++)
        {
          *pDst = *ps;
          pDst++;
          ps++;
        }
      }
    }
    /// <summary>
    /// Native tracker calls using the cdecl convention. Init is polled by check_steamvr_thread, and
    /// the other two are called only once it has returned true.
    /// </summary>
    [DllImport("TrackerDll.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetHmdYaw(ref double HmdYaw);
    [DllImport("TrackerDll", CallingConvention = CallingConvention.Cdecl)]
    public static extern bool Init();
    [DllImport("TrackerDll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void Controller_GetYawPitchRoll(ref int index_left, ref int index_right, ref double yaw_left, ref double pitch_left, ref double roll_left, ref double yaw_right, ref double pitch_right, ref double roll_right);

    /// <summary>
    /// Points DataLayer at its two value map files and names before any layer thread starts.
    /// </summary>
    public void RuntimeStart()
    {
      dataLayer.SetMapFile(".\\RenritroValue.dat", "RenritroValue", ".\\RenritroValue_D.dat", "RenritroValue_D");
      // In mode 2, no sensor update thread is started.
      if (ImuDevice.mode != 2)
      {
        dataLayer.StartLayer();//啟動Sensor data更新的thread
      }
    }
    //離開程式按鈕
    private void closeButton_Click(object sender, EventArgs e)
    {

      // Exit runs even when Close throws, so the process always ends here.
      try
      {
        this.Close();
        System.Environment.Exit(0);
      }
      catch
      {
        System.Environment.Exit(0);
      }
    }
    //寫入前傾、後傾設定值
    private void Stationary_Click(object sender, EventArgs e)
    {

      try
      {
        // The current front/back reading becomes the centre of a ±6 band. For example, fb_data 60
        // stores setfront 66 and setback 54. Any failure, including a null doc, is caught and
        // logged.
        int fbnow = ImuDevice.fb_data;
        doc.SelectSingleNode("root/setfront").Attributes["Value"].InnerXml = (fbnow + 6).ToString();
        doc.SelectSingleNode("root/setback").Attributes["Value"].InnerXml = (fbnow - 6).ToString();
        //寫入檔案
        doc.Save(devicesConfigPath);
        ImuDevice.change_fb();
        ComUtility.walk_Log.WriteLog(LogFile.Trace, "Stationary sucess");
      }
      catch (System.Exception e1)
      {
        ComUtility.walk_Log.WriteLog(LogFile.Error, "Stationary failed :    \r\n" + e1.ToString());
      }
    }
    //Yaw correct按鈕
    private void Calibration_Click(object sender, EventArgs e)
    {
      try
      {
        double _yaw = ImuDevice.realyaw;
        Console.WriteLine(_yaw);
        // The integer part is compared, so any reading from 1024.0 up to just below 1025 is
        // treated as 0.
        if (((int)_yaw) == 1024)
          _yaw = 0;
        // The headset yaw is converted from degrees to the same units. For example, realyaw 100
        // with HMD 90° gives 100 - 256 = -156, which wraps to 1024 - 156 = 868.
        _yaw = _yaw - HMD * 1024.0 / 360.0;
        // Negative results wrap by adding 1024. The value stored below is truncated, for example
        // 867.6 becomes 867.
        if (_yaw < 0.0)
          _yaw = 1024 + _yaw;
        //xml yaw偏移(偏移值：yaw偏移值 = 反三角校正值 - yaw值)
        doc.SelectSingleNode("root/yaw").Attributes["Value"].InnerXml = ((int)_yaw).ToString();
        //寫入檔案
        doc.Save(devicesConfigPath);
        ImuDevice.change_fb();
        ComUtility.walk_Log.WriteLog(LogFile.Trace, "Calibration Sucess");
      }
      catch (System.Exception e1)
      {
        ComUtility.walk_Log.WriteLog(LogFile.Error, "Calibration failed :   \r\n" + e1.ToString());
      }

    }

    //作用為更改左腳的電量
    //輸入value(105~125)，更改電量
    public void setBattery1(int value)
    {

      // Values below the bar's Minimum (105) are ignored, and the bar keeps its last value. Values
      // above 125 are clamped, for example 130 becomes 125.
      if (value >= imu1battery.Minimum)
      {
        if (value > (imu1battery.Maximum))
        {
          value = (int)imu1battery.Maximum;
        }
        imu1battery.Value = value;
        Application.DoEvents();
      }
    }
    //作用為更改右腳的電量
    //輸入value(105~125)，更改電量
    public void setBattery2(int value)
    {

      if (value >= imu2battery.Minimum)
      { //電量(limit)    
        if (value > (imu2battery.Maximum))
        {
          value = (int)imu2battery.Maximum;
        }
        imu2battery.Value = value;
        Application.DoEvents();
      }
    }
    //回傳左腳的電量
    //電量
    public int getBattery1()
    {
      // Both getters return DataLayer's value unchanged. The setters apply the clamping.
      return dataLayer.getBattery1();
    }
    //回傳右腳的電量
    //電量
    public int getBattery2()
    {
      return dataLayer.getBattery2();
    }
    /// <summary>
    /// These two timers start on Load even when the constructor stopped early, since they do not
    /// touch the maps.
    /// </summary>
    private void MainForm_Load(object sender, EventArgs e)
    {
      update_controller_data.Tick += new EventHandler(Update_left_data_Tick);
      update_controller_data.Interval = 50;
      update_controller_data.Enabled = true;

      update_controller_state.Tick += new EventHandler(Update_controller_state_Tick);
      update_controller_state.Interval = 50;
      update_controller_state.Enabled = true;
    }

    private void label4_Click(object sender, EventArgs e)
    {
      // Only a normal window is hidden. Writing HIDE replaces any SHOW left in the debugging map,
      // which would otherwise restore the window on the next UI tick.
      if (WindowState == FormWindowState.Normal)
      {
        byte[] Debug_Command = System.Text.Encoding.Default.GetBytes("HIDE" + '\x0000');
        if (Debug_Command.Length < mapLength)
        {
          Copy(Debug_Command, addr_Debugging);
        }
        WindowState = FormWindowState.Minimized;
        ShowInTaskbar = false;
      }
    }
    /// <summary>
    /// Retries once a second with no limit, and the thread ends only after Init returns true.
    /// </summary>
    public void check_steamvr_thread()
    {
      while (!Init())
      {
        Thread.Sleep(1000);
      }
      steamvr_open = true;
    }
    private void Update_left_data_Tick(object sender, EventArgs e)
    {
      // Controller indices stay -1 in the published data until SteamVR is open.
      GalbeRio.Runtime.RENRITRO_MemoryMap.SharedData shareddata;
      shareddata.LeftControllerIndex = -1;
      shareddata.RightControllerIndex = -1;
      if (steamvr_open)
      {
        Controller_GetYawPitchRoll(ref index_left, ref index_right, ref yaw_left, ref pitch_left, ref roll_left, ref yaw_right, ref pitch_right, ref roll_right);
        shareddata.LeftControllerIndex = index_left;
        shareddata.RightControllerIndex = index_right;
        GetHmdYaw(ref HMD);
      }
      // Acos(roll / hypot(yaw, roll)) gives the angle of the (roll, yaw) vector in 0–180°. It is
      // mirrored to 360 minus that angle when yaw ≤ 0, then shifted by 180 and wrapped. For
      // example, yaw 1 and roll 0 give 90 + 180 = 270, while yaw -1 and roll 0 give (360 - 90 +
      // 180) % 360 = 90.
      if (yaw_left > 0)
        yaw_left = ((int)(Math.Acos(roll_left / Math.Sqrt(yaw_left * yaw_left + roll_left * roll_left)) * 180 / PAI + 180)) % 360;
      else
        yaw_left = ((int)(360 - Math.Acos(roll_left / Math.Sqrt(yaw_left * yaw_left + roll_left * roll_left)) * 180 / PAI + 180)) % 360;
      if (yaw_right > 0)
        yaw_right = ((int)(Math.Acos(roll_right / Math.Sqrt(yaw_right * yaw_right + roll_right * roll_right)) * 180 / PAI + 180)) % 360;
      else
        yaw_right = ((int)(360 - Math.Acos(roll_right / Math.Sqrt(yaw_right * yaw_right + roll_right * roll_right)) * 180 / PAI + 180)) % 360;

      // Reverses the direction within 0–359, for example yaw 270 gives 89.
      hand_left = 360 - 1 - yaw_left;
      hand_right = 360 - 1 - yaw_right;
      // Published on every tick, with or without SteamVR.
      RenritroInSteamSharedData.Map_Write_SharedData(shareddata);
    }
    private int left;
    private int right;
    private void Update_controller_state_Tick(object sender, EventArgs e)
    {
      // Rotates hand_left back by 90° and wraps into 0–359. For example, 30 gives -60 + 360 = 300,
      // and 120 gives 30.
      if ((hand_left - 90) < 0)
        left = ((int)hand_left - 90) + 360;
      else
        left = ((int)hand_left - 90);
    }
    private void checkBox_BackMode_CheckedChanged(object sender, EventArgs e)
    {
      // The change is written to DevicesConfig.xml at once. Setting Checked from the constructor
      // also runs this handler. With no config loaded (its folder is missing) nothing is changed.
      if (doc == null) { return; }
      // Mirrors the box into ComUtility.Back_Mode and into the BackMode_Walk attribute, which the
      // constructor reads on the next start.
      if (checkBox_BackMode.Checked == true)
      {
        ComUtility.Back_Mode = true;
        doc.SelectSingleNode("root/BackMode_Walk").Attributes["Value"].InnerXml = (1).ToString();
      }
      else
      {
        ComUtility.Back_Mode = false;
        doc.SelectSingleNode("root/BackMode_Walk").Attributes["Value"].InnerXml = (0).ToString();
      }
      //寫入檔案
      doc.Save(devicesConfigPath);
    }

    private void Button_System_MouseEnter(object sender, EventArgs e)
    {
      this.Cursor = Cursors.Hand;
    }

    private void Button_System_MouseLeave(object sender, EventArgs e)
    {
      this.Cursor = Cursors.Default;
    }
    //WALKS 系統訊息
    private void Button_System_Click(object sender, EventArgs e)
    {
      this.Cursor = Cursors.Default;
      // ShowDialog returns only when the system info form is closed.
      SystemInfo_Form System_enter = new SystemInfo_Form();
      System_enter.ShowDialog();
    }

    private void button_reset_Click(object sender, EventArgs e)
    {
      try
      {
        //xml 要設定的值
        doc.SelectSingleNode("root/setfront").Attributes["Value"].InnerXml = (65).ToString();
        // Writes the fixed pair 65/55 instead of a band around the current reading, then saves and
        // calls change_fb like Stationary_Click.
        doc.SelectSingleNode("root/setback").Attributes["Value"].InnerXml = (55).ToString();
        //寫入檔案
        doc.Save(devicesConfigPath);
        ImuDevice.change_fb();
        ComUtility.walk_Log.WriteLog(LogFile.Trace, "Reset sucess");
      }
      catch (System.Exception e1)
      {
        ComUtility.walk_Log.WriteLog(LogFile.Error, "Reset failed :    \r\n" + e1.ToString());
      }
    }
    protected override void WndProc(ref Message m)
    {
      // A system-menu close command has its wParam cleared before the default handling below, so
      // it does not close the window.
      if (m.Msg == WM_FORMWINDOWS && (int)m.WParam == CLOSEWINDOWS)
      {
        m.WParam = System.IntPtr.Zero;
      }
      switch (m.Msg)
      {
        // The hit test is asked of the base first. A click in the client area is then reported as
        // the caption, so dragging anywhere in the window moves it.
        case 0x0084://WM_NCHITTEST
          base.WndProc(ref m);
          if ((int)m.Result == 0x0001) m.Result = (System.IntPtr)0x0002;//HTCAPTION
          return;

        // Double clicks on the non-client area skip base handling, so double-clicking the caption
        // does nothing.
        case 0x00A3://WM_NCLBUTTONDBLCLK
                    //Double clicked form border
          break;


        default:
          base.WndProc(ref m);
          break;
      }
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) //釋放記憶體
      {
        components.Dispose();//釋放記憶體
      }
      base.Dispose(disposing);//頁面已經關閉
    }


    /// <summary>
    /// Besides the layout, this sets the battery bars to the range 105–125 starting at 105. The
    /// form starts minimized, out of the taskbar and without a control box, and the SHOW commands
    /// bring it back.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.textBox_data = new System.Windows.Forms.TextBox();
      this.veisioncode = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.imu2 = new System.Windows.Forms.Label();
      this.imu1 = new System.Windows.Forms.Label();
      this.imu2battery = new System.Windows.Forms.ProgressBar();
      this.imu1battery = new System.Windows.Forms.ProgressBar();
      this.button_1 = new System.Windows.Forms.Button();
      this.button_2 = new System.Windows.Forms.Button();
      this.label4 = new System.Windows.Forms.Label();
      this.label_waist = new System.Windows.Forms.Label();
      this.waist_battery = new System.Windows.Forms.ProgressBar();
      this.button_reset = new System.Windows.Forms.Button();
      this.checkBox_BackMode = new System.Windows.Forms.CheckBox();
      this.Button_System = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      // 
      // textBox_data
      // 
      resources.ApplyResources(this.textBox_data, "textBox_data");
      this.textBox_data.Name = "textBox_data";
      // 
      // veisioncode
      // 
      resources.ApplyResources(this.veisioncode, "veisioncode");
      this.veisioncode.BackColor = System.Drawing.Color.Transparent;
      this.veisioncode.ForeColor = System.Drawing.Color.White;
      this.veisioncode.Name = "veisioncode";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.BackColor = System.Drawing.Color.Transparent;
      this.label2.ForeColor = System.Drawing.Color.White;
      this.label2.Name = "label2";
      // 
      // imu2
      // 
      resources.ApplyResources(this.imu2, "imu2");
      this.imu2.BackColor = System.Drawing.Color.Transparent;
      this.imu2.ForeColor = System.Drawing.Color.White;
      this.imu2.Name = "imu2";
      // 
      // imu1
      // 
      resources.ApplyResources(this.imu1, "imu1");
      this.imu1.BackColor = System.Drawing.Color.Transparent;
      this.imu1.ForeColor = System.Drawing.Color.White;
      this.imu1.Name = "imu1";
      // 
      // imu2battery
      // 
      this.imu2battery.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
      resources.ApplyResources(this.imu2battery, "imu2battery");
      this.imu2battery.Maximum = 125;
      this.imu2battery.Minimum = 105;
      this.imu2battery.Name = "imu2battery";
      this.imu2battery.Value = 105;
      // 
      // imu1battery
      // 
      this.imu1battery.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
      resources.ApplyResources(this.imu1battery, "imu1battery");
      this.imu1battery.Maximum = 125;
      this.imu1battery.Minimum = 105;
      this.imu1battery.Name = "imu1battery";
      this.imu1battery.Value = 105;
      // 
      // button_1
      // 
      this.button_1.BackColor = System.Drawing.Color.Silver;
      resources.ApplyResources(this.button_1, "button_1");
      this.button_1.ForeColor = System.Drawing.SystemColors.ControlText;
      this.button_1.Name = "button_1";
      this.button_1.UseVisualStyleBackColor = false;
      this.button_1.Click += new System.EventHandler(this.Stationary_Click);
      // 
      // button_2
      // 
      this.button_2.BackColor = System.Drawing.Color.Silver;
      resources.ApplyResources(this.button_2, "button_2");
      this.button_2.ForeColor = System.Drawing.SystemColors.ControlText;
      this.button_2.Name = "button_2";
      this.button_2.UseVisualStyleBackColor = false;
      this.button_2.Click += new System.EventHandler(this.Calibration_Click);
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.BackColor = System.Drawing.Color.Transparent;
      this.label4.ForeColor = System.Drawing.Color.White;
      this.label4.Name = "label4";
      this.label4.Click += new System.EventHandler(this.label4_Click);
      // 
      // label_waist
      // 
      resources.ApplyResources(this.label_waist, "label_waist");
      this.label_waist.BackColor = System.Drawing.Color.Transparent;
      this.label_waist.ForeColor = System.Drawing.Color.White;
      this.label_waist.Name = "label_waist";
      // 
      // waist_battery
      // 
      this.waist_battery.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
      resources.ApplyResources(this.waist_battery, "waist_battery");
      this.waist_battery.Maximum = 125;
      this.waist_battery.Minimum = 105;
      this.waist_battery.Name = "waist_battery";
      this.waist_battery.Value = 105;
      // 
      // button_reset
      // 
      this.button_reset.BackColor = System.Drawing.Color.Silver;
      resources.ApplyResources(this.button_reset, "button_reset");
      this.button_reset.ForeColor = System.Drawing.SystemColors.ControlText;
      this.button_reset.Name = "button_reset";
      this.button_reset.UseVisualStyleBackColor = false;
      this.button_reset.Click += new System.EventHandler(this.button_reset_Click);
      // 
      // checkBox_BackMode
      // 
      resources.ApplyResources(this.checkBox_BackMode, "checkBox_BackMode");
      this.checkBox_BackMode.BackColor = System.Drawing.Color.Transparent;
      this.checkBox_BackMode.ForeColor = System.Drawing.Color.White;
      this.checkBox_BackMode.Name = "checkBox_BackMode";
      this.checkBox_BackMode.UseVisualStyleBackColor = false;
      this.checkBox_BackMode.CheckedChanged += new System.EventHandler(this.checkBox_BackMode_CheckedChanged);
      // 
      // Button_System
      // 
      this.Button_System.BackColor = System.Drawing.Color.Transparent;
      this.Button_System.BackgroundImage = global::GalbeRio.Properties.Resources.system;
      resources.ApplyResources(this.Button_System, "Button_System");
      this.Button_System.Name = "Button_System";
      this.Button_System.Click += new System.EventHandler(this.Button_System_Click);
      this.Button_System.MouseEnter += new System.EventHandler(this.Button_System_MouseEnter);
      this.Button_System.MouseLeave += new System.EventHandler(this.Button_System_MouseLeave);
      // 
      // MainForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
      this.ControlBox = false;
      this.Controls.Add(this.Button_System);
      this.Controls.Add(this.checkBox_BackMode);
      this.Controls.Add(this.button_reset);
      this.Controls.Add(this.waist_battery);
      this.Controls.Add(this.label_waist);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.button_2);
      this.Controls.Add(this.button_1);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.imu2);
      this.Controls.Add(this.imu1);
      this.Controls.Add(this.imu2battery);
      this.Controls.Add(this.imu1battery);
      this.Controls.Add(this.veisioncode);
      this.Controls.Add(this.textBox_data);
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.Name = "MainForm";
      this.ShowInTaskbar = false;
      this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
      this.Load += new System.EventHandler(this.MainForm_Load);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

  }
}
