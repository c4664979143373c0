/*
 * Reads VR tracking and device data that another process publishes through two named memory maps,
 * and can launch that process. VR_Runtime_Open starts VR_Runtime.exe; VR_DATA_GET and
 * VR_DEVICE_INFO_GET then each read one struct snapshot from their map. VR_DATA_GET also appends
 * yaw, HMD and HMD height values to four static lists that act as a shared sliding window, and
 * sets VR_Crash_Can_Check once that window is full.
 */
using GalbeRio.Runtime;
using static GalbeRio.Openvr_Driver;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace GalbeRio
{
    class VR_Runtime_Interface
    {
        /// <summary>
        /// Map created with the name RENRITRO_VR_DATA and a size argument of 1024; VR_DATA_GET
        /// reads a whole VR_DATA from it on every call.
        /// </summary>
        static RENRITRO_MemoryMap RENRITRO_MemoryMap_VR_Data = new RENRITRO_MemoryMap("RENRITRO_VR_DATA", 1024);

        /// <summary>
        /// Sequential layout makes field order fix the offsets read from the map, so adding,
        /// removing or reordering fields shifts every later field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct VR_DATA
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
        /// Separate map created with the name RENRITRO_VR_DEVICE_INFO and a size argument of 2048,
        /// read whole by VR_DEVICE_INFO_GET.
        /// </summary>
        static RENRITRO_MemoryMap RENRITRO_MemoryMap_VR_Device_Info = new RENRITRO_MemoryMap("RENRITRO_VR_DEVICE_INFO", 2048);
        [StructLayout(LayoutKind.Sequential)]
        public struct VR_DEVICE_INFO
        {

            public bool VR_INIT;
            public bool VR_Device_Real;
            public Openvr_Driver.VR_Device VR_Device;

            /// <summary>
            /// ByValTStr stores each string inline as a fixed 64-character buffer, so these fields
            /// take fixed space and set the offsets of the fields after them.
            /// </summary>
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

            public VR_Device HMD_VR_Device;
            public VR_Device L_Controller_VR_Device;
            public VR_Device R_Controller_VR_Device;
        };

        /// <summary>
        /// Runs VR_Runtime.exe from the application base directory with that directory as working
        /// directory, and returns without waiting for the process; a missing file makes Start
        /// throw.
        /// </summary>
        public static void VR_Runtime_Open()
        {
            Process vrRuntime = new Process();
            vrRuntime.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "\\VR_Runtime.exe";
            vrRuntime.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            vrRuntime.Start();
        }

        /// <summary>
        /// Cap for the four history lists; because the add branch runs while Count &lt;= 1000, each
        /// list grows to 1001 entries.
        /// </summary>
        static int List_Max = 1000;

        public static List<double> Yaw_Left = new List<double>();
        public static List<double> Yaw_Right = new List<double>();
        public static List<double> HMD = new List<double>();
        public static List<double> HMD_Height = new List<double>();

        /// <summary>
        /// Set to true the first time the history window is full; nothing here resets it.
        /// </summary>
        public static bool VR_Crash_Can_Check = false;



        /// <summary>
        /// Overwrites DATA with a fresh read, and records history only when VR_INIT is set. Only
        /// Yaw_Left.Count is tested; the four lists stay the same length because they are added to
        /// and trimmed together. Example: at Count 1000 the add branch grows each list to 1001; the
        /// next call sees 1001 &gt; 1000, drops index 0 and appends, so the length stays 1001.
        /// </summary>
        public static void VR_DATA_GET(ref VR_DATA DATA)
        {
            DATA = (VR_DATA)RENRITRO_MemoryMap_VR_Data.Map_Read(typeof(VR_DATA));

            if (DATA.VR_INIT)
            {
                if (Yaw_Left.Count <= List_Max)
                {
                    Yaw_Left.Add(DATA.Yaw_Left);
                    Yaw_Right.Add(DATA.Yaw_Right);
                    HMD.Add(DATA.HMD);
                    HMD_Height.Add(DATA.HMD_Height);
                }
                else
                {
                    VR_Crash_Can_Check = true;

                    Yaw_Left.RemoveAt(0);
                    Yaw_Right.RemoveAt(0);
                    HMD.RemoveAt(0);
                    HMD_Height.RemoveAt(0);

                    Yaw_Left.Add(DATA.Yaw_Left);
                    Yaw_Right.Add(DATA.Yaw_Right);
                    HMD.Add(DATA.HMD);
                    HMD_Height.Add(DATA.HMD_Height);
                }
            }
        }

        public static void VR_DEVICE_INFO_GET(ref VR_DEVICE_INFO INFO)
        {
            // Overwrites INFO with a full snapshot; unlike VR_DATA_GET it keeps no history and
            // does not check VR_INIT.
            INFO = (VR_DEVICE_INFO)RENRITRO_MemoryMap_VR_Device_Info.Map_Read(typeof(VR_DEVICE_INFO));
        }
    }
}
