/*
 * Bridges a native tracking library and OpenVR to other processes through two named shared-memory
 * sections. Run starts three threads. One retries native initialization once a second and then
 * sets a flag. One polls controller and headset angles about every 10 ms and publishes them as a
 * fixed-layout record. One refreshes device identity through Openvr_Driver about once a second and
 * publishes a second record. The flag is the only coordination between the threads; until it is
 * set, the pose record is still written, with VR_INIT false and zeroed values.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;

namespace VR_Runtime
{
    class MainThread
    {
        /// <summary>
        /// The threads are created when the class is first used but run only once Run starts them.
        /// They are foreground threads, and the two update loops never return, so they keep the
        /// process alive.
        /// </summary>
        private static Thread SteamVR_Init_Thread = new Thread(SteamVR_Init_Thread_event);
        private static Thread VR_Data_Update_Thread = new Thread(VR_Data_Update_Thread_event);
        private static Thread VR_Device_Info_Update_Thread = new Thread(VR_Device_Info_Update_Thread_event);

        /// <summary>
        /// Written once by the init thread and read each cycle by the pose thread; nothing sets it
        /// back to false.
        /// </summary>
        private static bool SteamVR_Init = false;

        /// <summary>
        /// The section size defaults to 1024 bytes, and the 80-byte marshaled VR_DATA record fits
        /// under the size cap that Map_Write checks.
        /// </summary>
        private static RENRITRO_MemoryMap RENRITRO_MemoryMap_VR_Data = new RENRITRO_MemoryMap("RENRITRO_VR_DATA");
        /// <summary>
        /// 2048 bytes leaves room for VR_DEVICE_INFO, whose marshaled size is 424 bytes: three
        /// 4-byte values, six 64-byte strings, a 16-byte version and three more 4-byte values.
        /// </summary>
        private static RENRITRO_MemoryMap RENRITRO_MemoryMap_VR_Device_Info = new RENRITRO_MemoryMap("RENRITRO_VR_DEVICE_INFO",2048);
        /// <summary>
        /// The pose thread passes these fields by ref to the native calls and then copies them into
        /// VR_DATA; they start at zero, which is what the record carries until initialization
        /// succeeds.
        /// </summary>
        public static double HMD = 0.0f;
        public static double HMD_Height = 0.0f;
        public static int index_left = 0;
        public static int index_right = 0;
        public static double yaw_left = 0.0f;
        public static double pitch_left = 0.0f;
        public static double roll_left = 0.0f;
        public static double yaw_right = 0.0f;
        public static double pitch_right = 0.0f;
        public static double roll_right = 0.0f;

        public static double hand_left = 0.0f;
        public static double hand_right = 0.0f;

        /// <summary>
        /// Marshaled with sequential layout and default alignment, with bool as a 4-byte value.
        /// VR_INIT is at 0, the left index at 4 and the left angles at 8–31. The right index is at
        /// 32, followed by 4 padding bytes, and the right angles at 40–63. HMD is at 64 and
        /// HMD_Height at 72, for 80 bytes in all. A reader in another process has to use this exact
        /// layout.
        /// </summary>
        private struct VR_DATA
        {
            public bool VR_INIT;
            public int Controller_index_Left;
            public double Yaw_Left;
            public double Pitch_Left;
            public double Roll_Left;
            public int Controller_index_Right;
            public double Yaw_Right;
            public double Pitch_Right;
            public double Roll_Right;
            public double HMD;
            public double HMD_Height;
        };

        /// <summary>
        /// Also sequential. The strings are marshaled inline as fixed ANSI buffers of their
        /// SizeConst length, so longer values are cut off, and the four VR_Device fields travel as
        /// 4-byte ints.
        /// </summary>
        private struct VR_DEVICE_INFO
        {
            public bool VR_INIT;
            public bool VR_Device_Real;
            public Openvr_Driver.VR_Device VR_Device;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string HMD_Prop_ControllerType_String_Runtime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string HMD_Prop_ModelNumber_String_Runtime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string Left_Controller_Prop_ControllerType_String_Runtime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string Left_Controller_Prop_ModelNumber_String_Runtime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string Right_Controller_Prop_ControllerType_String_Runtime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string Right_Controller_Prop_ModelNumber_String_Runtime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string inSteam_Version;
            public Openvr_Driver.VR_Device HMD_VR_Device;
            public Openvr_Driver.VR_Device L_Controller_VR_Device;
            public Openvr_Driver.VR_Device R_Controller_VR_Device;
        };

        /// <summary>
        /// Run fills this only after the threads are started, so device-info records written before
        /// Get_inSteam_Version returns carry an empty string.
        /// </summary>
        private static string inSteam_Version = string.Empty;

        [DllImport("kernel32.dll", CharSet = CharSet.None, ExactSpelling = false)]
        public static extern bool AllocConsole();

        [DllImport("kernel32.dll")]
        public static extern bool FreeConsole();

        /// <summary>
        /// The native entry points fill caller variables through ref; the pose thread passes the
        /// public static fields directly.
        /// </summary>
        [DllImport("TrackerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetHmdYaw(ref Double HmdYaw);

        [DllImport("TrackerDll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean Init(ref Int32 error);

        [DllImport("TrackerDll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Controller_GetYawPitchRoll(ref Int32 index_left, ref Int32 index_right, ref Double yaw_left, ref Double pitch_left, ref Double roll_left, ref Double yaw_right, ref Double pitch_right, ref Double roll_right);

        [DllImport("TrackerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetHmdHeight(ref Double HmdHeight);

        [DllImport("TrackerDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern string Get_VR_Path();

        [DllImport("TrackerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Loco_Mocap_HMD_pose_Update();

        /// <summary>
        /// Call this once only: starting the same Thread object a second time throws.
        /// </summary>
        public void Run()
        {
            SteamVR_Init_Thread.Start();
            VR_Data_Update_Thread.Start();
            VR_Device_Info_Update_Thread.Start();
            inSteam_Version = Get_inSteam_Version();
        }

        /// <summary>
        /// Appends a fixed driver path to the runtime directory from Get_VR_Path, after trimming
        /// trailing whitespace, and reports that file's version resource; "0.0.0" stands for a
        /// missing file.
        /// </summary>
        private static string Get_inSteam_Version()
        {
            string inSteam_Version = Get_VR_Path().TrimEnd() + "\\drivers\\00kat_insteam\\bin\\win64\\driver_00kat_insteam.dll";
            if (System.IO.File.Exists(inSteam_Version))
            {
                return System.Diagnostics.FileVersionInfo.GetVersionInfo(inSteam_Version).FileVersion;
            }
            else
            {
                return "0.0.0";
            }
        }

        private static void SteamVR_Init_Thread_event()
        {
            Int32 t = 0;
            // The error code written into t is not inspected. Any failure waits one second and
            // tries again, so this thread ends only after initialization succeeds.
            while (Init(ref t) == false)
            {
                System.Threading.Thread.Sleep(1000);
            }
            SteamVR_Init = true;
        }

        private static void VR_Data_Update_Thread_event()
        {
            while (true)
            {
                // The native calls are skipped until the flag is set, but the record below is
                // still published every cycle.
                if (SteamVR_Init)
                {
                    Controller_GetYawPitchRoll(ref index_left, ref index_right, ref yaw_left, ref pitch_left, ref roll_left, ref yaw_right, ref pitch_right, ref roll_right);
                    GetHmdYaw(ref HMD);
                    GetHmdHeight(ref HMD_Height);
                    Loco_Mocap_HMD_pose_Update();
                }

                // A fresh struct copies a snapshot of the statics so the whole record goes out in
                // one Map_Write.
                VR_DATA vr_data = new VR_DATA();
                vr_data.VR_INIT = SteamVR_Init;
                vr_data.Controller_index_Left = index_left;
                vr_data.Yaw_Left = yaw_left;
                vr_data.Pitch_Left = pitch_left;
                vr_data.Roll_Left = roll_left;
                vr_data.Controller_index_Right = index_right;
                vr_data.Yaw_Right = yaw_right;
                vr_data.Pitch_Right = pitch_right;
                vr_data.Roll_Right = roll_right;
                vr_data.HMD = HMD;
                vr_data.HMD_Height = HMD_Height;
                // StructToBytes yields 80 bytes here, which Map_Write copies to the start of the
                // section.
                RENRITRO_MemoryMap_VR_Data.Map_Write(RENRITRO_MemoryMap.StructToBytes(vr_data));

                // Limits publishing to at most about 100 records per second; the native calls add
                // to each period.
                System.Threading.Thread.Sleep(10);
            }
        }


        /// <summary>
        /// Runs once a second for the life of the process, rebuilding the device record from
        /// scratch on each pass through Openvr_Driver.
        /// </summary>
        private static void VR_Device_Info_Update_Thread_event()
        {
            while (true)
            {
                if (Program.Runtime_Only_For_RENRITRO_Gateway)
                {
                    // When the gateway flag is set, the process ends within about a second after
                    // no process with this name is running.
                    if(System.Diagnostics.Process.GetProcessesByName("RENRITRO Gateway").Length == 0)
                    {
                        Environment.Exit(0);
                    }
                }

                VR_DEVICE_INFO vr_device_info = new VR_DEVICE_INFO();

                // Must run before the copies below: it refreshes Openvr_Driver's static fields and
                // writes whether a left-hand controller was identified straight into the struct
                // field.
                Openvr_Driver.VR_Device_Data_Update(ref vr_device_info.VR_Device_Real);

                vr_device_info.VR_INIT = Openvr_Driver.OpenVR_Init;
                vr_device_info.VR_Device = Openvr_Driver.VR_Device_Now;
                vr_device_info.HMD_Prop_ControllerType_String_Runtime = Openvr_Driver.HMD_Prop_ControllerType_String_Runtime;
                vr_device_info.HMD_Prop_ModelNumber_String_Runtime = Openvr_Driver.HMD_Prop_ModelNumber_String_Runtime;
                vr_device_info.Left_Controller_Prop_ControllerType_String_Runtime = Openvr_Driver.Left_Controller_Prop_ControllerType_String_Runtime;
                vr_device_info.Left_Controller_Prop_ModelNumber_String_Runtime = Openvr_Driver.Left_Controller_Prop_ModelNumber_String_Runtime;
                vr_device_info.Right_Controller_Prop_ControllerType_String_Runtime = Openvr_Driver.Right_Controller_Prop_ControllerType_String_Runtime;
                vr_device_info.Right_Controller_Prop_ModelNumber_String_Runtime = Openvr_Driver.Right_Controller_Prop_ModelNumber_String_Runtime;
                vr_device_info.inSteam_Version = inSteam_Version;
                vr_device_info.HMD_VR_Device = Openvr_Driver.HMD_VR_Device;
                vr_device_info.L_Controller_VR_Device = Openvr_Driver.L_Controller_VR_Device;
                vr_device_info.R_Controller_VR_Device = Openvr_Driver.R_Controller_VR_Device;

                // The 424 bytes land at the start of the 2048-byte section; bytes after them keep
                // their earlier contents.
                RENRITRO_MemoryMap_VR_Device_Info.Map_Write(RENRITRO_MemoryMap.StructToBytes(vr_device_info));

                System.Threading.Thread.Sleep(1000);
            }
        }

	}
}
