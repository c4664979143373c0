/*
 * Detects which headset and hand controllers the OpenVR runtime reports, and publishes a text
 * description of each one. VR_Device_Data_Update is the entry point: it calls Get_VR_HMD_Device
 * and then Get_VR_Controller_Device. Each of these first calls Init, so the shared cvrsystem
 * handle is created once and then reused. Each lookup reads the controller-type and model-number
 * string properties into a reused StringBuilder and maps the type string to a VR_Device family.
 * The results go to three named memory maps, one string per device, and are then copied into the
 * public static Runtime strings.
 */
using System;
using System.Text;

namespace GalbeRio
{
    class Openvr_Driver
    {	
		/// <summary>
		/// Set once Init has obtained a CVRSystem, and never cleared in this class, so later calls
		/// skip OpenVR.Init entirely.
		/// </summary>
		private static bool OpenVR_Init = false;

        /// <summary>
        /// One shared-memory map per device, each written on every VR_Device_Data_Update with a
        /// single "Type***ControllerType***Model" string.
        /// </summary>
        private static GalbeRio.Walker.RENRITRO_MemoryMap RENRITRO_MemoryMap_VR_Device_HMD = new Walker.RENRITRO_MemoryMap("VR_DEVICE_INFO_HMD", 1024);
        private static GalbeRio.Walker.RENRITRO_MemoryMap RENRITRO_MemoryMap_VR_Device_L_Controller = new Walker.RENRITRO_MemoryMap("VR_DEVICE_INFO_L_Controller", 1024);
        private static GalbeRio.Walker.RENRITRO_MemoryMap RENRITRO_MemoryMap_VR_Device_R_Controller = new Walker.RENRITRO_MemoryMap("VR_DEVICE_INFO_R_Controller", 1024);
        /// <summary>
        /// Public copies of the last update's property strings. They are assigned after the
        /// memory-map writes, so they always match the text just written.
        /// </summary>
        public static string HMD_Prop_ControllerType_String_Runtime = string.Empty;
        public static string HMD_Prop_ModelNumber_String_Runtime    = string.Empty;
        
        public static string Left_Controller_Prop_ControllerType_String_Runtime = string.Empty;
        public static string Left_Controller_Prop_ModelNumber_String_Runtime    = string.Empty;

        public static string Right_Controller_Prop_ControllerType_String_Runtime = string.Empty;
        public static string Right_Controller_Prop_ModelNumber_String_Runtime = string.Empty;

        /// <summary>
        /// Used both as the StringBuilder capacity and as the buffer length passed to
        /// GetStringTrackedDeviceProperty, so the two sizes stay equal.
        /// </summary>
        private static uint Device_Name_Max_Length = 64;

        /// <summary>
        /// The member name, through ToString, is the first field of each memory-map string, so
        /// renaming a member changes the published text.
        /// </summary>
        public enum VR_Device
        {
            None = 0,
            VIVE = 1,
            Oculus = 2,
            WMR = 3,
            Index = 4,
            Other = 5
        }
        //////////////VR--DEVICE——Check/////////////////

        private static Valve.VR.CVRSystem cvrsystem;
        /// <summary>
        /// Receives the init error code from OpenVR.Init.
        /// </summary>
        private static Valve.VR.EVRInitError error;

        /// <summary>
        /// Returns true only when the headset's controller-type property was read. On false the ref
        /// arguments keep the caller's values. A failed model-number read also leaves that argument
        /// untouched while the type is still mapped.
        /// </summary>
        private static bool Get_VR_HMD_Device(ref VR_Device vR_Device, ref string Prop_ControllerType_String, ref string Prop_ModelNumber_String)
        {
            if (Init())
            {
                // status is passed by ref, and each property call overwrites it, so it is tested
                // right after every read.
                Valve.VR.ETrackedPropertyError status = Valve.VR.ETrackedPropertyError.TrackedProp_Success;

                // One builder is reused for every read; each GetStringTrackedDeviceProperty call
                // replaces its contents before ToString is taken.
                StringBuilder sb = new StringBuilder("KATVR", (int)Device_Name_Max_Length);

                cvrsystem.GetStringTrackedDeviceProperty(Valve.VR.OpenVR.k_unTrackedDeviceIndex_Hmd, Valve.VR.ETrackedDeviceProperty.Prop_ControllerType_String, sb, Device_Name_Max_Length, ref status);
                if (status == Valve.VR.ETrackedPropertyError.TrackedProp_Success)
				{
                    Prop_ControllerType_String = sb.ToString().Trim();

                    cvrsystem.GetStringTrackedDeviceProperty(Valve.VR.OpenVR.k_unTrackedDeviceIndex_Hmd, Valve.VR.ETrackedDeviceProperty.Prop_ModelNumber_String, sb, Device_Name_Max_Length, ref status);
                    if (status == Valve.VR.ETrackedPropertyError.TrackedProp_Success)
                        Prop_ModelNumber_String = sb.ToString().Trim();

                    // Exact, case-sensitive matches. "vive" and "vive_pro" both map to VIVE, and
                    // any other string, including an empty one, maps to Other.
                    if (Prop_ControllerType_String.Equals("holographic_hmd"))
                    {
                        vR_Device = VR_Device.WMR;
                    }
                    else if (Prop_ControllerType_String.Equals("rift"))
                    {
                        vR_Device = VR_Device.Oculus;
                    }
                    else if (Prop_ControllerType_String.Equals("vive"))
                    {
                        vR_Device = VR_Device.VIVE;
                    }
                    else if (Prop_ControllerType_String.Equals("vive_pro"))
                    {
                        vR_Device = VR_Device.VIVE;
                    }
                    else if (Prop_ControllerType_String.Equals("indexhmd"))
                    {
                        vR_Device = VR_Device.Index;
                    }
                    else
                        vR_Device = VR_Device.Other;

                    return true;
                }

                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Resolves each hand first by its controller role. Only when a role index is out of range
        /// does it fall back to scanning devices. If a role index is valid but its type read fails,
        /// there is no scan and that hand's type stays at the caller's value.
        /// </summary>
        private static void Get_VR_Controller_Device(ref VR_Device L_vR_Device, ref string L_Prop_ControllerType_String, ref string L_Prop_ModelNumber_String, ref VR_Device R_vR_Device, ref string R_Prop_ControllerType_String, ref string R_Prop_ModelNumber_String)
        {
            if (Init())
            {
                Valve.VR.ETrackedPropertyError status = Valve.VR.ETrackedPropertyError.TrackedProp_Success;

                StringBuilder sb = new StringBuilder("KATVR", (int)Device_Name_Max_Length);

                uint lefthand = 0;
                uint righthand = 0;
                var l_id_err = false;
                var r_id_err = false; 

                // An index above the maximum device count, such as the invalid index returned when
                // no device holds the role, marks the hand as missing for the fallback scan.
                lefthand = cvrsystem.GetTrackedDeviceIndexForControllerRole(Valve.VR.ETrackedControllerRole.LeftHand);
                if (lefthand > Valve.VR.OpenVR.k_unMaxTrackedDeviceCount)
                    l_id_err = true;
                else
                {
                    cvrsystem.GetStringTrackedDeviceProperty(lefthand, Valve.VR.ETrackedDeviceProperty.Prop_ControllerType_String, sb, Device_Name_Max_Length, ref status);
                    if (status == Valve.VR.ETrackedPropertyError.TrackedProp_Success)
                    {
                        L_Prop_ControllerType_String = sb.ToString().Trim();

                        cvrsystem.GetStringTrackedDeviceProperty(lefthand, Valve.VR.ETrackedDeviceProperty.Prop_ModelNumber_String, sb, Device_Name_Max_Length, ref status);
                        if (status == Valve.VR.ETrackedPropertyError.TrackedProp_Success)
                            L_Prop_ModelNumber_String = sb.ToString().Trim();

                        // Controller type strings map the same way as for the headset, with
                        // "knuckles" mapping to Index; an unrecognised string gives Other.
                        if (L_Prop_ControllerType_String.Equals("holographic_controller"))
                        {
                            L_vR_Device = VR_Device.WMR;
                        }
                        else if (L_Prop_ControllerType_String.Equals("oculus_touch"))
                        {
                            L_vR_Device = VR_Device.Oculus;
                        }
                        else if (L_Prop_ControllerType_String.Equals("vive_controller"))
                        {
                            L_vR_Device = VR_Device.VIVE;
                        }
                        else if (L_Prop_ControllerType_String.Equals("knuckles"))
                        {
                            L_vR_Device = VR_Device.Index;
                        }
                        else
                            L_vR_Device = VR_Device.Other;
                    }
                }

                // The right hand is looked up independently of the left; the same reuse of sb and
                // status applies.
                righthand = cvrsystem.GetTrackedDeviceIndexForControllerRole(Valve.VR.ETrackedControllerRole.RightHand);
                if (righthand > Valve.VR.OpenVR.k_unMaxTrackedDeviceCount)
                    r_id_err = true;
                else
                {
                    cvrsystem.GetStringTrackedDeviceProperty(righthand, Valve.VR.ETrackedDeviceProperty.Prop_ControllerType_String, sb, Device_Name_Max_Length, ref status);
                    if (status == Valve.VR.ETrackedPropertyError.TrackedProp_Success)
                    {
                        R_Prop_ControllerType_String = sb.ToString().Trim();

                        cvrsystem.GetStringTrackedDeviceProperty(righthand, Valve.VR.ETrackedDeviceProperty.Prop_ModelNumber_String, sb, Device_Name_Max_Length, ref status);
                        if (status == Valve.VR.ETrackedPropertyError.TrackedProp_Success)
                            R_Prop_ModelNumber_String = sb.ToString().Trim();

                        if (R_Prop_ControllerType_String.Equals("holographic_controller"))
                        {
                            R_vR_Device = VR_Device.WMR;
                        }
                        else if (R_Prop_ControllerType_String.Equals("oculus_touch"))
                        {
                            R_vR_Device = VR_Device.Oculus;
                        }
                        else if (R_Prop_ControllerType_String.Equals("vive_controller"))
                        {
                            R_vR_Device = VR_Device.VIVE;
                        }
                        else if (R_Prop_ControllerType_String.Equals("knuckles"))
                        {
                            R_vR_Device = VR_Device.Index;
                        }
                        else
                            R_vR_Device = VR_Device.Other;
                    }
                }

                if (l_id_err)
                {
                    // The runtime reported no left-hand device, so scan the tracked devices for
                    // the first one whose type is a known controller family. Index 0 is the HMD,
                    // so the scan starts at 1. The right hand's index is skipped so both hands
                    // never resolve to the same controller. If nothing matches, the type stays
                    // None and the type string keeps the caller's value.
                    string L_Type = L_Prop_ControllerType_String;
                    for (UInt32 i = 1; i <= Valve.VR.OpenVR.k_unMaxTrackedDeviceCount; i++)
                    {
                        if (i != righthand)
                        {
                            cvrsystem.GetStringTrackedDeviceProperty(i, Valve.VR.ETrackedDeviceProperty.Prop_ControllerType_String, sb, Device_Name_Max_Length, ref status);
                            // The type string is overwritten for every scanned device, whether or
                            // not the read succeeded, which is why its incoming value was kept in
                            // L_Type before the loop.
                            L_Prop_ControllerType_String = sb.ToString().Trim();

                            if (status == Valve.VR.ETrackedPropertyError.TrackedProp_Success)
                            {
                                // The model number is read into sb before the type is matched, so
                                // each matching branch can copy it. Setting lefthand to i both
                                // records the match and lets the right-hand scan skip this device.
                                cvrsystem.GetStringTrackedDeviceProperty(i, Valve.VR.ETrackedDeviceProperty.Prop_ModelNumber_String, sb, Device_Name_Max_Length, ref status);

                                if (L_Prop_ControllerType_String.Equals("holographic_controller"))
                                {
                                    L_vR_Device = VR_Device.WMR;
                                    lefthand = i;
                                    L_Prop_ModelNumber_String = sb.ToString().Trim();
                                    break;
                                }
                                else if (L_Prop_ControllerType_String.Equals("oculus_touch"))
                                {
                                    L_vR_Device = VR_Device.Oculus;
                                    lefthand = i;
                                    L_Prop_ModelNumber_String = sb.ToString().Trim();
                                    break;
                                }
                                else if (L_Prop_ControllerType_String.Equals("vive_controller"))
                                {
                                    L_vR_Device = VR_Device.VIVE;
                                    lefthand = i;
                                    L_Prop_ModelNumber_String = sb.ToString().Trim();
                                    break;
                                }
                                else if (L_Prop_ControllerType_String.Equals("knuckles"))
                                {
                                    L_vR_Device = VR_Device.Index;
                                    lefthand = i;
                                    L_Prop_ModelNumber_String = sb.ToString().Trim();
                                    break;
                                }
                            }
                        }
                    }
                    // lefthand is still out of range only if no device matched, and then the saved
                    // type string is put back. The model string is untouched in that case.
                    if (lefthand > Valve.VR.OpenVR.k_unMaxTrackedDeviceCount) { L_Prop_ControllerType_String = L_Type; }
                }

                // This scan skips lefthand, which the left scan may just have set, so the left
                // scan must run first. Example: no roles assigned and two "knuckles" devices at
                // indices 1 and 2; the left hand takes 1 and the right hand then takes 2.
                if (r_id_err)
                {
                    string R_Type = R_Prop_ControllerType_String;
                    for (UInt32 i = 1; i <= Valve.VR.OpenVR.k_unMaxTrackedDeviceCount; i++)
                    {
                        if (i != lefthand)
                        {
                            cvrsystem.GetStringTrackedDeviceProperty(i, Valve.VR.ETrackedDeviceProperty.Prop_ControllerType_String, sb, Device_Name_Max_Length, ref status);
                            R_Prop_ControllerType_String = sb.ToString().Trim();

                            if (status == Valve.VR.ETrackedPropertyError.TrackedProp_Success)
                            {
                                cvrsystem.GetStringTrackedDeviceProperty(i, Valve.VR.ETrackedDeviceProperty.Prop_ModelNumber_String, sb, Device_Name_Max_Length, ref status);

                                if (R_Prop_ControllerType_String.Equals("holographic_controller"))
                                {
                                    R_vR_Device = VR_Device.WMR;
                                    righthand = i;
                                    R_Prop_ModelNumber_String = sb.ToString().Trim();
                                    break;
                                }
                                else if (R_Prop_ControllerType_String.Equals("oculus_touch"))
                                {
                                    R_vR_Device = VR_Device.Oculus;
                                    righthand = i;
                                    R_Prop_ModelNumber_String = sb.ToString().Trim();
                                    break;
                                }
                                else if (R_Prop_ControllerType_String.Equals("vive_controller"))
                                {
                                    R_vR_Device = VR_Device.VIVE;
                                    righthand = i;
                                    R_Prop_ModelNumber_String = sb.ToString().Trim();
                                    break;
                                }
                                else if (R_Prop_ControllerType_String.Equals("knuckles"))
                                {
                                    R_vR_Device = VR_Device.Index;
                                    righthand = i;
                                    R_Prop_ModelNumber_String = sb.ToString().Trim();
                                    break;
                                }
                            }
                        }
                    }
                    // Same restore as for the left hand: only an unmatched scan puts back the
                    // incoming type string.
                    if (righthand > Valve.VR.OpenVR.k_unMaxTrackedDeviceCount) { R_Prop_ControllerType_String = R_Type; }
                }
            }
            else return;
        }


        /// <summary>
        /// Lazily creates the shared CVRSystem. A failed OpenVR.Init returns false without setting
        /// the flag, so the next call tries again.
        /// </summary>
        private static bool Init()
        {
            if (OpenVR_Init)
                return true;
            else
            {
                // The handle is stored and tested in one expression; a null result means the
                // runtime could not be reached as a background application.
                if((cvrsystem = Valve.VR.OpenVR.Init(ref error, Valve.VR.EVRApplicationType.VRApplication_Background))!=null)
                {
                    OpenVR_Init = true;
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Locals start as empty strings and None, so when Init fails every memory map receives
        /// "None******" and every Runtime string becomes empty.
        /// </summary>
        public static void VR_Device_Data_Update()
        {
            string hmd_Prop_ControllerType_String = string.Empty;
            string hmd_Prop_ModelNumber_String = string.Empty;

            string l_Prop_ControllerType_String = string.Empty;
            string l_Prop_ModelNumber_String = string.Empty;

            string r_Prop_ControllerType_String = string.Empty;
            string r_Prop_ModelNumber_String = string.Empty;

            VR_Device hmd_type = VR_Device.None;
            VR_Device l_type = VR_Device.None;
            VR_Device r_type = VR_Device.None;

            // The headset is queried before the controllers, and each query calls Init on its own;
            // the boolean result is not consulted, because the written text reflects failure
            // through its defaults.
            Get_VR_HMD_Device(ref hmd_type, ref hmd_Prop_ControllerType_String, ref hmd_Prop_ModelNumber_String);
            // Example: a headset reporting type "vive_pro" and model "M" yields
            // "VIVE***vive_pro***M".
            RENRITRO_MemoryMap_VR_Device_HMD.Map_Write(hmd_type.ToString() + "***" + hmd_Prop_ControllerType_String + "***" + hmd_Prop_ModelNumber_String);



            // A single call fills both hands, because the fallback scans need each hand's index to
            // avoid assigning one controller to both sides.
            Get_VR_Controller_Device(ref l_type, ref l_Prop_ControllerType_String, ref l_Prop_ModelNumber_String, ref r_type ,ref r_Prop_ControllerType_String, ref r_Prop_ModelNumber_String);
            RENRITRO_MemoryMap_VR_Device_L_Controller.Map_Write(l_type.ToString() + "***" + l_Prop_ControllerType_String + "***" + l_Prop_ModelNumber_String);
            RENRITRO_MemoryMap_VR_Device_R_Controller.Map_Write(r_type.ToString() + "***" + r_Prop_ControllerType_String + "***" + r_Prop_ModelNumber_String);



            // The static fields are replaced wholesale on each update, including with empty
            // strings when nothing was read.
            HMD_Prop_ControllerType_String_Runtime = hmd_Prop_ControllerType_String;
            HMD_Prop_ModelNumber_String_Runtime     = hmd_Prop_ModelNumber_String;

            Left_Controller_Prop_ControllerType_String_Runtime =  l_Prop_ControllerType_String;
            Left_Controller_Prop_ModelNumber_String_Runtime = l_Prop_ModelNumber_String;

            Right_Controller_Prop_ControllerType_String_Runtime = r_Prop_ControllerType_String;
            Right_Controller_Prop_ModelNumber_String_Runtime = r_Prop_ModelNumber_String;
        }
    }    
}
