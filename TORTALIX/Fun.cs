/*
 * Exposes async entry points that take object[] arguments and drive local hardware and software:
 * two treadmill runtime processes, a haptic unit, USB and display detection, Steam and SteamVR, an
 * IC card reader, a motion platform library, system volume and machine identifiers. Each
 * Interface_ method awaits an already completed Task.Delay(0), parses its arguments and calls a
 * private helper. The runtime Open methods start an executable and attach to its named
 * shared-memory blocks. Later commands write zero-terminated text into those blocks and readers
 * copy text back, attaching again while an open flag is still false. Settings go to an XML file
 * whose path the Open methods choose.
 */
using System;
using System.Text;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Splash.IO.PORTS;
using System.Diagnostics;
using System.Threading;
using System.IO;
using Valve.VR;
using System.Net.NetworkInformation;
using System.Xml;
using System.Globalization;
using System.Security.Cryptography;
using Microsoft.Win32;
using VR_Runtime;


namespace TORTALIX
{
	/// <summary>
	/// The three haptic memory maps belong to each instance, while every other field is static.
	/// Mapping handles, open flags, the game list and the config path are therefore shared by all
	/// instances.
	/// </summary>
	public class Fun
	{
		#region 变量
		/// <summary>
		/// Each named block is 1024 bytes. The config block receives haptic_config and the control
		/// block receives haptic_control. The memory block is read back as a bool by
		/// RENRITRO_Haptic_Status_Get.
		/// </summary>
		private RENRITRO_MemoryMap RENRITRO_Haptic_Config_Command = new RENRITRO_MemoryMap("RENRITRO_Haptic_Config_Command", 1024);
		private RENRITRO_MemoryMap RENRITRO_Haptic_Control_Command = new RENRITRO_MemoryMap("RENRITRO_Haptic_Control_Command", 1024);
		private RENRITRO_MemoryMap RENRITRO_Haptic_Memory = new RENRITRO_MemoryMap("RENRITRO_Haptic_Memory", 1024);
		/// <summary>
		/// Counter stamped into each control command. It is incremented before use, so the first
		/// command carries 1. It is static and shared across instances, although the maps it pairs
		/// with are not.
		/// </summary>
		private static int haptic_control_command_index = 0;


		/// <summary>
		/// Refilled from USB.AllPnPEntities at the start of each detection method, so it only
		/// reflects the most recent scan.
		/// </summary>
		private static PnPEntityInfo[] usb_list_info;
		/// <summary>
		/// Declared without a CharSet, so the ANSI entry point is bound and the ByValTStr fields of
		/// DISPLAY_DEVICE marshal as single-byte strings.
		/// </summary>
		[DllImport("User32.dll")]
		private static extern bool EnumDisplayDevices(string lpDevice, int iDevNum,
		ref DISPLAY_DEVICE lpDisplayDevice, int dwFlags);
		/// <summary>
		/// Reused buffers for Get_VR_Type. The first receives each display adapter in turn, and the
		/// second receives the first monitor queried for that adapter.
		/// </summary>
		private static DISPLAY_DEVICE lpDisplayDevice = new DISPLAY_DEVICE(0);
		private static DISPLAY_DEVICE monitor_name = new DISPLAY_DEVICE(0);

		/// <summary>
		/// Mirrors the Win32 display-device record. With ANSI marshalling its size is 4 + 32 + 128
		/// + 4 + 128 + 128 = 424 bytes, and that size must be in cb before any EnumDisplayDevices
		/// call.
		/// </summary>
		public struct DISPLAY_DEVICE
		{
			public int cb;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string DeviceName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string DeviceString;
			public int StateFlags;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string DeviceID;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string DeviceKey;

			public DISPLAY_DEVICE(int flags)
			{
				// cb is set to 0 first because a struct constructor must assign every field before
				// this can be passed to Marshal.SizeOf on the last line.
				cb = 0;
				StateFlags = flags;
				// The strings are pre-filled to their fixed marshalled lengths, and flags only
				// seeds StateFlags.
				DeviceName = new string(' ', 32);
				DeviceString = new string(' ', 128);
				DeviceID = new string(' ', 128);
				DeviceKey = new string(' ', 128);
				// Stores the marshalled size, 424 bytes as traced above, which EnumDisplayDevices
				// requires in cb.
				cb = Marshal.SizeOf(this);
			}
		}


		[DllImport("User32.dll")]
		private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
		[DllImport("User32.dll")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);
		[DllImport("User32.dll")]
		public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

		[DllImport("user32", EntryPoint = "mouse_event")]
		private static extern int mouse_event(int dwFlags, int dx, int dy, int cButtons, int dwExtraInfo);

		/// <summary>
		/// The code in this class calls only OpenFileMapping and MapViewOfFile from these imports.
		/// A mapping that no other process has created yet yields a zero handle from
		/// OpenFileMapping.
		/// </summary>
		[DllImport("Kernel32.dll")]
		private static extern IntPtr CreateFileMapping(IntPtr hFile,
		uint lpAttributes,
		uint flProtect,
		uint dwMaximumSizeHigh,
		uint dwMaximumSizeLow,
		string lpName);

		[DllImport("Kernel32.dll")]
		private static extern IntPtr OpenFileMapping(
		uint dwDesiredAccess,
		int bInheritHandle,
		string lpName);

		[DllImport("Kernel32.dll")]
		private static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject,
		uint dwDesiredAccess,
		uint dwFileOffsetHigh,
		uint dwFileOffsetLow,
		uint dwNumberOfBytesToMap);

		[DllImport("Kernel32.dll")]
		private static extern int UnmapViewOfFile(IntPtr lpBaseAddress);

		[DllImport("Kernel32.dll")]
		private static extern int CloseHandle(IntPtr hObject);

		private const int INVALID_HANDLE_VALUE = -1;
		private const int PAGE_READWRITE = 0x04;
		private const int MOUSEEVENTF_MOVE = 0x0001; /* mouse move */
		private const int MOUSEEVENTF_LEFTDOWN = 0x0002; /* left button down */
		private const int MOUSEEVENTF_LEFTUP = 0x0004; /* left button up */
		private const int MOUSEEVENTF_RIGHTDOWN = 0x0008; /* right button down */
		private const int MOUSEEVENTF_RIGHTUP = 0x0010; /* right button up */
		private const int MOUSEEVENTF_MIDDLEDOWN = 0x0020; /* middle button down */
		private const int MOUSEEVENTF_MIDDLEUP = 0x0040; /* middle button up */
		private const int MOUSEEVENTF_ABSOLUTE = 0x8000; /* absolute move */
		private const int FILE_MAP_ALL_ACCESS = 0x0002;
		private const int FILE_MAP_WRITE = 0x0002;
		/// <summary>
		/// View addresses for each named block; they stay IntPtr.Zero until the matching
		/// OpenFileMapping and MapViewOfFile pair has run. The Userdata, game-protect and VR device
		/// addresses serve both runtimes, so the later Open call replaces what the earlier one
		/// stored.
		/// </summary>
		private static IntPtr addr_Control = IntPtr.Zero;
		private static IntPtr addr_Error_Code = IntPtr.Zero;
		public static IntPtr addr_Status = IntPtr.Zero;
		private static IntPtr addr_Control_Mini = IntPtr.Zero;
		public static IntPtr addr_Status_Mini = IntPtr.Zero;
		public static IntPtr addr_Game_Mini = IntPtr.Zero;
		public static IntPtr addr_Userdata = IntPtr.Zero;
		public static IntPtr addr_SoftDog = IntPtr.Zero;
		public static IntPtr addr_RENRITRO_Game_Protect = IntPtr.Zero;
		public static IntPtr addr_VR_Device_HMD = IntPtr.Zero;
		public static IntPtr addr_VR_Device_L_Controller = IntPtr.Zero;
		public static IntPtr addr_VR_Device_R_Controller = IntPtr.Zero;


		private enum VR_Device
		{
			VIVE,
			Oculus,
			WMR,
			Index,
			Other
		}


		private static Volume.VolumeControl Vol = Volume.VolumeControl.Instance;
		/// <summary>
		/// Attach flags. Each becomes true once its OpenFileMapping handle is nonzero, and it
		/// decides whether a method reuses the stored address or tries to attach again. The WALK_
		/// and WALK_Mini_ sets are tracked apart even where they share one handle and address.
		/// </summary>
		private static bool WALK_Memory_Is_Open = false;
		private static bool WALK_Error_Code_Is_Open = false;
		private static bool WALK_STATUS_Is_Open = false;
		private static bool WALK_UserData_Is_Open = false;
		private static bool WALK_RENRITRO_Game_Protect_Is_Open = false;
		private static bool Walk_VR_Device_HMD_Is_Open = false;
		private static bool Walk_VR_Device_L_Controller_Is_Open = false;
		private static bool Walk_VR_Device_R_Controller_Is_Open = false;
		private static bool WALK_Mini_Memory_Is_Open = false;
		private static bool WALK_Mini_STATUS_Is_Open = false;
		private static bool WALK_Mini_GAME_Is_Open = false;
		private static bool WALK_Mini_UserData_Is_Open = false;
		private static bool WALK_Mini_SoftDog_Is_Open = false;
		private static bool WALK_Mini_RENRITRO_Game_Protect_Is_Open = false;
		private static bool Walk_Mini_VR_Device_HMD_Is_Open = false;
		private static bool Walk_Mini_VR_Device_L_Controller_Is_Open = false;
		private static bool Walk_Mini_VR_Device_R_Controller_Is_Open = false;
		/// <summary>
		/// Mapping handles that match the addresses above. A failed re-attach stores zero here, and
		/// the flag checks test this handle, not the view address.
		/// </summary>
		private static IntPtr handle_Control = IntPtr.Zero;
		private static IntPtr handle_Error_Code = IntPtr.Zero;
		public static IntPtr handle_Status = IntPtr.Zero;
		private static IntPtr handle_Control_Mini = IntPtr.Zero;
		public static IntPtr handle_Status_Mini = IntPtr.Zero;
		public static IntPtr handle_Game_Mini = IntPtr.Zero;
		public static IntPtr handle_Userdata = IntPtr.Zero;
		public static IntPtr handle_SoftDog = IntPtr.Zero;
		public static IntPtr handle_RENRITRO_Game_Protect = IntPtr.Zero;
		public static IntPtr handle_VR_Device_HMD = IntPtr.Zero;
		public static IntPtr handle_VR_Device_L_Controller = IntPtr.Zero;
		public static IntPtr handle_VR_Device_R_Controller = IntPtr.Zero;
		/// <summary>
		/// Upper bound for every command write. Text of mapLength bytes or more, terminator
		/// included, is not copied, and Map_Clear zeroes mapLength - 1 bytes.
		/// </summary>
		private static uint mapLength = 1024;

		/// <summary>
		/// Field order and types define the byte layout written to RENRITRO_Haptic_Config_Command.
		/// Reordering or retyping the fields changes what the reader sees.
		/// </summary>
		private struct haptic_config 
		{
			/// <summary>
			/// bool marshals as a 4-byte value here, so the five fields give Marshal.SizeOf a size
			/// of 20 bytes.
			/// </summary>
			public bool haptic_enable;
			public int haptic_controller_level;
			public int haptic_lateral_level;
			public int haptic_back_level;
			public int haptic_cruise_level;
		}

		/// <summary>
		/// command_index is overwritten by RENRITRO_Haptic_Control_Command_Send, so any value set
		/// by the caller is ignored.
		/// </summary>
		private struct haptic_control
		{
			/// <summary>
			/// Both fields are 4-byte ints, so the record written to the control block is 8 bytes.
			/// </summary>
			public int command_index;
			public int haptic_test_level;
		}
		/// <summary>
		/// Shared XmlDocument. Every config read or write reloads it from devicesConfigPath, so
		/// edits made on disk between calls are picked up.
		/// </summary>
		private static XmlDocument doc = new XmlDocument();

		/// <summary>
		/// Starts as the bare working directory, and the Open methods replace it with a full file
		/// path. Before that, loading a directory as XML throws, so the config getters return 0 and
		/// the setters return false.
		/// </summary>
		private static string devicesConfigPath = Environment.CurrentDirectory;

		/// <summary>
		/// Written by Interface_RENRITRO_Game_List_Init and read by the polling thread.
		/// renritro_game_start holds the answer from the latest poll.
		/// </summary>
		private static System.Data.DataTable renritro_game_list;
		private static Thread renritro_game_check_list_thread = null;
		private static bool renritro_game_start = false;

		/// <summary>
		/// OpenVR state set by Init. The controller-state and pose structs are reused as scratch
		/// space by every query below.
		/// </summary>
		private static CVRSystem cvrsystem;
		private static EVRInitError error;
		private static VRControllerState_t vrcontrollerstate;
		private static TrackedDevicePose_t trackeddevicepose;
		private static ETrackedPropertyError propertyError;
		#endregion

		#region 偏向性能提升功能
		/// <summary>
		/// Task.Delay(0) returns an already completed task, so the await continues at once and this
		/// wrapper, like the others, runs on the caller's thread. input is ignored here.
		/// </summary>
		public async Task<object> Interface_Haptic_USB_Exist_Get(object[] input)
		{
			await Task.Delay(0);
			return RENRITRO_Haptic_USB_Status_Get();
		}

		/// <summary>
		/// Reads the status flag from this instance's haptic memory block; input is ignored.
		/// </summary>
		public async Task<object> Interface_Haptic_Exist_Get(object[] input)
		{
			await Task.Delay(0);
			return RENRITRO_Haptic_Status_Get();
		}

		/// <summary>
		/// Expects five entries, each parsed from its ToString text: the enable flag as true or
		/// false, then four integer levels, for example {"True", 3, 2, 1, 0}.
		/// </summary>
		public async Task<object> Interface_Haptic_Config_Set(object[] input)
		{
			await Task.Delay(0);
			try
			{
				haptic_config hc;
				// bool.Parse accepts only true or false text, in any case. Any parse error,
				// missing entry or null element is caught and returns false, and in that case
				// nothing is sent.
				hc.haptic_enable = bool.Parse(input[0].ToString());
				hc.haptic_controller_level = int.Parse(input[1].ToString());
				hc.haptic_lateral_level = int.Parse(input[2].ToString());
				hc.haptic_back_level = int.Parse(input[3].ToString());
				hc.haptic_cruise_level = int.Parse(input[4].ToString());

				RENRITRO_Haptic_Config_Command_Send(hc);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Takes one integer level. The command_index left at zero by default(haptic_control) is
		/// replaced while sending.
		/// </summary>
		public async Task<object> Interface_Haptic_Control(object[] input)
		{
			await Task.Delay(0);
			try
			{
				haptic_control hc = default(haptic_control);
				hc.haptic_test_level = int.Parse(input[0].ToString());
				RENRITRO_Haptic_Control_Command_Send(hc);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns "-1" unless the driver DLL under the SteamVR folder exists. Any exception is
		/// swallowed, so the same "-1" comes back.
		/// </summary>
		public async Task<object> Interface_Get_InSteam_Version(object[] input)
		{
			await Task.Delay(0);
			string Version = "-1";
			try
			{
				// Get_SteamVR_Path can return a code such as "-3" instead of a folder. The joined
				// text then becomes a relative path starting with that code, which File.Exists
				// resolves against the working directory.
				string path = Get_SteamVR_Path() + "\\drivers\\00kat_insteam\\bin\\win64\\driver_00kat_insteam.dll";
				if (File.Exists(path))
				{
					FileVersionInfo ver = FileVersionInfo.GetVersionInfo(path);
					// FileVersion can be null when the file has no version resource, and that null
					// is returned as is.
					Version = ver.FileVersion;
				}
			}
			catch
			{
			}
			return Version;
		}
		#endregion

		#region 偏向显示组的功能
		/// <summary>
		/// True when any of the named mutexes probed by Runtime_Is_Running already exists in
		/// another process.
		/// </summary>
		public async Task<object> Interface_Runtime_Is_Running(object[] input)
		{
			await Task.Delay(0);
			return Runtime_Is_Running();
		}
		/// <summary>
		/// Returns 0 once the helper process has been launched; it does not wait for the helper to
		/// finish.
		/// </summary>
		public async Task<object> Interface_Active_Window_By_Process_Name(object[] input)
		{
			await Task.Delay(0);
			Active_Window_By_Process_Name(input[0].ToString());
			return 0;
		}
		public async Task<object> Interface_Dll_Check(object[] input)
		{
			await Task.Delay(0);
			return Dll_Check();
		}
		/// <summary>
		/// Returns 1, 2 or 0 as decided in Get_VR_Type.
		/// </summary>
		public async Task<object> Interface_Get_VR_Type(object[] input)
		{
			await Task.Delay(0);
			return Get_VR_Type();
		}
		public async Task<object> Interface_Get_RENRITRO_Type(object[] input)
		{
			await Task.Delay(0);
			return Get_RENRITRO_Type();
		}
        /// <summary>
        /// A ping that fails returns -1. An exception from Ping.Send, such as one for an
        /// unresolvable host, is not caught and faults the returned task.
        /// </summary>
        public async Task<object> Interface_Get_Ping_From_Ip(object[] input)
        {
            await Task.Delay(0);
            return Get_Ping(input[0].ToString());
        }
		/// <summary>
		/// Replaces the game list with input[1..len], where len = input[0], and starts the polling
		/// thread on the first call; it reads the shared list field. A len of 0 or less returns -1
		/// and leaves the earlier list and thread untouched.
		/// </summary>
		public async Task<object> Interface_RENRITRO_Game_List_Init(object[] input)
		{
			await Task.Delay(0);
			// A non-numeric count throws here and faults the task before the list is touched.
			// Entries past input[len] are ignored, and missing ones throw only after the new table
			// has been assigned.
			int len = int.Parse(input[0].ToString());
			if(len <= 0)
			{
				return -1;
			}

			// The new table is assigned to the shared field before its rows are added.
			renritro_game_list = new System.Data.DataTable();
			renritro_game_list.Columns.Add("process_name", typeof(string));
			for (int i = 0; i < len; i++)
			{
				// Entries are stored through ToString, so a boxed number becomes its text. The
				// poller trims trailing whitespace from each name before looking it up.
				renritro_game_list.Rows.Add(input[i + 1].ToString());
			}

			if (renritro_game_check_list_thread == null)
			{
				renritro_game_check_list_thread = new Thread(thread_game_check);
				renritro_game_check_list_thread.Start();
			}

			return len;
		}
		/// <summary>
		/// Returns the poller's latest result, which can be up to one 3-second interval old. It is
		/// false before the first pass, or if no list was ever set.
		/// </summary>
		public async Task<object> Interface_RENRITRO_Game_Check(object[] input)
		{
			await Task.Delay(0);
			return renritro_game_start;
		}
		/// <summary>
		/// Hashes the Ethernet MAC followed by the processor ID. Interface_Get_Machine_Code hashes
		/// them in the reverse order, so the two codes come from different input text.
		/// </summary>
		public async Task<object> Interface_Get_RENRITRO_Machine_Code(object[] input)
		{
			await Task.Delay(0);
			return GetMD5(GetEthernetMacAddress() + GetCPUSerialNumber());
		}
		public async Task<object> Interface_Get_Machine_Code(object[] input)
		{
			await Task.Delay(0);
			return GetMD5(GetCPUSerialNumber() + GetEthernetMacAddress());
		}
		/// <summary>
		/// Returns the first disk's serial, empty text on a WMI error, or null when the property is
		/// null.
		/// </summary>
		public async Task<object> Interface_GetDiskSerialNumber(object[] input)
		{
			await Task.Delay(0);
			return GetDiskSerialNumber();
		}
		public async Task<object> Interface_GetCPUSerialNumber(object[] input)
		{
			await Task.Delay(0);
			return GetCPUSerialNumber();
		}
		public async Task<object> Interface_GetMotherboardlNumber(object[] input)
		{
			await Task.Delay(0);
			return GetMotherboardNumber();
		}
		public async Task<object> Interface_GetEthernetMacAddress(object[] input)
		{
			await Task.Delay(0);
			return GetEthernetMacAddress();
		}
		public async Task<object> Interface_Vol_Value_Get(object[] input)
		{
			await Task.Delay(0);
			return Vol_Value_Get();
		}
		/// <summary>
		/// The cast unboxes input[0] directly, so it must be a boxed int. A long, double or string
		/// throws InvalidCastException, unlike the wrappers that use int.Parse.
		/// </summary>
		public async Task<object> Interface_Vol_Value_Set(object[] input)
		{
			await Task.Delay(0);
			Vol_Value_Set((int)input[0]);
			return 0;
		}
		public async Task<object> Interface_Vol_Mute_Get(object[] input)
		{
			await Task.Delay(0);
			return Vol_Mute_Get();
		}
		/// <summary>
		/// Same direct unboxing as the volume setter, so input[0] must be a boxed bool.
		/// </summary>
		public async Task<object> Interface_Vol_Mute_Set(object[] input)
		{
			await Task.Delay(0);
			Vol_Mute_Set((bool)input[0]);
			return 0;
		}
		#endregion

		#region 偏向遊戲組的功能
		/// <summary>
		/// input follows the layout of WALK_Mini_Runtime_Open: mode, extra-argument count, then
		/// that many arguments.
		/// </summary>
		public async Task<object> Interface_WALK_Mini_Runtime_Open(object[] input)
		{
			await Task.Delay(0);
			WALK_Mini_Runtime_Open(input);
			return 0;
		}
		/// <summary>
		/// input[0] is the count of names and input[1..count] are the process names. The helper's
		/// bool result is discarded and 0 is returned.
		/// </summary>
		public async Task<object> Interface_WALK_Mini_Runtime_RENRITRO_Game_ReLoad(object[] input)
		{
			await Task.Delay(0);
			WALK_Mini_Runtime_RENRITRO_Game_ReLoad(input);
			return 0;
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Close(object[] input)
		{
			await Task.Delay(0);
			WALK_Mini_Runtime_Close();
			return 0;
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Is_Open(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Is_Open();
		}
		public async Task<object> Interface_Get_WALK_Mini_Runtime_SoftDog_Status(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_SoftDog_Check();
		}
		public async Task<object> Interface_Get_WALK_Mini_Runtime_Userdata(object[] input)
		{
			await Task.Delay(0);
			return Get_WALK_Mini_Runtime_Userdata();
		}
		public async Task<object> Interface_Get_WALK_Mini_Runtime_Status(object[] input)
		{
			await Task.Delay(0);
			return Get_WALK_Mini_Runtime_Status();
		}
		public async Task<object> Interface_Get_WALK_Mini_SteamVR_Status(object[] input)
		{
			await Task.Delay(0);
			return Get_WALK_Mini_SteamVR_Status();
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Calibration(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Calibration();
		}
		/// <summary>
		/// The level is parsed from text and written to the CCS attribute of the config file, and
		/// only then is the runtime signalled.
		/// </summary>
		public async Task<object> Interface_WALK_Mini_Runtime_CCS_Update(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_CCS_Update(int.Parse(input[0].ToString()));
		}
		/// <summary>
		/// Converts the double result to text, so a stored 1 comes back as "1".
		/// </summary>
		public async Task<object> Interface_WALK_Mini_Runtime_Get_CCS_Status(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Get_CCS_Status().ToString();
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Back_Update(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Back_Update(int.Parse(input[0].ToString()));
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Get_Back_Status(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Get_Back_Status().ToString();
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Lateral_Update(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Lateral_Update(int.Parse(input[0].ToString()));
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Get_Lateral_Status(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Get_Lateral_Status().ToString();
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Step_Update(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Step_Update(int.Parse(input[0].ToString()));
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Get_Step_Status(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Get_Step_Status().ToString();
		}
		/// <summary>
		/// Accepts only 1 to 3 inclusive, and the value is stored with an offset; see
		/// WALK_Mini_Runtime_Speed_Update.
		/// </summary>
		public async Task<object> Interface_WALK_Mini_Runtime_Speed_Update(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Speed_Update(double.Parse(input[0].ToString()));
		}
		/// <summary>
		/// Formats with one decimal: a stored 14.5 gives 2.5, returned as "2.5". ToString uses the
		/// current culture, so the decimal mark can be a comma.
		/// </summary>
		public async Task<object> Interface_WALK_Mini_Runtime_Get_Speed_K(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Get_Speed_K().ToString("0.0");
		}
		/// <summary>
		/// Stores speed_k unchanged in the same Speed attribute that the offset pair uses. A value
		/// written here and read through Get_Speed_K therefore appears 12 lower.
		/// </summary>
		public async Task<object> Interface_WALK_Mini_Runtime_Speed_Update_New(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Speed_Update_New(double.Parse(input[0].ToString()));
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Get_Speed_K_New(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Get_Speed_K_New().ToString("0.0");
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Game_Start(object[] input)
		{
			await Task.Delay(0);
			// Both values are unboxed with (int) casts, so they must arrive as boxed ints.
			// Interface_WALK_Runtime_Start parses text instead.
			return WALK_Mini_Runtime_Game_Start((int)input[0], (int)input[1]);
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Game_Stop(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Game_Stop();
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Get_VR_Device_HMD(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Get_VR_Device_HMD();
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Get_VR_Device_L_Controller(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Get_VR_Device_L_Controller();
		}
		public async Task<object> Interface_WALK_Mini_Runtime_Get_VR_Device_R_Controller(object[] input)
		{
			await Task.Delay(0);
			return WALK_Mini_Runtime_Get_VR_Device_R_Controller();
		}

		/// <summary>
		/// Same input layout as the Mini open: mode, count, then the arguments.
		/// </summary>
		public async Task<object> Interface_WALK_Runtime_Open(object[] input)
		{
			await Task.Delay(0);
			WALK_Runtime_Open(input);
			return 0;
		}
		public async Task<object> Interface_WALK_Runtime_RENRITRO_Game_ReLoad(object[] input)
		{
			await Task.Delay(0);
			WALK_Runtime_RENRITRO_Game_ReLoad(input);
			return 0;
		}
		public async Task<object> Interface_WALK_Runtime_Close(object[] input)
		{
			await Task.Delay(0);
			WALK_Runtime_Close();
			return 0;
		}
		public async Task<object> Interface_WALK_Runtime_Is_Open(object[] input)
		{
			await Task.Delay(0);
			return WALK_Runtime_Is_Open();
		}
		public async Task<object> Interface_Get_WALK_Runtime_Userdata(object[] input)
		{
			await Task.Delay(0);
			return Get_WALK_Runtime_Userdata();
		}
		public async Task<object> Interface_Get_WALK_Runtime_Error_Code(object[] input)
		{
			await Task.Delay(0);
			return Get_WALK_Runtime_Error_Code();
		}
		public async Task<object> Interface_Get_WALK_Runtime_Status(object[] input)
		{
			await Task.Delay(0);
			return Get_WALK_Runtime_Status();
		}
		public async Task<object> Interface_Get_WALK_SteamVR_Status(object[] input)
		{
			await Task.Delay(0);
			return Get_WALK_SteamVR_Status();
		}
		/// <summary>
		/// Parses both mode values from their ToString text, so strings and any boxed integer type
		/// are accepted.
		/// </summary>
		public async Task<object> Interface_WALK_Runtime_Start(object[] input)
		{
			await Task.Delay(0);
			return WALK_Runtime_Start(int.Parse(input[0].ToString()), int.Parse(input[1].ToString()));
		}
		public async Task<object> Interface_WALK_Runtime_Stop(object[] input)
		{
			await Task.Delay(0);
			return WALK_Runtime_Stop();
		}
		public async Task<object> Interface_WALK_Runtime_Show(object[] input)
		{
			await Task.Delay(0);
			return WALK_Runtime_Show();
		}
		public async Task<object> Interface_WALK_Runtime_Hide(object[] input)
		{
			await Task.Delay(0);
			return WALK_Runtime_Hide();
		}

		public async Task<object> Interface_WALK_Runtime_Calibration(object[] input)
		{
			await Task.Delay(0);
			return WALK_Runtime_Calibration();
		}

		public async Task<object> Interface_WALK_Runtime_Stationary(object[] input)
		{
			await Task.Delay(0);
			return WALK_Runtime_Stationary();
		}
		public async Task<object> Interface_WALK_Runtime_Get_VR_Device_HMD(object[] input)
		{
			await Task.Delay(0);
			return WALK_Runtime_Get_VR_Device_HMD();
		}
		public async Task<object> Interface_WALK_Runtime_Get_VR_Device_L_Controller(object[] input)
		{
			await Task.Delay(0);
			return WALK_Runtime_Get_VR_Device_L_Controller();
		}
		public async Task<object> Interface_WALK_Runtime_Get_VR_Device_R_Controller(object[] input)
		{
			await Task.Delay(0);
			return WALK_Runtime_Get_VR_Device_R_Controller();
		}


		/// <summary>
		/// Returns 0 at once; the SteamVR launch is handed to the shell and not awaited.
		/// </summary>
		public async Task<object> Interface_SteamVR_Open(object[] input)
		{
			await Task.Delay(0);
			SteamVR_Open();
			return 0;
		}

		public async Task<object> Interface_SteamVR_Close(object[] input)
		{
			await Task.Delay(0);
			SteamVR_Close();
			return 0;
		}
		#endregion

		#region 偏向商店组的功能
		/// <summary>
		/// Returns the card serial in hex, or "-1"; see IC_Card_Read.
		/// </summary>
		public async Task<object> Interface_Read_IC_Card(object[] input)
		{
			await Task.Delay(0);
			return IC_Card_Read();
		}

		public async Task<object> Interface_Check_Steam_Setup(object[] input)
		{
			await Task.Delay(0);
			return check_steam_setup();
		}

		public async Task<object> Interface_Check_Steam_Login(object[] input)
		{
			await Task.Delay(0);
			return check_steam_login();
		}

		/// <summary>
		/// input[0] is the Steam app id, which is used as a registry subkey name.
		/// </summary>
		public async Task<object> Interface_Check_Steam_Game_Setup(object[] input)
		{
			await Task.Delay(0);
			return check_steam_game_by_id(input[0].ToString());
		}

		/// <summary>
		/// input[0] selects the launch form: 0 gives a plain run, and any other value gives the VR
		/// launch URL. input[1] is the app id.
		/// </summary>
		public async Task<object> Interface_Start_Steam_Game(object[] input)
		{
			await Task.Delay(0);
			start_steam_game(int.Parse(input[0].ToString()), input[1].ToString());
			return 0;
		}

		public async Task<object> Interface_Start_Steam_Game_Shop(object[] input)
		{
			await Task.Delay(0);
			start_steam_game_shop(input[0].ToString());
			return 0;
		}
		#endregion

		#region 偏向动感组的功能
		/// <summary>
		/// input[0] is the platform type passed to SetPlatformType; the result is 0 or -1.
		/// </summary>
		public async Task<object> Interface_Speed_Init(object[] input)
		{
			await Task.Delay(0);
			return Speed_Init(int.Parse(input[0].ToString()));
		}
		public async Task<object> Interface_Speed_Close(object[] input)
		{
			await Task.Delay(0);
			Speed_Close();
			return 0;
		}
		public async Task<object> Interface_Speed_Update(object[] input)
		{
			await Task.Delay(0);
			return Speed_Update();
		}
		#endregion
		
		#region 体感器函数
		/// <summary>
		/// Reads the block through Map_Read as a bool and unboxes the result, so the value depends
		/// on what the haptic side last wrote there.
		/// </summary>
		private bool RENRITRO_Haptic_Status_Get()
		{
			return (bool)RENRITRO_Haptic_Memory.Map_Read(typeof(bool));
		}

		private void RENRITRO_Haptic_Config_Command_Send(haptic_config config)
		{
			// Marshal.SizeOf gives the unmanaged size, 20 bytes for haptic_config, and that length
			// is passed to Map_Write.
			int len = Marshal.SizeOf(config);

			RENRITRO_Haptic_Config_Command.Map_Write(config, len);
		}

		private void RENRITRO_Haptic_Control_Command_Send(haptic_control control)
		{
			// Incremented before the struct is stamped, so the sequence starts at 1. In the
			// default unchecked context it wraps to int.MinValue after int.MaxValue.
			haptic_control_command_index++;
			int len = Marshal.SizeOf(control);
			control.command_index = haptic_control_command_index;

			RENRITRO_Haptic_Control_Command.Map_Write(control, len);
		}
		#endregion


		#region 系统相关函数
		/// <summary>
		/// Probes the named mutexes in the order WALK_Mini_Industry, WALK_Mini, WALK_Developer,
		/// WALK. It returns true at the first name that another process already holds.
		/// </summary>
		public static bool Runtime_Is_Running()
		{
			bool ret;
			// createdNew (ret) is false only when a mutex with that name already exists.
			// initiallyOwned is false, so no ownership is taken, and Dispose closes this handle at
			// once so the probe does not leave the name held.
			System.Threading.Mutex mutex_industry = new System.Threading.Mutex(false, "WALK_Mini_Industry", out ret);
			mutex_industry.Dispose();
			if (!ret)
			{
				return true;
			}
			System.Threading.Mutex mutex_steam = new System.Threading.Mutex(false, "WALK_Mini", out ret);
			mutex_steam.Dispose();
			if (!ret)
			{
				return true;
			}
			System.Threading.Mutex mutex_developer_oculus = new System.Threading.Mutex(false, "WALK_Developer", out ret);
			mutex_developer_oculus.Dispose();
			if (!ret)
			{
				return true;
			}
			System.Threading.Mutex mutex_developer_wmr = new System.Threading.Mutex(false, "WALK_Developer", out ret);
			mutex_developer_wmr.Dispose();
			if (!ret)
			{
				return true;
			}
			System.Threading.Mutex mutex = new System.Threading.Mutex(false, "WALK", out ret);
			mutex.Dispose();
			if (!ret)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Copies byteSrc.Length bytes to dst with no bounds check. Callers invoke it only when the
		/// length is below mapLength.
		/// </summary>
		private static unsafe void Copy(byte[] byteSrc, IntPtr dst)
		{
			int len = byteSrc.Length;
			// fixed pins the managed array, so the source pointer stays valid while the bytes are
			// copied one at a time.
			fixed (byte* p_src = byteSrc)
			{
				byte* p_dst = (byte*)dst;
				byte* p_temp = p_src;
				for (int i = 0; i < len; i++)
				{
					*p_dst = *p_temp;
					p_dst++;
					p_temp++;
				}
			}
		}

		/// <summary>
		/// Copies bytes from src up to and including the first zero byte, at most dst.Length of
		/// them. Callers pass 100-byte buffers and strip the unused zero tail with TrimEnd('\0').
		/// </summary>
		private static unsafe void byteCopy(byte[] dst, IntPtr src)
		{
			fixed (byte* pDst = dst)
			{
				byte* pT = pDst;
				byte* pS = (byte*)src;
				byte c;
				// Each byte is stored before the test, so the terminating zero is copied too. For
				// "ABCD\0" the loop copies five bytes and then stops.
				do
				{
					*pT++ = c = *pS++;
				} while (c != 0 && pT < pDst + dst.Length);
			}
		}

		/// <summary>
		/// Writes mapLength - 1 = 1023 zero bytes starting at addr. No bytes of an earlier, longer
		/// command remain after the new text that follows.
		/// </summary>
		private static void Map_Clear(IntPtr addr)
		{
			byte[] byteSrc = new byte[mapLength - 1];
			if (byteSrc.Length < mapLength)
			{
				Copy(byteSrc, addr);
			}
		}

		/// <summary>
		/// Native pointers from the motion platform DLL. Speed_Init sets both, and Speed_Close and
		/// Speed_Update use them, so Speed_Init must succeed first.
		/// </summary>
		private static IntPtr pMDBoxClient;
		private static IntPtr CMDBoxPlatform;
		[DllImport("RenritroMDBoxForPCARS.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr OpenMDBoxClient(string mboxIpAddr, int mboxPort, int localPort);

		[DllImport("RenritroMDBoxForPCARS.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CloseMDBoxClient(IntPtr pMDBoxClient);

		[DllImport("RenritroMDBoxForPCARS.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CreateMDBoxPlatform(IntPtr pMDBoxClient);

		[DllImport("RenritroMDBoxForPCARS.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CloseMDBoxPlatform(IntPtr CMDBoxPlatform);

		[DllImport("RenritroMDBoxForPCARS.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int SetPlatformType(IntPtr CMDBoxPlatform,int type);

		[DllImport("RenritroMDBoxForPCARS.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int UpdateMDBoxInitCode(IntPtr CMDBoxPlatform);

		private static int Speed_Init(int type)
		{
			try
			{
				// Opens the client on the broadcast address with fixed ports. A zero pointer means
				// no client was created, and -1 is returned.
				pMDBoxClient = OpenMDBoxClient("255.255.255.255", 7408, 8401);
				if (pMDBoxClient == IntPtr.Zero)
				{
					return -1;
				}
				CMDBoxPlatform = CreateMDBoxPlatform(pMDBoxClient);
				if (CMDBoxPlatform == IntPtr.Zero)
				{
					return -1;
				}
				// The return value of SetPlatformType is ignored, and success is reported once
				// both pointers are nonzero. A missing DLL or entry point throws into the catch,
				// which also gives -1.
				SetPlatformType(CMDBoxPlatform, type);
				return 0;
			}
			catch
			{
				return -1;
			}
			
		}

		/// <summary>
		/// Closes the client before the platform created from it. Both static pointers keep their
		/// old values afterwards.
		/// </summary>
		private static void Speed_Close()
		{
			CloseMDBoxClient(pMDBoxClient);
			CloseMDBoxPlatform(CMDBoxPlatform);
		}

		/// <summary>
		/// Only -1 from the native call counts as failure; any other code is reported as 0.
		/// </summary>
		private static int Speed_Update()
		{
			if (UpdateMDBoxInitCode(CMDBoxPlatform) == -1)
				return -1;

			return 0;
		}

		/// <summary>
		/// Requires five runtime DLLs in the system folder. The first missing one returns false,
		/// and the remaining files are not checked.
		/// </summary>
		private static bool Dll_Check()
		{
			string dll_file = null;
			dll_file = Environment.GetFolderPath(System.Environment.SpecialFolder.System) + "\\msvcp120d.dll";
			if (!File.Exists(dll_file))
			{
				return false;
			}

			dll_file = Environment.GetFolderPath(System.Environment.SpecialFolder.System) + "\\msvcp140d.dll";
			if (!File.Exists(dll_file))
			{
				return false;
			}

			dll_file = Environment.GetFolderPath(System.Environment.SpecialFolder.System) + "\\msvcr120d.dll";
			if (!File.Exists(dll_file))
			{
				return false;
			}

			dll_file = Environment.GetFolderPath(System.Environment.SpecialFolder.System) + "\\ucrtbased.dll";
			if (!File.Exists(dll_file))
			{
				return false;
			}

			dll_file = Environment.GetFolderPath(System.Environment.SpecialFolder.System) + "\\vcruntime140d.dll";
			if (!File.Exists(dll_file))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Scans the PnP list for one fixed vendor and product ID pair; the first match returns
		/// true.
		/// </summary>
		private static bool RENRITRO_Haptic_USB_Status_Get()
		{
			usb_list_info = USB.AllPnPEntities;
			foreach (PnPEntityInfo i in usb_list_info)
			{
				if (i.VendorID == 0xC4F4 && i.ProductID == 0x8F26)
				{
					return true;
				}
			}

			return false;
		}
        #endregion
        #region VR设备
        /// <summary>
        /// Returns 1 when a PnP device name equals one of three listed strings, 2 when a monitor
        /// reports the listed string, and 0 otherwise. The PnP test runs first, so 1 wins when both
        /// hold.
        /// </summary>
        private static int Get_VR_Type()
        {
            usb_list_info = USB.AllPnPEntities;
            foreach (PnPEntityInfo i in usb_list_info)
            {
                // The try absorbs the NullReferenceException from a device whose Name is null, so
                // such entries are skipped.
                try
                {
                    if (i.Name.Equals("Rift Sensor") || i.Name.Equals("Rift Audio") || i.Name.Equals("Rift S"))
                    {
                        return 1;
                    }
                }
                catch
                {
                }
            }

            bool ret = false;
            // EnumDisplayDevices returns false past the last adapter, which ends the loop. Each
            // call fills lpDisplayDevice for adapter number id.
            for (int id = 0; EnumDisplayDevices(null, id, ref lpDisplayDevice, 0); id++)
            {
                try
                {
                    // Passing the adapter's name with index 0 asks for the first monitor on that
                    // adapter. Trim drops surrounding whitespace before the exact, case-sensitive
                    // comparison.
                    EnumDisplayDevices(lpDisplayDevice.DeviceName, 0, ref monitor_name, 0);
                    if (monitor_name.DeviceString.Trim().Equals("Mixed Reality headset"))
                    {
                        ret = true;
                    }
                }
                catch
                {
                }
            }

            if (ret)
            {
                return 2;
            }

            return 0;
        }
        private static VR_Device Get_VR_HMD_Device(ref string Prop_ControllerType_String, ref string Prop_ModelNumber_String)
        {
            return VR_Device.Other;
        }
        private static VR_Device Get_VR_Controller_Device(bool isLeft, ref string Prop_ControllerType_String, ref string Prop_ModelNumber_String)
        {
            return VR_Device.Other;
        }
		/// <summary>
		/// Returns 0 when the first fixed ID pair is absent, 1 when it is present alone, and 2 when
		/// the second pair is also present. The second pair alone still gives 0.
		/// </summary>
		private static int Get_RENRITRO_Type()
        {
            usb_list_info = USB.AllPnPEntities;
            foreach (PnPEntityInfo i in usb_list_info)
            {
                if (i.VendorID == 0x0451 && i.ProductID == 0x16B4)
                {
                    foreach (PnPEntityInfo i2 in usb_list_info)
                    {
                        if (i2.VendorID == 0x0451 && i2.ProductID == 0x1608)
                        {
                            return 2;
                        }
                    }
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// Trailing whitespace is trimmed from the host. RoundtripTime is in milliseconds, so a 12
        /// ms reply returns 12.
        /// </summary>
        private static int Get_Ping(string ip)
        {
            int ret;
            Ping pingSender = new Ping();
            string pingip = ip.TrimEnd();
            var reply = pingSender.Send(pingip);
            if (reply.Status == IPStatus.Success)
            {
                ret = (int)reply.RoundtripTime;
            }
            else
            {
                ret = -1;
            }
            return ret;
        }
        #endregion
        #region KAT游戏检测

        /// <summary>
        /// Runs forever on its own thread. Every 3 seconds it checks whether any listed name has a
        /// running process and stores the answer in renritro_game_start.
        /// </summary>
        private static void thread_game_check()
        {
            while (true)
            {
                Thread.Sleep(3000);
                bool par_game_start = false;
                // One list for the whole poll, so a list replaced meanwhile is read next time.
                System.Data.DataTable list = renritro_game_list;
                for (int i = 0; i < list.Rows.Count; i++)
                {
                    // GetProcessesByName matches the process name without its .exe extension.
                    // Trailing spaces in the list entry are trimmed first.
                    Process[] processes = Process.GetProcessesByName(list.Rows[i]["process_name"].ToString().TrimEnd());
                    if (processes.Length != 0)
                    {
                        // One running match is enough, so the scan stops early.
                        par_game_start = true;
                        break;
                    }
                }
                renritro_game_start = par_game_start;
            }
            
        }
        #endregion
        #region KAT活动窗口置顶
        /// <summary>
        /// Starts Active_Control.exe from the working directory with the process name as one quoted
        /// argument. The helper does the window work, and this method does not wait for it.
        /// </summary>
        private static void Active_Window_By_Process_Name(string Process_Name)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = Environment.CurrentDirectory + "\\Active_Control.exe";
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            // TrimEnd with an empty array trims trailing whitespace. Inner quotes become \", so a
            // name like a"b reaches the helper as the single argument "a\"b".
            startInfo.Arguments = "\"" + Process_Name.TrimEnd(new char[] { }).Replace("\"", "\\\"") + "\"";
            Process process = new Process();
            process.StartInfo = startInfo;
            process.Start();
        }
        #endregion
        #region Steam游戏
        private static void start_steam_game(int launch_mode, string game_id)
        {
            if (launch_mode == 0)
            {
                Process.Start("explorer.exe", "steam://rungameid/" + game_id);
            }
            else
            {
                Process.Start("explorer.exe", "steam://launch/" + game_id + "/Vr");
            }
        }
        private static void start_steam_game_shop(string game_id)
        {
            Process.Start("explorer.exe", "steam://store/" + game_id);
        }
        #endregion
        #region Steam检测
        /// <summary>
        /// Every Steam check reads under HKEY_CURRENT_USER, so the results apply to the signed-in
        /// Windows user.
        /// </summary>
        private static RegistryKey steamKey = Registry.CurrentUser;
        private static bool check_steam_setup()
        {
            try
            {
                // A missing key makes OpenSubKey return null, the chained call throws, and the
                // catch turns that into false. A missing value gives null, and File.Exists(null)
                // is false.
                string steam_exe_path = (string)steamKey.OpenSubKey(@"SOFTWARE\Valve\Steam", false).GetValue("SteamExe");
                if (File.Exists(steam_exe_path))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        private static bool check_steam_login()
        {
            // There is no try here: a missing ActiveProcess key or a non-int ActiveUser throws and
            // faults the calling task. An ActiveUser of 0 returns false, and any other integer
            // returns true.
            if ((int)steamKey.OpenSubKey(@"SOFTWARE\Valve\Steam\ActiveProcess", false).GetValue("ActiveUser") == 0)
            {
                return false;
            }
            return true;
        }

        private static bool check_steam_game_by_id(string gameId)
        {
            try
            {
                // The subkey name is the app id. A missing key or value throws into the catch and
                // gives false, an Installed of 0 gives false, and any other integer gives true.
                if ((int)steamKey.OpenSubKey(@"SOFTWARE\Valve\Steam\Apps\" + gameId, false).GetValue("Installed") == 0)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region IC读写相关操作
        /// <summary>
        /// Returns the card serial as uppercase hex without leading zeros, for example 0x00AB12CD
        /// gives "AB12CD". Any failed step, or a card that fails Check_RENRITRO_IC_Card, gives
        /// "-1". The steps must run in this order: reset, request, anticollision (which yields the
        /// serial), then select before authentication.
        /// </summary>
        private static string IC_Card_Read()
        {
            // status stays 1 only if every step passes. Any failure sets it to -1, which is
            // returned as text.
            int status = 1;   //执仃状态

            // rf_exit runs after all branches, including when rf_init gave 0 or less.
            int icdev = Commmon.rf_init(100, 0);    //通讯初始化
            ushort TagType = 0; //卡片类型

            UInt32 c_snr = 0;   //卡片序列号
            byte Size = 0;  //卡片容量代码

            if (icdev > 0)      //接收版接收连接成功
            {
                if (IC.rf_reset(icdev, 3) == 0)    //RF射频功能复位
                {
                    if (IC.rf_request(icdev, 1, out TagType) == 0)     //寻卡
                    {
                        if (IC.rf_anticoll(icdev, 0, out c_snr) == 0)   //防冲撞，幄取卡号
                        {
                            // The result of rf_select is not checked, so the card check that
                            // follows decides success.
                            IC.rf_select(icdev, c_snr, out Size);   //选卡，选呄当剝卡进行倄

                            // A passing check calls rf_beep. A failing one makes the method return
                            // "-1" even though a serial was read.
                            if (Check_RENRITRO_IC_Card(icdev))
                            {
                                Commmon.rf_beep(icdev, 50);   //驱动蜂鸣器
                            }
                            else
                            {
                                status = -1;
                            }
                        }
                        else
                        {
                            status = -1;
                        }
                    }
                    else
                    {
                        status = -1;
                    }
                }
                else
                {
                    status = -1;
                }
            }
            else
            {
                status = -1;
            }
            Commmon.rf_exit(icdev);

            if (status == 1)
            {
                return c_snr.ToString("X");
            }
            return status.ToString();
        }

        /// <summary>
        /// Loads a fixed 12-character key, authenticates, reads block 5 and compares its text form
        /// with a fixed 32-character string. Every failed step returns false.
        /// </summary>
        private static bool Check_RENRITRO_IC_Card(int icdev)
        {
            byte[] key_0 = new byte[7];
            // a_hex fills key_0 from the 12 characters of key text, and key_0 is then loaded into
            // key slot 0.
            Commmon.a_hex(Encoding.ASCII.GetBytes("FFFFFFFFFFFF"), key_0, 12);

            if (Commmon.rf_load_key(icdev, 0, 1, key_0) == 0)
            {
                if (IC.rf_authentication(icdev, 0, 1) == 0)
                {
                    int i = 0;
                    byte[] buffer = new byte[16];
                    byte[] buffer_p = new byte[32];
                    for (i = 0; i < 16; i++)
                    {
                        buffer[i] = 0x00;
                    }
                    for (i = 0; i < 32; i++)
                    {
                        buffer_p[i] = 0x00;
                    }
                    // Block 5 is read into 16 bytes, and hex_a writes their text form into the
                    // 32-byte buffer_p for the ASCII comparison. A mismatch falls through to the
                    // final false.
                    if (IC.rf_read(icdev, 5, buffer) == 0)
                    {
                        Commmon.hex_a(buffer, buffer_p, 16);

                        if (Encoding.ASCII.GetString(buffer_p).Equals("01000011011010000110010101101110"))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns "-3" when either helper exe is missing from the working directory, "-1" when the
        /// first helper prints 0, and "-2" when the second exits with -2. Otherwise it returns the
        /// second helper's trimmed output.
        /// </summary>
        private static string Get_SteamVR_Path()
        {
            string ret = "";
            if (!File.Exists(Environment.CurrentDirectory + "\\IsSteamVRInstalled.exe") || !File.Exists(Environment.CurrentDirectory + "\\SteamVR_Path.exe"))
            {
                ret = "-3";
                return ret;
            }
            Process isInstalledProcess = new Process()
            {
                StartInfo = new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    FileName = Environment.CurrentDirectory + "\\IsSteamVRInstalled.exe",
                    RedirectStandardOutput = true,
                    UseShellExecute = false
                }
            };
            // Both helpers run hidden with redirected output, one after the other, and each is
            // waited on before its output is examined.
            isInstalledProcess.Start();
            StreamReader read = isInstalledProcess.StandardOutput;
            isInstalledProcess.WaitForExit();
            if (read.ReadToEnd().TrimEnd().Equals("0"))
            {
                return "-1";
            }
            Process process = new Process()
            {
                StartInfo = new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    FileName = Environment.CurrentDirectory + "\\SteamVR_Path.exe",
                    RedirectStandardOutput = true,
                    UseShellExecute = false
                }
            };
            process.Start();
            read = process.StandardOutput;
            process.WaitForExit();
            if (process.ExitCode == -2)
            {
                return "-2";
            }
            ret = read.ReadToEnd().TrimEnd();
            return ret;
        }
        #endregion
        #region SteamVR操作
        private static void SteamVR_Open()
        {
            Process.Start("explorer.exe", "steam://rungameid/250820");
        }

        /// <summary>
        /// Kills every process whose name exactly matches one of five names. The comparison is
        /// case-sensitive, and Kill does not wait for the process to exit.
        /// </summary>
        private static void SteamVR_Close()
        {
            Process[] procs = Process.GetProcesses();
            foreach (Process proc in procs)
            {
                if (proc.ProcessName.Equals("vrmonitor") || proc.ProcessName.Equals("vrserver") || proc.ProcessName.Equals("vrdashboard") || proc.ProcessName.Equals("vrcompositor") || proc.ProcessName.Equals("steamtours"))
                {
                    proc.Kill();
                }
            }
        }
        
        /// <summary>
        /// Starts an OpenVR session as a background application and stores the system interface. A
        /// null result returns false, and error holds the reason.
        /// </summary>
        private static bool Init()
        {
            cvrsystem = Valve.VR.OpenVR.Init(ref error, Valve.VR.EVRApplicationType.VRApplication_Background);
            if (cvrsystem == null)
            {
                return false;
            }
			return true;
		}

		private static bool Get_SteamVR_HMD()
        {
            try
            {
                // Uses the HMD-class index from Get_TrackedDevice_Id, and only a Running_OK
                // tracking result counts as present. If Init has not set cvrsystem, the
                // NullReferenceException lands in the catch and false comes back.
                cvrsystem.GetControllerStateWithPose(ETrackingUniverseOrigin.TrackingUniverseRawAndUncalibrated, Get_TrackedDevice_Id(ETrackedDeviceClass.HMD), ref vrcontrollerstate, (uint)System.Runtime.InteropServices.Marshal.SizeOf(vrcontrollerstate), ref trackeddevicepose);
                if (trackeddevicepose.eTrackingResult != ETrackingResult.Running_OK)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static float Get_SteamVR_Left_Controller()
        {
            try
            {
                // Index 0 also means that no controller was found, because Get_Controller_Id
                // starts from 0.
                if (Get_Controller_Id(ETrackedControllerRole.LeftHand) == 0)
                {
                    return 0;
                }

                cvrsystem.GetControllerStateWithPose(ETrackingUniverseOrigin.TrackingUniverseRawAndUncalibrated, cvrsystem.GetTrackedDeviceIndexForControllerRole(ETrackedControllerRole.LeftHand), ref vrcontrollerstate, (uint)System.Runtime.InteropServices.Marshal.SizeOf(vrcontrollerstate), ref trackeddevicepose);
                if (trackeddevicepose.eTrackingResult != ETrackingResult.Running_OK)
                {
                    return 0;
                }
                // Returns the battery property as reported. Any property error is left in
                // propertyError and is not examined.
                return cvrsystem.GetFloatTrackedDeviceProperty(Get_Controller_Id(ETrackedControllerRole.LeftHand), ETrackedDeviceProperty.Prop_DeviceBatteryPercentage_Float, ref propertyError);
            }
            catch
            {
                return 0;
            }
        }

        private static float Get_SteamVR_Right_Controller()
        {
            try
            {
                if (Get_Controller_Id(ETrackedControllerRole.RightHand) == 0)
                {
                    return 0;
                }

                cvrsystem.GetControllerStateWithPose(ETrackingUniverseOrigin.TrackingUniverseRawAndUncalibrated, cvrsystem.GetTrackedDeviceIndexForControllerRole(ETrackedControllerRole.RightHand), ref vrcontrollerstate, (uint)System.Runtime.InteropServices.Marshal.SizeOf(vrcontrollerstate), ref trackeddevicepose);
                if (trackeddevicepose.eTrackingResult != ETrackingResult.Running_OK)
                {
                    return 0;
                }
                return cvrsystem.GetFloatTrackedDeviceProperty(Get_Controller_Id(ETrackedControllerRole.RightHand), ETrackedDeviceProperty.Prop_DeviceBatteryPercentage_Float, ref propertyError);
            }
            catch
            {
                return 0;
            }
        }

        private static int Get_SteamVR_Light_House()
        {
            int ret = 0;
            try
            {
                // Counts connected tracking-reference devices across every index below
                // k_unMaxTrackedDeviceCount. An exception stops the count and returns what was
                // found so far.
                for (uint tdc = 0; tdc < OpenVR.k_unMaxTrackedDeviceCount; ++tdc)
                {
                    if (
                        cvrsystem.GetTrackedDeviceClass(tdc) == Valve.VR.ETrackedDeviceClass.TrackingReference
                        &&
                        cvrsystem.IsTrackedDeviceConnected(tdc)
                        )
                    {
                        ret++;
                    }
                }
            }
            catch
            {
            }
            return ret;
        }

        public static UInt32 Get_TrackedDevice_Id(Valve.VR.ETrackedDeviceClass device)
        {
            UInt32 id = 0;
            // The loop runs to the end, so the last index of that class is returned. With no
            // match, the default 0 comes back, which cannot be told apart from a match at index 0.
            for (uint tdc = 0; tdc < OpenVR.k_unMaxTrackedDeviceCount; ++tdc)
            {
                if (cvrsystem.GetTrackedDeviceClass(tdc) == device)
                {
                    id = tdc;
                }
            }
            return id;
        }

        public static UInt32 Get_Controller_Id(Valve.VR.ETrackedControllerRole controller)
        {
            UInt32 id = 0;
            // Same last-match rule as Get_TrackedDevice_Id, but tested against the controller role
            // of each index.
            for (uint tdc = 0; tdc < OpenVR.k_unMaxTrackedDeviceCount; ++tdc)
            {
                if (cvrsystem.GetControllerRoleForTrackedDeviceIndex(tdc) == controller)
                {
                    id = tdc;
                }
            }
            return id;
        }
        #endregion
        #region WALK_Mini

        /// <summary>
        /// Starts the compact runtime and attaches to its shared-memory blocks. input[0] is the
        /// mode string, input[1] the number of extra arguments, and input[2] onward the arguments
        /// themselves. Modes "B" and "C" keep the config under the local application data folder,
        /// any other mode in the working directory.
        /// </summary>
        private static void WALK_Mini_Runtime_Open(object[] input)
        {
            // The path is reset first so that a previous mode's folder does not carry over between
            // calls.
            devicesConfigPath = Environment.CurrentDirectory;
            if (input[0].ToString() == "B")
            {
                devicesConfigPath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\katio_b";
            }

            if (input[0].ToString() == "C")
            {
                devicesConfigPath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\katio";
            }

            // Mode "B" gives <LocalApplicationData>\katio_b\DevicesConfig.xml. Any mode other than
            // B or C gives <working directory>\DevicesConfig.xml.
            devicesConfigPath += "\\DevicesConfig.xml";

            // The command line is this process id, the mode and the count, then each argument
            // quoted with inner quotes escaped. For id 4000 and input {"A", 2, "x", "y"} it is
            // 4000 A 2 "x" "y".
            string s = Process.GetCurrentProcess().Id.ToString() + " " + input[0].ToString() + " " + int.Parse(input[1].ToString()).ToString();
            for (int i = 0; i < int.Parse(input[1].ToString()); i++)
            {
                s += (" \"" + Convert.ToString(input[i + 2]).Replace("\"", "\\\"") + "\"");
            }
            // Process.Start returns once the child is launched, so the mappings below may not
            // exist yet. A zero handle leaves the flag false, and later calls try to attach again.
            Process.Start(".\\WALK_Mini\\WALK_Mini.exe", s);


            // Each block below goes through the same two steps: open it by name, then map the
            // whole view (size 0). The flag is then set from the handle alone.
            handle_Control_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Memory");
            addr_Control_Mini = MapViewOfFile(handle_Control_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_Control_Mini == IntPtr.Zero)
            {
                WALK_Mini_Memory_Is_Open = false;
            }
            else
            {
                WALK_Mini_Memory_Is_Open = true;
            }

            handle_Status_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Status");
            addr_Status_Mini = MapViewOfFile(handle_Status_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_Status_Mini == IntPtr.Zero)
            {
                WALK_Mini_STATUS_Is_Open = false;
            }
            else
            {
                WALK_Mini_STATUS_Is_Open = true;
            }

            handle_Game_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Game");
            addr_Game_Mini = MapViewOfFile(handle_Game_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_Game_Mini == IntPtr.Zero)
            {
                WALK_Mini_GAME_Is_Open = false;
            }
            else
            {
                WALK_Mini_GAME_Is_Open = true;
            }

            handle_Userdata = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "RENRITRO_Userdata");
            addr_Userdata = MapViewOfFile(handle_Userdata, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_Userdata == IntPtr.Zero)
            {
                WALK_Mini_UserData_Is_Open = false;
            }
            else
            {
                WALK_Mini_UserData_Is_Open = true;
            }

            handle_SoftDog = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "RENRITRO_SoftDog");
            addr_SoftDog = MapViewOfFile(handle_SoftDog, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_SoftDog == IntPtr.Zero)
            {
                WALK_Mini_SoftDog_Is_Open = false;
            }
            else
            {
                WALK_Mini_SoftDog_Is_Open = true;
            }

            handle_RENRITRO_Game_Protect = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "RENRITRO_GAME");
            addr_RENRITRO_Game_Protect = MapViewOfFile(handle_RENRITRO_Game_Protect, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_RENRITRO_Game_Protect == IntPtr.Zero)
            {
                WALK_Mini_RENRITRO_Game_Protect_Is_Open = false;
            }
            else
            {
                WALK_Mini_RENRITRO_Game_Protect_Is_Open = true;
            }

            handle_VR_Device_HMD = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "VR_DEVICE_INFO_HMD");
            addr_VR_Device_HMD = MapViewOfFile(handle_VR_Device_HMD, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_VR_Device_HMD == IntPtr.Zero)
            {
                Walk_Mini_VR_Device_HMD_Is_Open = false;
            }
            else
            {
                Walk_Mini_VR_Device_HMD_Is_Open = true;
            }

            handle_VR_Device_L_Controller = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "VR_DEVICE_INFO_L_Controller");
            addr_VR_Device_L_Controller = MapViewOfFile(handle_VR_Device_L_Controller, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_VR_Device_L_Controller == IntPtr.Zero)
            {
                Walk_Mini_VR_Device_L_Controller_Is_Open = false;
            }
            else
            {
                Walk_Mini_VR_Device_L_Controller_Is_Open = true;
            }

            handle_VR_Device_R_Controller = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "VR_DEVICE_INFO_R_Controller");
            addr_VR_Device_R_Controller = MapViewOfFile(handle_VR_Device_R_Controller, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_VR_Device_R_Controller == IntPtr.Zero)
            {
                Walk_Mini_VR_Device_R_Controller_Is_Open = false;
            }
            else
            {
                Walk_Mini_VR_Device_R_Controller_Is_Open = true;
            }
        }
        /// <summary>
        /// Kills every process named WALK_Mini, not only the one started here.
        /// </summary>
        private static void WALK_Mini_Runtime_Close()
        {
            Process[] procs = Process.GetProcessesByName("WALK_Mini");
            foreach (Process proc in procs)
            {
                proc.Kill();
            }
        }

        /// <summary>
        /// True when any process named WALK_Mini is running, whoever started it.
        /// </summary>
        private static bool WALK_Mini_Runtime_Is_Open()
        {
            Process[] procs = Process.GetProcessesByName("WALK_Mini");
            if (procs.Length != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the soft-dog block as text. Unlike the other readers, its failure value is "0"
        /// rather than "-1".
        /// </summary>
        private static string WALK_Mini_Runtime_SoftDog_Check()
        {
            byte[] byteSrc;
            string ret;
            if (WALK_Mini_SoftDog_Is_Open)
            {
                try
                {
                    // Text longer than 100 bytes is cut at 100, and TrimEnd drops the zero tail of
                    // shorter text.
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_SoftDog);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                }
                catch
                {
                    ret = "0";
                }
            }
            else
            {
                // The block is not attached yet, so one more attach is tried, and the block is
                // read only if the handle is nonzero.
                handle_SoftDog = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "RENRITRO_SoftDog");
                addr_SoftDog = MapViewOfFile(handle_SoftDog, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_SoftDog == IntPtr.Zero)
                {
                    WALK_Mini_SoftDog_Is_Open = false;
                    ret = "0";
                }
                else
                {
                    WALK_Mini_SoftDog_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_SoftDog);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                    }
                    catch
                    {
                        ret = "0";
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Reads the user-data block, whose address is shared with Get_WALK_Runtime_Userdata, under
        /// the Mini flag. Returns "-1" when the block is not attached or on error.
        /// </summary>
        private static string Get_WALK_Mini_Runtime_Userdata()
        {
            byte[] byteSrc;
            string ret;
            if (WALK_Mini_UserData_Is_Open)
            {
                try
                {
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_Userdata);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                }
                catch
                {
                    ret = "-1";
                }
            }
            else
            {
                handle_Userdata = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "RENRITRO_Userdata");
                addr_Userdata = MapViewOfFile(handle_Userdata, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Userdata == IntPtr.Zero)
                {
                    WALK_Mini_UserData_Is_Open = false;
                    ret = "-1";
                }
                else
                {
                    WALK_Mini_UserData_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_Userdata);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                    }
                    catch
                    {
                        ret = "-1";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the part before the first underscore of the Mini status text. For "2_1" that is
        /// "2", and text with no underscore comes back whole.
        /// </summary>
        private static string Get_WALK_Mini_Runtime_Status()
        {
            byte[] byteSrc;
            string ret;
            if (WALK_Mini_STATUS_Is_Open)
            {
                try
                {
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_Status_Mini);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0').Split('_')[0];
                }
                catch
                {
                    ret = "-1";
                }
            }
            else
            {
                handle_Status_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Status");
                addr_Status_Mini = MapViewOfFile(handle_Status_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Status_Mini == IntPtr.Zero)
                {
                    WALK_Mini_STATUS_Is_Open = false;
                    ret = "-1";
                }
                else
                {
                    WALK_Mini_STATUS_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_Status_Mini);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0').Split('_')[0];
                    }
                    catch
                    {
                        ret = "-1";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the second underscore field. For "2_1" that is "1", while text without an
        /// underscore throws IndexOutOfRangeException, which gives "-1".
        /// </summary>
        private static string Get_WALK_Mini_SteamVR_Status()
        {
            byte[] byteSrc;
            string ret;
            if (WALK_Mini_STATUS_Is_Open)
            {
                try
                {
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_Status_Mini);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0').Split('_')[1];
                }
                catch
                {
                    ret = "-1";
                }
            }
            else
            {
                handle_Status_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Status");
                addr_Status_Mini = MapViewOfFile(handle_Status_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Status_Mini == IntPtr.Zero)
                {
                    WALK_Mini_STATUS_Is_Open = false;
                    ret = "-1";
                }
                else
                {
                    WALK_Mini_STATUS_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_Status_Mini);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0').Split('_')[1];
                    }
                    catch
                    {
                        ret = "-1";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes status to the Value attribute of root/CCS, then signals OtherAcitonUpdate through
        /// the control block. If the XML step fails, the runtime is not signalled.
        /// </summary>
        private static bool WALK_Mini_Runtime_CCS_Update(int status)
        {
            try
            {
                doc.Load(devicesConfigPath);

                // A missing root/CCS node or Value attribute throws NullReferenceException, which
                // is caught and returns false.
                doc.SelectSingleNode("root/CCS").Attributes["Value"].InnerXml = status.ToString();

                doc.Save(devicesConfigPath);
            }
            catch
            {
                return false;
            }
            if (WALK_Mini_Memory_Is_Open)
            {
                try
                {
                    // The block is zeroed and then the zero-terminated command is copied in, so
                    // the block holds only the new text.
                    Map_Clear(addr_Control_Mini);
                    byte[] byteSrc = Encoding.Default.GetBytes("OtherAcitonUpdate\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Control_Mini);
                    }
                    // true here only means the command was copied into the block; it is not an
                    // acknowledgement from the runtime.
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Control_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Memory");
                addr_Control_Mini = MapViewOfFile(handle_Control_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Control_Mini == IntPtr.Zero)
                {
                    WALK_Mini_Memory_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Mini_Memory_Is_Open = true;
                    try
                    {
                        Map_Clear(addr_Control_Mini);
                        byte[] byteSrc = Encoding.Default.GetBytes("OtherAcitonUpdate\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Control_Mini);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Every root/CCS node is parsed in turn, and the last one wins. No node gives 0, and so do
        /// a missing file and an unparsable value.
        /// </summary>
        private static double WALK_Mini_Runtime_Get_CCS_Status()
        {
            try
            {
                int ret = 0;
                doc.Load(devicesConfigPath);

                XmlNodeList xnl = doc.SelectNodes("root/CCS");

                foreach (XmlNode xn in xnl)
                {
                    ret = int.Parse(((XmlElement)xn).GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                return ret;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Same flow as the CCS update, but it writes root/Back before sending OtherAcitonUpdate.
        /// </summary>
        private static bool WALK_Mini_Runtime_Back_Update(int status)
        {
            try
            {
                doc.Load(devicesConfigPath);

                doc.SelectSingleNode("root/Back").Attributes["Value"].InnerXml = status.ToString();

                doc.Save(devicesConfigPath);
            }
            catch
            {
                return false;
            }
            if (WALK_Mini_Memory_Is_Open)
            {
                try
                {
                    Map_Clear(addr_Control_Mini);
                    byte[] byteSrc = Encoding.Default.GetBytes("OtherAcitonUpdate\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Control_Mini);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Control_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Memory");
                addr_Control_Mini = MapViewOfFile(handle_Control_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Control_Mini == IntPtr.Zero)
                {
                    WALK_Mini_Memory_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Mini_Memory_Is_Open = true;
                    try
                    {
                        Map_Clear(addr_Control_Mini);
                        byte[] byteSrc = Encoding.Default.GetBytes("OtherAcitonUpdate\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Control_Mini);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Reads root/Back with the same rule: the last node wins, and 0 is returned on any
        /// failure.
        /// </summary>
        private static double WALK_Mini_Runtime_Get_Back_Status()
        {
            try
            {
                int ret = 0;
                doc.Load(devicesConfigPath);

                XmlNodeList xnl = doc.SelectNodes("root/Back");

                foreach (XmlNode xn in xnl)
                {
                    ret = int.Parse(((XmlElement)xn).GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                return ret;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Same flow as the CCS update, but it writes root/Lateral.
        /// </summary>
        private static bool WALK_Mini_Runtime_Lateral_Update(int status)
        {
            try
            {
                doc.Load(devicesConfigPath);

                doc.SelectSingleNode("root/Lateral").Attributes["Value"].InnerXml = status.ToString();

                doc.Save(devicesConfigPath);
            }
            catch
            {
                return false;
            }
            if (WALK_Mini_Memory_Is_Open)
            {
                try
                {
                    Map_Clear(addr_Control_Mini);
                    byte[] byteSrc = Encoding.Default.GetBytes("OtherAcitonUpdate\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Control_Mini);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Control_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Memory");
                addr_Control_Mini = MapViewOfFile(handle_Control_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Control_Mini == IntPtr.Zero)
                {
                    WALK_Mini_Memory_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Mini_Memory_Is_Open = true;
                    try
                    {
                        Map_Clear(addr_Control_Mini);
                        byte[] byteSrc = Encoding.Default.GetBytes("OtherAcitonUpdate\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Control_Mini);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

        }

        /// <summary>
        /// Parses with InvariantCulture as an integer, so "3" and "-1" parse, but "3.0" throws and
        /// returns 0.
        /// </summary>
        private static double WALK_Mini_Runtime_Get_Lateral_Status()
        {
            try
            {
                int ret = 0;
                doc.Load(devicesConfigPath);

                XmlNodeList xnl = doc.SelectNodes("root/Lateral");

                foreach (XmlNode xn in xnl)
                {
                    ret = int.Parse(((XmlElement)xn).GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                return ret;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Same flow for root/STEP. XPath matching is case-sensitive, so the node must be spelled
        /// STEP in the file.
        /// </summary>
        private static bool WALK_Mini_Runtime_Step_Update(int status)
        {
            try
            {
                doc.Load(devicesConfigPath);

                doc.SelectSingleNode("root/STEP").Attributes["Value"].InnerXml = status.ToString();

                doc.Save(devicesConfigPath);
            }
            catch
            {
                return false;
            }
            if (WALK_Mini_Memory_Is_Open)
            {
                try
                {
                    Map_Clear(addr_Control_Mini);
                    byte[] byteSrc = Encoding.Default.GetBytes("OtherAcitonUpdate\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Control_Mini);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Control_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Memory");
                addr_Control_Mini = MapViewOfFile(handle_Control_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Control_Mini == IntPtr.Zero)
                {
                    WALK_Mini_Memory_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Mini_Memory_Is_Open = true;
                    try
                    {
                        Map_Clear(addr_Control_Mini);
                        byte[] byteSrc = Encoding.Default.GetBytes("OtherAcitonUpdate\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Control_Mini);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

        }

        /// <summary>
        /// Reads root/STEP; the last node wins, and 0 is returned on any failure.
        /// </summary>
        private static double WALK_Mini_Runtime_Get_Step_Status()
        {
            try
            {
                int ret = 0;
                doc.Load(devicesConfigPath);

                XmlNodeList xnl = doc.SelectNodes("root/STEP");

                foreach (XmlNode xn in xnl)
                {
                    ret = int.Parse(((XmlElement)xn).GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                return ret;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Only signals Calibration through the control block and touches no config file. It works
        /// before devicesConfigPath is set, as long as the block can be attached.
        /// </summary>
        private static bool WALK_Mini_Runtime_Calibration()
        {
            if (WALK_Mini_Memory_Is_Open)
            {
                try
                {
                    Map_Clear(addr_Control_Mini);
                    byte[] byteSrc = Encoding.Default.GetBytes("Calibration\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Control_Mini);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Control_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Memory");
                addr_Control_Mini = MapViewOfFile(handle_Control_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Control_Mini == IntPtr.Zero)
                {
                    WALK_Mini_Memory_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Mini_Memory_Is_Open = true;
                    try
                    {
                        Map_Clear(addr_Control_Mini);
                        byte[] byteSrc = Encoding.Default.GetBytes("Calibration\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Control_Mini);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        private static bool WALK_Mini_Runtime_Speed_Update(double speed_k)
        {
            // The accepted range is 1 to 3 inclusive; 0.5 or 3.5 return false with nothing
            // written.
            if (speed_k < 1 || speed_k > 3)
            {
                return false;
            }

            // The value is stored with a +12 offset, so 2.5 is saved as "14.5". It is written with
            // InvariantCulture, so the decimal mark is always a point.
            speed_k = speed_k + 12;

            try
            {
                doc.Load(devicesConfigPath);

                doc.SelectSingleNode("root/Speed").Attributes["Value"].InnerXml = speed_k.ToString(CultureInfo.InvariantCulture);

                doc.Save(devicesConfigPath);
            }
            catch
            {
                return false;
            }
            if (WALK_Mini_Memory_Is_Open)
            {
                try
                {
                    Map_Clear(addr_Control_Mini);
                    // Sends SpeedUpdate, unlike the OtherAcitonUpdate signal used by the other
                    // settings.
                    byte[] byteSrc = Encoding.Default.GetBytes("SpeedUpdate\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Control_Mini);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Control_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Memory");
                addr_Control_Mini = MapViewOfFile(handle_Control_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Control_Mini == IntPtr.Zero)
                {
                    WALK_Mini_Memory_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Mini_Memory_Is_Open = true;
                    try
                    {
                        Map_Clear(addr_Control_Mini);
                        byte[] byteSrc = Encoding.Default.GetBytes("SpeedUpdate\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Control_Mini);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

        }

        private static double WALK_Mini_Runtime_Get_Speed_K()
        {
            try
            {
                double ret = 0;
                doc.Load(devicesConfigPath);

                XmlNodeList xnl = doc.SelectNodes("root/Speed");

                foreach (XmlNode xn in xnl)
                {
                    ret = double.Parse(((XmlElement)xn).GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                // Removes the +12 offset. With no Speed node ret stays 0 and -12 comes back, while
                // load or parse failures give 0.
                return ret - 12;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// No range check and no offset: the value goes into root/Speed exactly as given.
        /// </summary>
        private static bool WALK_Mini_Runtime_Speed_Update_New(double speed_k)
        {
            try
            {
                doc.Load(devicesConfigPath);

                doc.SelectSingleNode("root/Speed").Attributes["Value"].InnerXml = speed_k.ToString(CultureInfo.InvariantCulture);

                doc.Save(devicesConfigPath);
            }
            catch
            {
                return false;
            }
            if (WALK_Mini_Memory_Is_Open)
            {
                try
                {
                    Map_Clear(addr_Control_Mini);
                    byte[] byteSrc = Encoding.Default.GetBytes("SpeedUpdate\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Control_Mini);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Control_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Memory");
                addr_Control_Mini = MapViewOfFile(handle_Control_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Control_Mini == IntPtr.Zero)
                {
                    WALK_Mini_Memory_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Mini_Memory_Is_Open = true;
                    try
                    {
                        Map_Clear(addr_Control_Mini);
                        byte[] byteSrc = Encoding.Default.GetBytes("SpeedUpdate\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Control_Mini);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

        }

        /// <summary>
        /// Returns root/Speed without the offset, so a value saved by the offset setter reads 12
        /// higher here.
        /// </summary>
        private static double WALK_Mini_Runtime_Get_Speed_K_New()
        {
            try
            {
                double ret = 0;
                doc.Load(devicesConfigPath);

                XmlNodeList xnl = doc.SelectNodes("root/Speed");

                foreach (XmlNode xn in xnl)
                {
                    ret = double.Parse(((XmlElement)xn).GetAttribute("Value"), CultureInfo.InvariantCulture);
                }
                return ret;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Writes START_&lt;gameMode&gt;_&lt;newgamemode&gt; to the game block after clearing it.
        /// For 3 and 1 the text is "START_3_1" followed by the terminator.
        /// </summary>
        private static bool WALK_Mini_Runtime_Game_Start(int gameMode, int newgamemode)
        {
            if (WALK_Mini_GAME_Is_Open)
            {
                try
                {
                    Map_Clear(addr_Game_Mini);
                    byte[] byteSrc = Encoding.Default.GetBytes("START_" + gameMode + "_" + newgamemode + "\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Game_Mini);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Game_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Game");
                addr_Game_Mini = MapViewOfFile(handle_Game_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Game_Mini == IntPtr.Zero)
                {
                    WALK_Mini_GAME_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Mini_GAME_Is_Open = true;
                    try
                    {
                        Map_Clear(addr_Game_Mini);
                        byte[] byteSrc = Encoding.Default.GetBytes("START_" + gameMode + "_" + newgamemode + "\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Game_Mini);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the game block, then writes STOP with its terminator.
        /// </summary>
        private static bool WALK_Mini_Runtime_Game_Stop()
        {
            if (WALK_Mini_GAME_Is_Open)
            {
                try
                {
                    Map_Clear(addr_Game_Mini);
                    byte[] byteSrc = Encoding.Default.GetBytes("STOP\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Game_Mini);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Game_Mini = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Mini_Game");
                addr_Game_Mini = MapViewOfFile(handle_Game_Mini, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Game_Mini == IntPtr.Zero)
                {
                    WALK_Mini_GAME_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Mini_GAME_Is_Open = true;
                    try
                    {
                        Map_Clear(addr_Game_Mini);
                        byte[] byteSrc = Encoding.Default.GetBytes("STOP\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Game_Mini);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// input[0] is the name count and input[1..count] are the names. Each name is followed by
        /// '*', so {2, "a", "b"} writes "a*b*". The block is cleared first in both branches.
        /// </summary>
        private static bool WALK_Mini_Runtime_RENRITRO_Game_ReLoad(object[] input)
        {

            if (WALK_Mini_RENRITRO_Game_Protect_Is_Open)
            {
                string s = String.Empty;
                // The count is parsed again at each loop test. A non-numeric count throws outside
                // the try and faults the calling task.
                for (int i = 0; i < int.Parse(input[0].ToString()); i++)
                {
                    s += (input[i + 1].ToString() + "*");
                }
                try
                {
                    Map_Clear(addr_RENRITRO_Game_Protect);
                    byte[] byteSrc = Encoding.Default.GetBytes(s + "\0");
                    // If the joined list reaches mapLength bytes, nothing is copied and the
                    // method returns false.
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_RENRITRO_Game_Protect);
                    }
                    return byteSrc.Length < mapLength;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_RENRITRO_Game_Protect = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "RENRITRO_GAME");
                addr_RENRITRO_Game_Protect = MapViewOfFile(handle_RENRITRO_Game_Protect, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_RENRITRO_Game_Protect == IntPtr.Zero)
                {
                    WALK_Mini_RENRITRO_Game_Protect_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Mini_RENRITRO_Game_Protect_Is_Open = true;
                    string s = String.Empty;
                    for (int i = 0; i < int.Parse(input[0].ToString()); i++)
                    {
                        s += (input[i + 1].ToString() + "*");
                    }
                    try
                    {
                        Map_Clear(addr_RENRITRO_Game_Protect);
                        byte[] byteSrc = Encoding.Default.GetBytes(s + "\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_RENRITRO_Game_Protect);
                        }
                        return byteSrc.Length < mapLength;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

        }

        /// <summary>
        /// Reads up to 100 bytes from the HMD info block. The address is shared with
        /// WALK_Runtime_Get_VR_Device_HMD, but this method checks the Mini flag.
        /// </summary>
        private static string WALK_Mini_Runtime_Get_VR_Device_HMD()
        {
            byte[] byteSrc;
            string ret;
            if (Walk_Mini_VR_Device_HMD_Is_Open)
            {
                try
                {
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_VR_Device_HMD);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                }
                catch
                {
                    ret = "-1";
                }
            }
            else
            {
                handle_VR_Device_HMD = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "VR_DEVICE_INFO_HMD");
                addr_VR_Device_HMD = MapViewOfFile(handle_VR_Device_HMD, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_VR_Device_HMD == IntPtr.Zero)
                {
                    Walk_Mini_VR_Device_HMD_Is_Open = false;
                    ret = "-1";
                }
                else
                {
                    Walk_Mini_VR_Device_HMD_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_VR_Device_HMD);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                    }
                    catch
                    {
                        ret = "-1";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same read as the HMD method, but from the left-controller block; it returns "-1" when
        /// the block is not attached or on error.
        /// </summary>
        private static string WALK_Mini_Runtime_Get_VR_Device_L_Controller()
        {
            byte[] byteSrc;
            string ret;
            if (Walk_Mini_VR_Device_L_Controller_Is_Open)
            {
                try
                {
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_VR_Device_L_Controller);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                }
                catch
                {
                    ret = "-1";
                }
            }
            else
            {
                handle_VR_Device_L_Controller = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "VR_DEVICE_INFO_L_Controller");
                addr_VR_Device_L_Controller = MapViewOfFile(handle_VR_Device_L_Controller, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_VR_Device_L_Controller == IntPtr.Zero)
                {
                    Walk_Mini_VR_Device_L_Controller_Is_Open = false;
                    ret = "-1";
                }
                else
                {
                    Walk_Mini_VR_Device_L_Controller_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_VR_Device_L_Controller);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                    }
                    catch
                    {
                        ret = "-1";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same read from the right-controller block, with its own Mini flag.
        /// </summary>
        private static string WALK_Mini_Runtime_Get_VR_Device_R_Controller()
        {
            byte[] byteSrc;
            string ret;
            if (Walk_Mini_VR_Device_R_Controller_Is_Open)
            {
                try
                {
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_VR_Device_R_Controller);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                }
                catch
                {
                    ret = "-1";
                }
            }
            else
            {
                handle_VR_Device_R_Controller = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "VR_DEVICE_INFO_R_Controller");
                addr_VR_Device_R_Controller = MapViewOfFile(handle_VR_Device_R_Controller, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_VR_Device_R_Controller == IntPtr.Zero)
                {
                    Walk_Mini_VR_Device_R_Controller_Is_Open = false;
                    ret = "-1";
                }
                else
                {
                    Walk_Mini_VR_Device_R_Controller_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_VR_Device_R_Controller);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                    }
                    catch
                    {
                        ret = "-1";
                    }
                }
            }
            return ret;
        }
        #endregion
        #region WALK
        /// <summary>
        /// Follows the same mode, path and command-line rules as WALK_Mini_Runtime_Open, but
        /// launches WALK.exe and attaches to the WALK_Memory, WALK_Error and WALK_Status blocks
        /// instead of the Mini ones.
        /// </summary>
        private static void WALK_Runtime_Open(object[] input)
        {
            devicesConfigPath = Environment.CurrentDirectory;
            if (input[0].ToString() == "B")
            {
                devicesConfigPath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\katio_b";
            }

            if (input[0].ToString() == "C")
            {
                devicesConfigPath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\katio";
            }

            devicesConfigPath += "\\DevicesConfig.xml";

            string s = Process.GetCurrentProcess().Id.ToString() + " " + input[0].ToString() + " " + int.Parse(input[1].ToString()).ToString();
            for (int i = 0; i < int.Parse(input[1].ToString()); i++)
            {
                s += (" \"" + Convert.ToString(input[i + 2]).Replace("\"", "\\\"") + "\"");
            }
            // The relative exe path is resolved against the working directory at the time of the
            // call.
            Process.Start(".\\WALK\\WALK.exe", s);


            handle_Control = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Memory");
            addr_Control = MapViewOfFile(handle_Control, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_Control == IntPtr.Zero)
            {
                WALK_Memory_Is_Open = false;
            }
            else
            {
                WALK_Memory_Is_Open = true;
            }

            handle_Error_Code = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Error");
            addr_Error_Code = MapViewOfFile(handle_Error_Code, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_Error_Code == IntPtr.Zero)
            {
                WALK_Error_Code_Is_Open = false;
            }
            else
            {
                WALK_Error_Code_Is_Open = true;
            }

            handle_Status = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Status");
            addr_Status = MapViewOfFile(handle_Status, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_Status == IntPtr.Zero)
            {
                WALK_STATUS_Is_Open = false;
            }
            else
            {
                WALK_STATUS_Is_Open = true;
            }

            handle_Userdata = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "RENRITRO_Userdata");
            addr_Userdata = MapViewOfFile(handle_Userdata, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_Userdata == IntPtr.Zero)
            {
                WALK_UserData_Is_Open = false;
            }
            else
            {
                WALK_UserData_Is_Open = true;
            }

            handle_RENRITRO_Game_Protect = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "RENRITRO_GAME");
            addr_RENRITRO_Game_Protect = MapViewOfFile(handle_RENRITRO_Game_Protect, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_RENRITRO_Game_Protect == IntPtr.Zero)
            {
                WALK_RENRITRO_Game_Protect_Is_Open = false;
            }
            else
            {
                WALK_RENRITRO_Game_Protect_Is_Open = true;
            }

            handle_VR_Device_HMD = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "VR_DEVICE_INFO_HMD");
            addr_VR_Device_HMD = MapViewOfFile(handle_VR_Device_HMD, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_VR_Device_HMD == IntPtr.Zero)
            {
                Walk_VR_Device_HMD_Is_Open = false;
            }
            else
            {
                Walk_VR_Device_HMD_Is_Open = true;
            }

            handle_VR_Device_L_Controller = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "VR_DEVICE_INFO_L_Controller");
            addr_VR_Device_L_Controller = MapViewOfFile(handle_VR_Device_L_Controller, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_VR_Device_L_Controller == IntPtr.Zero)
            {
                Walk_VR_Device_L_Controller_Is_Open = false;
            }
            else
            {
                Walk_VR_Device_L_Controller_Is_Open = true;
            }

            handle_VR_Device_R_Controller = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "VR_DEVICE_INFO_R_Controller");
            addr_VR_Device_R_Controller = MapViewOfFile(handle_VR_Device_R_Controller, FILE_MAP_ALL_ACCESS, 0, 0, 0);
            if (handle_VR_Device_R_Controller == IntPtr.Zero)
            {
                Walk_VR_Device_R_Controller_Is_Open = false;
            }
            else
            {
                Walk_VR_Device_R_Controller_Is_Open = true;
            }
        }
        /// <summary>
        /// Kills every process named WALK, not only the one this class started.
        /// </summary>
        private static void WALK_Runtime_Close()
        {
            Process[] procs = Process.GetProcessesByName("WALK");
            foreach (Process proc in procs)
            {
                proc.Kill();
            }
        }
        private static bool WALK_Runtime_Is_Open()
        {
            Process[] procs = Process.GetProcessesByName("WALK");
            if (procs.Length != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shares the RENRITRO_Userdata mapping with the compact runtime but tracks its open state
        /// separately.
        /// </summary>
        private static string Get_WALK_Runtime_Userdata()
        {
            byte[] byteSrc;
            string ret;
            if (WALK_UserData_Is_Open)
            {
                try
                {
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_Userdata);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                }
                catch
                {
                    ret = "-1";
                }
            }
            else
            {
                handle_Userdata = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "RENRITRO_Userdata");
                addr_Userdata = MapViewOfFile(handle_Userdata, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Userdata == IntPtr.Zero)
                {
                    WALK_UserData_Is_Open = false;
                    ret = "-1";
                }
                else
                {
                    WALK_UserData_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_Userdata);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                    }
                    catch
                    {
                        ret = "-1";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads the WALK_Error block text as is; returns "-1" when the block is not attached or on
        /// error.
        /// </summary>
        private static string Get_WALK_Runtime_Error_Code()
        {
            byte[] byteSrc;
            string ret;
            if (WALK_Error_Code_Is_Open)
            {
                try
                {
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_Error_Code);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                }
                catch
                {
                    ret = "-1";
                }
            }
            else
            {
                handle_Error_Code = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Error");
                addr_Error_Code = MapViewOfFile(handle_Error_Code, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Error_Code == IntPtr.Zero)
                {
                    WALK_Error_Code_Is_Open = false;
                    ret = "-1";
                }
                else
                {
                    WALK_Error_Code_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_Error_Code);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                    }
                    catch
                    {
                        ret = "-1";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the whole WALK status text, unlike the Mini version, which keeps only the first
        /// field.
        /// </summary>
        private static string Get_WALK_Runtime_Status()
        {
            byte[] byteSrc;
            string ret;
            if (WALK_STATUS_Is_Open)
            {
                try
                {
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_Status);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                }
                catch
                {
                    ret = "-1";
                }
            }
            else
            {
                handle_Status = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Status");
                addr_Status = MapViewOfFile(handle_Status, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Status == IntPtr.Zero)
                {
                    WALK_STATUS_Is_Open = false;
                    ret = "-1";
                }
                else
                {
                    WALK_STATUS_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_Status);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                    }
                    catch
                    {
                        ret = "-1";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Picks the fifth underscore field, so "a_b_c_d_1" gives "1". Fewer than five fields
        /// throws inside the try and gives "-1".
        /// </summary>
        private static string Get_WALK_SteamVR_Status()
        {
            byte[] byteSrc;
            string ret;
            if (WALK_STATUS_Is_Open)
            {
                try
                {
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_Status);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0').Split('_')[4];
                }
                catch
                {
                    ret = "-1";
                }
            }
            else
            {
                handle_Status = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Status");
                addr_Status = MapViewOfFile(handle_Status, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Status == IntPtr.Zero)
                {
                    WALK_STATUS_Is_Open = false;
                    ret = "-1";
                }
                else
                {
                    WALK_STATUS_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_Status);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0').Split('_')[4];
                    }
                    catch
                    {
                        ret = "-1";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Unlike the Mini commands, the WALK commands are copied without Map_Clear. The zero byte
        /// at the end of each text marks where the new command stops, and older bytes after it stay
        /// in the block.
        /// </summary>
        private static bool WALK_Runtime_Start(int game_mode, int new_game_mode)
        {
			if (WALK_Memory_Is_Open)
            {
				try
				{
					byte[] byteSrc = Encoding.Default.GetBytes("START_" + game_mode + "_" + new_game_mode + "\0");
					if (byteSrc.Length < mapLength)
					{
						Copy(byteSrc, addr_Control);
					}
					return true;
				}
				catch
				{
					return false;
				}
			}
            else
            {
                handle_Control = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Memory");
                addr_Control = MapViewOfFile(handle_Control, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Control == IntPtr.Zero)
                {
                    WALK_Memory_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Memory_Is_Open = true;
                    try
                    {
                        byte[] byteSrc = Encoding.Default.GetBytes("START_" + game_mode + "_" + new_game_mode + "\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Control);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

        }

        /// <summary>
        /// Writes STOP over the start of the control block and returns true once it is copied.
        /// </summary>
        private static bool WALK_Runtime_Stop()
        {
            if (WALK_Memory_Is_Open)
            {
                try
                {
                    byte[] byteSrc = Encoding.Default.GetBytes("STOP\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Control);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Control = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Memory");
                addr_Control = MapViewOfFile(handle_Control, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Control == IntPtr.Zero)
                {
                    WALK_Memory_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Memory_Is_Open = true;
                    try
                    {
                        byte[] byteSrc = Encoding.Default.GetBytes("STOP\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Control);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// SHOW, HIDE, START and STOP all use the same control block, so each command replaces the
        /// text of the previous one.
        /// </summary>
        private static bool WALK_Runtime_Show()
        {
            if (WALK_Memory_Is_Open)
            {
                try
                {
                    byte[] byteSrc = Encoding.Default.GetBytes("SHOW\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Control);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Control = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Memory");
                addr_Control = MapViewOfFile(handle_Control, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Control == IntPtr.Zero)
                {
                    WALK_Memory_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Memory_Is_Open = true;
                    try
                    {
                        byte[] byteSrc = Encoding.Default.GetBytes("SHOW\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Control);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        private static bool WALK_Runtime_Hide()
        {
            if (WALK_Memory_Is_Open)
            {
                try
                {
                    byte[] byteSrc = Encoding.Default.GetBytes("HIDE\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Control);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Control = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Memory");
                addr_Control = MapViewOfFile(handle_Control, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Control == IntPtr.Zero)
                {
                    WALK_Memory_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Memory_Is_Open = true;
                    try
                    {
                        byte[] byteSrc = Encoding.Default.GetBytes("HIDE\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Control);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Writes Calibration to the WALK control block; no config file is involved.
        /// </summary>
        private static bool WALK_Runtime_Calibration()
        {
            if (WALK_Memory_Is_Open)
            {
                try
                {
                    byte[] byteSrc = Encoding.Default.GetBytes("Calibration\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Control);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Control = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Memory");
                addr_Control = MapViewOfFile(handle_Control, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Control == IntPtr.Zero)
                {
                    WALK_Memory_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Memory_Is_Open = true;
                    try
                    {
                        byte[] byteSrc = Encoding.Default.GetBytes("Calibration\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Control);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Writes Stationary to the WALK control block, using the same attach-or-retry path as the
        /// other commands.
        /// </summary>
        private static bool WALK_Runtime_Stationary()
        {
            if (WALK_Memory_Is_Open)
            {
                try
                {
                    byte[] byteSrc = Encoding.Default.GetBytes("Stationary\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_Control);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_Control = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "WALK_Memory");
                addr_Control = MapViewOfFile(handle_Control, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_Control == IntPtr.Zero)
                {
                    WALK_Memory_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_Memory_Is_Open = true;
                    try
                    {
                        byte[] byteSrc = Encoding.Default.GetBytes("Stationary\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_Control);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same joined-name format as the Mini reload, but the block is not cleared first,
        /// so only the terminator separates the new list from older bytes.
        /// </summary>
        private static bool WALK_Runtime_RENRITRO_Game_ReLoad(object[] input)
        {

            if (WALK_RENRITRO_Game_Protect_Is_Open)
            {
                string s = String.Empty;
                for (int i = 0; i < int.Parse(input[0].ToString()); i++)
                {
                    s += (input[i + 1].ToString() + "*");
                }
                try
                {
                    byte[] byteSrc = Encoding.Default.GetBytes(s + "\0");
                    if (byteSrc.Length < mapLength)
                    {
                        Copy(byteSrc, addr_RENRITRO_Game_Protect);
                    }
                    return byteSrc.Length < mapLength;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                handle_RENRITRO_Game_Protect = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "RENRITRO_GAME");
                addr_RENRITRO_Game_Protect = MapViewOfFile(handle_RENRITRO_Game_Protect, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_RENRITRO_Game_Protect == IntPtr.Zero)
                {
                    WALK_RENRITRO_Game_Protect_Is_Open = false;
                    return false;
                }
                else
                {
                    WALK_RENRITRO_Game_Protect_Is_Open = true;
                    string s = String.Empty;
                    for (int i = 0; i < int.Parse(input[0].ToString()); i++)
                    {
                        s += (input[i + 1].ToString() + "*");
                    }
                    try
                    {
                        byte[] byteSrc = Encoding.Default.GetBytes(s + "\0");
                        if (byteSrc.Length < mapLength)
                        {
                            Copy(byteSrc, addr_RENRITRO_Game_Protect);
                        }
                        return byteSrc.Length < mapLength;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Checks the non-Mini flag but reads the same shared HMD address as the Mini method.
        /// </summary>
        private static string WALK_Runtime_Get_VR_Device_HMD()
        {
            byte[] byteSrc;
            string ret;
            if (Walk_VR_Device_HMD_Is_Open)
            {
                try
                {
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_VR_Device_HMD);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                }
                catch
                {
                    ret = "-1";
                }
            }
            else
            {
                handle_VR_Device_HMD = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "VR_DEVICE_INFO_HMD");
                addr_VR_Device_HMD = MapViewOfFile(handle_VR_Device_HMD, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_VR_Device_HMD == IntPtr.Zero)
                {
                    Walk_VR_Device_HMD_Is_Open = false;
                    ret = "-1";
                }
                else
                {
                    Walk_VR_Device_HMD_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_VR_Device_HMD);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                    }
                    catch
                    {
                        ret = "-1";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads the left-controller block under the non-Mini flag; the address is shared with the
        /// Mini reader.
        /// </summary>
        private static string WALK_Runtime_Get_VR_Device_L_Controller()
        {
            byte[] byteSrc;
            string ret;
            if (Walk_VR_Device_L_Controller_Is_Open)
            {
                try
                {
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_VR_Device_L_Controller);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                }
                catch
                {
                    ret = "-1";
                }
            }
            else
            {
                handle_VR_Device_L_Controller = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "VR_DEVICE_INFO_L_Controller");
                addr_VR_Device_L_Controller = MapViewOfFile(handle_VR_Device_L_Controller, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_VR_Device_L_Controller == IntPtr.Zero)
                {
                    Walk_VR_Device_L_Controller_Is_Open = false;
                    ret = "-1";
                }
                else
                {
                    Walk_VR_Device_L_Controller_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_VR_Device_L_Controller);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                    }
                    catch
                    {
                        ret = "-1";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads the right-controller block under the non-Mini flag; the address is shared with the
        /// Mini reader.
        /// </summary>
        private static string WALK_Runtime_Get_VR_Device_R_Controller()
        {
            byte[] byteSrc;
            string ret;
            if (Walk_VR_Device_R_Controller_Is_Open)
            {
                try
                {
                    byteSrc = new byte[100];
                    byteCopy(byteSrc, addr_VR_Device_R_Controller);
                    ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                }
                catch
                {
                    ret = "-1";
                }
            }
            else
            {
                handle_VR_Device_R_Controller = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, "VR_DEVICE_INFO_R_Controller");
                addr_VR_Device_R_Controller = MapViewOfFile(handle_VR_Device_R_Controller, FILE_MAP_ALL_ACCESS, 0, 0, 0);
                if (handle_VR_Device_R_Controller == IntPtr.Zero)
                {
                    Walk_VR_Device_R_Controller_Is_Open = false;
                    ret = "-1";
                }
                else
                {
                    Walk_VR_Device_R_Controller_Is_Open = true;
                    try
                    {
                        byteSrc = new byte[100];
                        byteCopy(byteSrc, addr_VR_Device_R_Controller);
                        ret = Encoding.Default.GetString(byteSrc, 0, byteSrc.Length).TrimEnd('\0');
                    }
                    catch
                    {
                        ret = "-1";
                    }
                }
            }
            return ret;
        }
		#endregion
		#region VolumeControl
		/// <summary>
		/// Clamps the value to 0–100 before setting it, so -5 becomes 0 and 150 becomes 100.
		/// </summary>
		private void Vol_Value_Set(int Vol_Value)
        {
            if (Vol_Value < 0)
            {
                Vol_Value = 0;
            }
            if (Vol_Value > 100)
            {
                Vol_Value = 100;
            }
            Vol.MasterVolume = Vol_Value;
        }

        /// <summary>
        /// The int cast truncates toward zero if MasterVolume holds a fraction.
        /// </summary>
        private int Vol_Value_Get()
        {
            return (int)Vol.MasterVolume;
        }

        private void Vol_Mute_Set(bool Mute)
        {
            Vol.IsMute = Mute;
        }

        private bool Vol_Mute_Get()
        {
            return Vol.IsMute;
        }
        #endregion

        #region 获取网络配置
        /// <summary>
        /// Takes the first Win32_DiskDrive instance in WMI enumeration order. It returns empty text
        /// on a WMI error or when no drive is listed.
        /// </summary>
        private string GetDiskSerialNumber()
        {
            string disk_SerialNumber = String.Empty;
            try
            {
                ManagementClass mc = new ManagementClass("Win32_DiskDrive");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    disk_SerialNumber = (string)mo.Properties["SerialNumber"].Value;
                    break;
                }
            }
            catch
            {
                disk_SerialNumber = String.Empty;
            }
            return disk_SerialNumber;
        }

        /// <summary>
        /// mo["SerialNumber"].ToString() throws on a null value, and the catch turns that into
        /// empty text. Only the first baseboard instance is read.
        /// </summary>
        private string GetMotherboardNumber()
        {
            string motherboard_SerialNumber = String.Empty;
            try
            {
                ManagementObjectSearcher mc = new ManagementObjectSearcher("Select * from Win32_BaseBoard");
                ManagementObjectCollection moc = mc.Get();
                foreach (ManagementObject mo in moc)
                {
                    motherboard_SerialNumber = mo["SerialNumber"].ToString();
                    break;
                }
            }
            catch
            {
                motherboard_SerialNumber = String.Empty;
            }
            return motherboard_SerialNumber;
        }

        /// <summary>
        /// There is no try here: a WMI failure or a null ProcessorId throws to the caller, and both
        /// machine-code interfaces then fault. The ID of the first processor listed is used.
        /// </summary>
        private string GetCPUSerialNumber()
        {
            string cpu_ProcessorID = string.Empty;
            ManagementClass mc = new ManagementClass("Win32_Processor");
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementBaseObject o in moc)
            {
                ManagementObject mo = (ManagementObject)o; cpu_ProcessorID = mo["ProcessorId"].ToString();
                break;
            }
            mc.Dispose();
            moc.Dispose();
            return cpu_ProcessorID;
        }

        /// <summary>
        /// Takes the first Ethernet-type interface in the order the system lists them, whether or
        /// not it is up. PhysicalAddress.ToString gives uppercase hex with no separators, such as
        /// 001122AABBCC.
        /// </summary>
        private string GetEthernetMacAddress()
        {
            string mac_string = string.Empty;
            try
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {
                        mac_string = nic.GetPhysicalAddress().ToString();
                        break;
                    }
                }
            }
            catch
            {
                mac_string = string.Empty;
            }
            return mac_string;
        }

        /// <summary>
        /// Returns 32 lowercase hex characters: each of the 16 MD5 bytes is written as two digits,
        /// so 0x0A becomes "0a" after PadLeft. The text is encoded as UTF-8 before hashing.
        /// </summary>
        private string GetMD5(String myString)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] fromData = Encoding.UTF8.GetBytes(myString);
            byte[] targetData = md5.ComputeHash(fromData);
            String byte2String = null;
            for (int i = 0; i < targetData.Length; i++)
            {
                byte2String += targetData[i].ToString("x").PadLeft(2, '0');
            }
            return byte2String;
        }
        #endregion
    }
}
