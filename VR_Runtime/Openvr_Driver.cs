/*
 * Identifies the connected headset and hand controllers through OpenVR and keeps the result in
 * static fields that MainThread copies into shared memory. VR_Device_Data_Update is the entry
 * point. It queries the headset at device index 0, then the left and right controllers by role.
 * When a role lookup finds nothing usable, it falls back to scanning device indices. Finally it
 * picks one summary device type. Init connects to OpenVR as a background application and caches
 * the system interface on first success, so every query method calls it first and reports failure
 * while no connection exists.
 */
using Valve.VR;

namespace VR_Runtime
{
    class Openvr_Driver
    {
        /// <summary>
        /// Set once Init succeeds and never cleared; MainThread copies it into the device record as
        /// VR_INIT.
        /// </summary>
        public static bool OpenVR_Init = false;
        /// <summary>
        /// These six strings and the three VR_Device fields below are replaced on every
        /// VR_Device_Data_Update call. A property that could not be read becomes an empty string
        /// rather than keeping its earlier value.
        /// </summary>
        public static string HMD_Prop_ControllerType_String_Runtime = string.Empty;
        public static string HMD_Prop_ModelNumber_String_Runtime = string.Empty;
        public static string Left_Controller_Prop_ControllerType_String_Runtime = string.Empty;
        public static string Left_Controller_Prop_ModelNumber_String_Runtime = string.Empty;
        public static string Right_Controller_Prop_ControllerType_String_Runtime = string.Empty;
        public static string Right_Controller_Prop_ModelNumber_String_Runtime = string.Empty;
        /// <summary>
        /// After each update this is never None, because of the fallback at the end of
        /// VR_Device_Data_Update; the other three fields start as None.
        /// </summary>
        public static VR_Device VR_Device_Now = VR_Device.VIVE;
        public static VR_Device HMD_VR_Device = VR_Device.None;
        public static VR_Device L_Controller_VR_Device = VR_Device.None;
        public static VR_Device R_Controller_VR_Device = VR_Device.None;
        /// <summary>
        /// Null until Init succeeds; every method that uses it calls Init first and returns false
        /// when Init fails.
        /// </summary>
        private static CVRSystem cvrsystem;
        private static EVRInitError error;
        /// <summary>
        /// Passed as the buffer length on every string property read and used as the StringBuilder
        /// capacity, so property strings are limited to this buffer.
        /// </summary>
        private static uint Device_Name_Max_Length = 64;
       
        /// <summary>
        /// Fills the three refs for the headset and returns true when its type string was read. It
        /// returns false and leaves the refs as passed in when OpenVR is not connected or the read
        /// fails. VR_Device_Data_Update ignores the return value and relies only on the refs.
        /// </summary>
        private static bool Get_VR_HMD_Device(ref VR_Device vR_Device, ref string Prop_ControllerType_String, ref string Prop_ModelNumber_String)
        {
            if(Init())
            {
                ETrackedPropertyError Error = ETrackedPropertyError.TrackedProp_Success;
                // Each successful property read overwrites the builder's starting text; its
                // capacity matches the length passed to OpenVR.
                var sb = new System.Text.StringBuilder("KATVR", (int)Device_Name_Max_Length);
                // Index 0 is OpenVR's fixed headset index.
                cvrsystem.GetStringTrackedDeviceProperty(0, ETrackedDeviceProperty.Prop_ControllerType_String, sb, Device_Name_Max_Length, ref Error);
                if (Error == ETrackedPropertyError.TrackedProp_Success)
                {
                    Prop_ControllerType_String = sb.ToString().Trim();
                    // The same builder is reused for the model number. If this read fails, the
                    // model ref is left untouched, but the type mapping below still runs.
                    cvrsystem.GetStringTrackedDeviceProperty(0, ETrackedDeviceProperty.Prop_ModelNumber_String, sb, Device_Name_Max_Length, ref Error);
                    if (Error == ETrackedPropertyError.TrackedProp_Success)
                    {
                        Prop_ModelNumber_String = sb.ToString().Trim();
                    }

                    // Matches are exact and case-sensitive. Two type strings map to VIVE, and any
                    // unlisted string maps to Other, so a headset whose type was read is never
                    // reported as None.
                    if (Prop_ControllerType_String.Equals("holographic_hmd"))
                    {
                        vR_Device = VR_Device.MR;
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
                    else if (Prop_ControllerType_String.Equals("vive_cosmos"))
                    {
                        vR_Device = VR_Device.Cosmos;
                    }
                    else
                    {
                        vR_Device = VR_Device.Other;
                    }

                    return true;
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

        /// <summary>
        /// Fills type strings, model numbers and VR_Device values for both hands, first looking
        /// each hand up by its OpenVR role; L and R mark a hand that is still missing. The return
        /// value says only whether the left hand ended up identified; an unresolved right hand does
        /// not make it false.
        /// </summary>
        private static bool Get_VR_Controller_Device(ref VR_Device L_vR_Device, ref string L_Prop_ControllerType_String, ref string L_Prop_ModelNumber_String, ref VR_Device R_vR_Device, ref string R_Prop_ControllerType_String, ref string R_Prop_ModelNumber_String)
        {
            if (Init())
            {
                ETrackedPropertyError Error = ETrackedPropertyError.TrackedProp_Success;
                var sb = new System.Text.StringBuilder("KATVR", (int)Device_Name_Max_Length);
                uint L_Device_index = 0;
                uint R_Device_index = 0;
                bool L = false;
                bool R = false;

                // When no device holds the role, OpenVR returns its invalid index, which is far
                // above 64, so the hand is marked missing without any property read.
                L_Device_index = cvrsystem.GetTrackedDeviceIndexForControllerRole(ETrackedControllerRole.LeftHand);
                if (L_Device_index > 64)
                {
                    L = true;
                }
                else
                {
                    // A successful type read here accepts the device even when its type is
                    // unlisted, in which case it becomes Other; only a failed read sends the hand
                    // to the fallback scan.
                    cvrsystem.GetStringTrackedDeviceProperty(L_Device_index, ETrackedDeviceProperty.Prop_ControllerType_String, sb, Device_Name_Max_Length, ref Error);
                    if (Error == ETrackedPropertyError.TrackedProp_Success)
                    {
                        L_Prop_ControllerType_String = sb.ToString().Trim();
                        cvrsystem.GetStringTrackedDeviceProperty(L_Device_index, ETrackedDeviceProperty.Prop_ModelNumber_String, sb, Device_Name_Max_Length, ref Error);
                        if (Error == ETrackedPropertyError.TrackedProp_Success)
                        {
                            L_Prop_ModelNumber_String = sb.ToString().Trim();
                        }

                        // Controller type strings form a separate list from the headset's, and two
                        // of them map to MR.
                        if (L_Prop_ControllerType_String.Equals("holographic_controller"))
                        {
                            L_vR_Device = VR_Device.MR;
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
                        else if (L_Prop_ControllerType_String.Equals("vive_cosmos_controller"))
                        {
                            L_vR_Device = VR_Device.Cosmos;
                        }
                        else if (L_Prop_ControllerType_String.Equals("hpmotioncontroller"))
                        {
                            L_vR_Device = VR_Device.MR;
                        }
                        else
                        {
                            L_vR_Device = VR_Device.Other;
                        }
                    }
                    else
                    {
                        L = true;
                    }
                }

                // The right hand repeats the left-hand logic, sharing the same builder and Error
                // variable.
                R_Device_index = cvrsystem.GetTrackedDeviceIndexForControllerRole(ETrackedControllerRole.RightHand);
                if (R_Device_index > 64)
                {
                    R = true;
                }
                else
                {
                    cvrsystem.GetStringTrackedDeviceProperty(R_Device_index, ETrackedDeviceProperty.Prop_ControllerType_String, sb, Device_Name_Max_Length, ref Error);
                    if (Error == ETrackedPropertyError.TrackedProp_Success)
                    {
                        R_Prop_ControllerType_String = sb.ToString().Trim();
                        cvrsystem.GetStringTrackedDeviceProperty(R_Device_index, ETrackedDeviceProperty.Prop_ModelNumber_String, sb, Device_Name_Max_Length, ref Error);
                        if (Error == ETrackedPropertyError.TrackedProp_Success)
                        {
                            R_Prop_ModelNumber_String = sb.ToString().Trim();
                        }

                        if (R_Prop_ControllerType_String.Equals("holographic_controller"))
                        {
                            R_vR_Device = VR_Device.MR;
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
                        else if (R_Prop_ControllerType_String.Equals("vive_cosmos_controller"))
                        {
                            R_vR_Device = VR_Device.Cosmos;
                        }
                        else if (R_Prop_ControllerType_String.Equals("hpmotioncontroller"))
                        {
                            R_vR_Device = VR_Device.MR;
                        }
                        else
                        {
                            R_vR_Device = VR_Device.Other;
                        }
                    }
                    else
                    {
                        R = true;
                    }
                }

                // Fallback scan for the left hand. It walks indices 1 to 64, since 0 is the
                // headset, skips the index held by the right hand's role, and takes the first
                // device whose type is on the controller list. Unlike the direct lookup, unlisted
                // types are passed over, so the scan never yields Other.
                if (L)
                {
                    // Saved so the caller's string can be restored if no device matches.
                    string L_Type = L_Prop_ControllerType_String;
                    for (uint device_index = 1; device_index <= 64; device_index++)
                    {
                        // R_Device_index is still the role result here, possibly the invalid
                        // index, because the right-hand scan has not run yet.
                        if (device_index != R_Device_index)
                        {
                            cvrsystem.GetStringTrackedDeviceProperty(device_index, ETrackedDeviceProperty.Prop_ControllerType_String, sb, Device_Name_Max_Length, ref Error);
                            // The type string is assigned before the error check; a fruitless
                            // scan puts the caller's value back.
                            L_Prop_ControllerType_String = sb.ToString().Trim();
                            if (Error == ETrackedPropertyError.TrackedProp_Success)
                            {
                                // The model number is taken from the builder whether or not this
                                // read succeeded.
                                cvrsystem.GetStringTrackedDeviceProperty(device_index, ETrackedDeviceProperty.Prop_ModelNumber_String, sb, Device_Name_Max_Length, ref Error);
                                if (L_Prop_ControllerType_String.Equals("holographic_controller"))
                                {
                                    L_vR_Device = VR_Device.MR;
                                    // Recording the index matters because the right-hand scan
                                    // below skips it, so the two hands cannot claim the same
                                    // device.
                                    L_Device_index = device_index;
                                    L_Prop_ModelNumber_String = sb.ToString().Trim();
                                    L = false;
                                    break;
                                }
                                else if (L_Prop_ControllerType_String.Equals("oculus_touch"))
                                {
                                    L_vR_Device = VR_Device.Oculus;
                                    L_Device_index = device_index;
                                    L_Prop_ModelNumber_String = sb.ToString().Trim();
                                    L = false;
                                    break;
                                }
                                else if (L_Prop_ControllerType_String.Equals("vive_controller"))
                                {
                                    L_vR_Device = VR_Device.VIVE;
                                    L_Device_index = device_index;
                                    L_Prop_ModelNumber_String = sb.ToString().Trim();
                                    L = false;
                                    break;
                                }
                                else if (L_Prop_ControllerType_String.Equals("knuckles"))
                                {
                                    L_vR_Device = VR_Device.Index;
                                    L_Device_index = device_index;
                                    L_Prop_ModelNumber_String = sb.ToString().Trim();
                                    L = false;
                                    break;
                                }
                                else if (L_Prop_ControllerType_String.Equals("vive_cosmos_controller"))
                                {
                                    L_vR_Device = VR_Device.Cosmos;
                                    L_Device_index = device_index;
                                    L_Prop_ModelNumber_String = sb.ToString().Trim();
                                    L = false;
                                    break;
                                }
                                else if (L_Prop_ControllerType_String.Equals("hpmotioncontroller"))
                                {
                                    L_vR_Device = VR_Device.MR;
                                    L_Device_index = device_index;
                                    L_Prop_ModelNumber_String = sb.ToString().Trim();
                                    L = false;
                                    break;
                                }
                            }
                        }
                    }
                    if (L) { L_Prop_ControllerType_String = L_Type; }
                }

                // Worked case: neither role is assigned, and devices 3 and 4 both report the same
                // listed controller type. The left scan stops at 3 and sets L_Device_index to 3;
                // this scan then skips 3 and takes 4.
                if (R)
                {
                    string R_Type = R_Prop_ControllerType_String;
                    for (uint device_index = 1; device_index <= 64; device_index++)
                    {
                        // Compares against L_Device_index, which the left-hand scan above may have
                        // just set.
                        if (device_index != L_Device_index)
                        {
                            cvrsystem.GetStringTrackedDeviceProperty(device_index, ETrackedDeviceProperty.Prop_ControllerType_String, sb, Device_Name_Max_Length, ref Error);
                            R_Prop_ControllerType_String = sb.ToString().Trim();
                            if (Error == ETrackedPropertyError.TrackedProp_Success)
                            {
                                cvrsystem.GetStringTrackedDeviceProperty(device_index, ETrackedDeviceProperty.Prop_ModelNumber_String, sb, Device_Name_Max_Length, ref Error);
                                if (R_Prop_ControllerType_String.Equals("holographic_controller"))
                                {
                                    R_vR_Device = VR_Device.MR;
                                    R_Device_index = device_index;
                                    R_Prop_ModelNumber_String = sb.ToString().Trim();
                                    R = false;
                                    break;
                                }
                                else if (R_Prop_ControllerType_String.Equals("oculus_touch"))
                                {
                                    R_vR_Device = VR_Device.Oculus;
                                    R_Device_index = device_index;
                                    R_Prop_ModelNumber_String = sb.ToString().Trim();
                                    R = false;
                                    break;
                                }
                                else if (R_Prop_ControllerType_String.Equals("vive_controller"))
                                {
                                    R_vR_Device = VR_Device.VIVE;
                                    R_Device_index = device_index;
                                    R_Prop_ModelNumber_String = sb.ToString().Trim();
                                    R = false;
                                    break;
                                }
                                else if (R_Prop_ControllerType_String.Equals("knuckles"))
                                {
                                    R_vR_Device = VR_Device.Index;
                                    R_Device_index = device_index;
                                    R_Prop_ModelNumber_String = sb.ToString().Trim();
                                    R = false;
                                    break;
                                }
                                else if (R_Prop_ControllerType_String.Equals("vive_cosmos_controller"))
                                {
                                    R_vR_Device = VR_Device.Cosmos;
                                    R_Device_index = device_index;
                                    R_Prop_ModelNumber_String = sb.ToString().Trim();
                                    R = false;
                                    break;
                                }
                                else if (R_Prop_ControllerType_String.Equals("hpmotioncontroller"))
                                {
                                    R_vR_Device = VR_Device.MR;
                                    R_Device_index = device_index;
                                    R_Prop_ModelNumber_String = sb.ToString().Trim();
                                    R = false;
                                    break;
                                }
                            }
                        }
                    }
                    if (R) { R_Prop_ControllerType_String = R_Type; }
                }
                // Only the left-hand state decides the result.
                return !L;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Connects at most once per process. After a failure nothing is cached, so the next call
        /// tries OpenVR.Init again; since MainThread calls in once a second, an unavailable runtime
        /// is retried at that rate.
        /// </summary>
        private static bool Init()
        {
            if (OpenVR_Init)
            {
                return true;
            }

            cvrsystem = OpenVR.Init(ref error, EVRApplicationType.VRApplication_Background);
            if (error == EVRInitError.None)
            {
                OpenVR_Init = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The explicit int values travel in the shared device record, so readers in other
        /// processes depend on these numbers; None means not identified.
        /// </summary>
        public enum VR_Device : int
        {
            None = 0,
            VIVE = 1,
            Oculus = 2,
            MR = 3,
            Index = 4,
            Cosmos = 5,
            Other = 6
        }

        /// <summary>
        /// Queries the headset and then the controllers, and publishes the results to the static
        /// fields. Every output starts empty or None, so anything not read on this pass is reported
        /// that way rather than as a stale value. Data_Real receives the controller method's
        /// result.
        /// </summary>
        public static void VR_Device_Data_Update(ref bool Data_Real)
        {
            string HMD_Prop_ControllerType_String = string.Empty;
            string HMD_Prop_ModelNumber_String = string.Empty;
            string Left_Controller_Prop_ControllerType_String = string.Empty;
            string Left_Controller_Prop_ModelNumber_String = string.Empty;
            string Right_Controller_Prop_ControllerType_String = string.Empty;
            string Right_Controller_Prop_ModelNumber_String = string.Empty;

            VR_Device HMD = VR_Device.None;
            VR_Device L_Controller = VR_Device.None;
            VR_Device R_Controller = VR_Device.None;
            Get_VR_HMD_Device(ref HMD, ref HMD_Prop_ControllerType_String, ref HMD_Prop_ModelNumber_String);
            Data_Real = Get_VR_Controller_Device(ref L_Controller, ref Left_Controller_Prop_ControllerType_String, ref Left_Controller_Prop_ModelNumber_String, ref R_Controller, ref Right_Controller_Prop_ControllerType_String, ref Right_Controller_Prop_ModelNumber_String);

            // These writes are not synchronized; the device-info thread that called this method
            // reads them right after it returns.
            HMD_VR_Device = HMD;
            L_Controller_VR_Device = L_Controller;
            R_Controller_VR_Device = R_Controller;
            Openvr_Driver.HMD_Prop_ControllerType_String_Runtime = HMD_Prop_ControllerType_String;
            Openvr_Driver.HMD_Prop_ModelNumber_String_Runtime = HMD_Prop_ModelNumber_String;
            Openvr_Driver.Left_Controller_Prop_ControllerType_String_Runtime = Left_Controller_Prop_ControllerType_String;
            Openvr_Driver.Left_Controller_Prop_ModelNumber_String_Runtime = Left_Controller_Prop_ModelNumber_String;
            Openvr_Driver.Right_Controller_Prop_ControllerType_String_Runtime = Right_Controller_Prop_ControllerType_String;
            Openvr_Driver.Right_Controller_Prop_ModelNumber_String_Runtime = Right_Controller_Prop_ModelNumber_String;
            // The summary type comes from the left controller, then the right, then the headset,
            // and Other or None ends as VIVE. If left is None and right is Index, the result is
            // Index. If left is Other, the chain stops at Other, which becomes VIVE even when the
            // right hand is Index. If all are None, the result is VIVE.
            VR_Device_Now = L_Controller;
            if (VR_Device_Now == VR_Device.None)
            {
                VR_Device_Now = R_Controller;
            }
            if (VR_Device_Now == VR_Device.None)
            {
                VR_Device_Now = HMD;
            }

            if (VR_Device_Now == VR_Device.Other || VR_Device_Now == VR_Device.None)
            {
                VR_Device_Now = VR_Device.VIVE;
            }
        }
    }
}
