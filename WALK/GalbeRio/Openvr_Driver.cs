/*
 * Pulls one snapshot of headset and controller information from VR_Runtime_Interface and copies it
 * into static fields that other code can read. Each call to VR_Device_Data_Update then writes one
 * text record per device into its own named memory map. Every call overwrites all mirrored fields,
 * but VR_Device_Now changes only when the snapshot marks its device as real. There is no locking,
 * so concurrent callers would race on the shared statics and maps.
 */
using GalbeRio.Runtime;

namespace GalbeRio
{
    internal class Openvr_Driver
    {
        /// <summary>
        /// Map_Write stores the enum's member name through ToString, so a headset reported as 4 is
        /// written as "Index".
        /// </summary>
        public enum VR_Device
        {
            None = 0,
            VIVE = 1,
            Oculus = 2,
            MR = 3,
            Index = 4,
            Cosmos = 5,
            Other = 6
        }
        public static VR_Device HMD_VR_Device;
        public static VR_Device L_Controller_VR_Device;
        public static VR_Device R_Controller_VR_Device;
        /// <summary>
        /// There is one map per device, each created with its name and 1024 when the class is first
        /// used, and reused on every update.
        /// </summary>
        static RENRITRO_MemoryMap RENRITRO_MemoryMap_VR_Device_HMD = new RENRITRO_MemoryMap("VR_DEVICE_INFO_HMD", 1024);
        static RENRITRO_MemoryMap RENRITRO_MemoryMap_VR_Device_L_Controller = new RENRITRO_MemoryMap("VR_DEVICE_INFO_L_Controller", 1024);
        static RENRITRO_MemoryMap RENRITRO_MemoryMap_VR_Device_R_Controller = new RENRITRO_MemoryMap("VR_DEVICE_INFO_R_Controller", 1024);



        public static string HMD_Prop_ControllerType_String_Runtime = "";
        public static string HMD_Prop_ModelNumber_String_Runtime = "";
        public static string Left_Controller_Prop_ControllerType_String_Runtime = "";
        public static string Left_Controller_Prop_ModelNumber_String_Runtime = "";

        public static string Right_Controller_Prop_ControllerType_String_Runtime = "";
        public static string Right_Controller_Prop_ModelNumber_String_Runtime = "";


        /// <summary>
        /// VR_Device_Now starts as VIVE and keeps that value until a snapshot marks its device as
        /// real.
        /// </summary>
        public static VR_Device VR_Device_Now = VR_Device.VIVE;
        public static VR_Device VR_Device_Last = VR_Device.VIVE;
        public static bool OPENVR_INIT = false;

        public static void VR_Device_Data_Update()
        {

            VR_Runtime_Interface.VR_DEVICE_INFO VR_Device_Real = new VR_Runtime_Interface.VR_DEVICE_INFO();

            // The runtime fills the struct through the ref argument, so all the fields below come
            // from this one read.
            VR_Runtime_Interface.VR_DEVICE_INFO_GET(ref VR_Device_Real);

            OPENVR_INIT = VR_Device_Real.VR_INIT;

            HMD_Prop_ControllerType_String_Runtime = VR_Device_Real.HMD_Prop_ControllerType_String_Runtime;
            HMD_Prop_ModelNumber_String_Runtime = VR_Device_Real.HMD_Prop_ModelNumber_String_Runtime;
            Left_Controller_Prop_ControllerType_String_Runtime = VR_Device_Real.Left_Controller_Prop_ControllerType_String_Runtime;
            Left_Controller_Prop_ModelNumber_String_Runtime = VR_Device_Real.Left_Controller_Prop_ModelNumber_String_Runtime;
            Right_Controller_Prop_ControllerType_String_Runtime = VR_Device_Real.Right_Controller_Prop_ControllerType_String_Runtime;
            Right_Controller_Prop_ModelNumber_String_Runtime = VR_Device_Real.Right_Controller_Prop_ModelNumber_String_Runtime;

            HMD_VR_Device = VR_Device_Real.HMD_VR_Device;
            L_Controller_VR_Device = VR_Device_Real.L_Controller_VR_Device;
            R_Controller_VR_Device = VR_Device_Real.R_Controller_VR_Device;

            // When the flag is false, the earlier value stays, which is VIVE if no real device has
            // been seen yet.
            if (VR_Device_Real.VR_Device_Real == true)
            {
                VR_Device_Now = VR_Device_Real.VR_Device;
            }

            VR_Device_Last = VR_Device_Now;

            // Each record joins three parts with "***", so a reader splits on that marker to get
            // device kind, controller type and model number in that order.
            RENRITRO_MemoryMap_VR_Device_HMD.Map_Write(HMD_VR_Device.ToString() + "***" + HMD_Prop_ControllerType_String_Runtime + "***" + HMD_Prop_ModelNumber_String_Runtime);
            RENRITRO_MemoryMap_VR_Device_L_Controller.Map_Write(L_Controller_VR_Device.ToString() + "***" + Left_Controller_Prop_ControllerType_String_Runtime + "***" + Left_Controller_Prop_ModelNumber_String_Runtime);
            RENRITRO_MemoryMap_VR_Device_R_Controller.Map_Write(R_Controller_VR_Device.ToString() + "***" + Right_Controller_Prop_ControllerType_String_Runtime + "***" + Right_Controller_Prop_ModelNumber_String_Runtime);

        }

    }


}
