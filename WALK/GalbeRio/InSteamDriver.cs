/*
 * Polls the VR runtime through VR_Runtime_Interface.VR_DATA_GET and publishes the results.
 * VR_Data_Update copies controller indices, orientations and HMD values into public static fields
 * and turns each controller's yaw and roll pair into a heading in whole degrees. It then writes
 * the two controller indices to the "RenritroInSteamSharedData" map. While VR_Runtime_Exist is
 * false, or the runtime reports it is not initialized, the fields keep their previous values and
 * the map receives -1 for both indices.
 */
using System;

namespace GalbeRio
{
    class InSteamDriver
    {
        public static Runtime.RENRITRO_MemoryMap RenritroInSteamSharedData = new Runtime.RENRITRO_MemoryMap("RenritroInSteamSharedData", 1024);

        public static Runtime.RENRITRO_MemoryMap RENRITROMemory = new Runtime.RENRITRO_MemoryMap("RenritroValue", 256);
        public static Runtime.RENRITRO_MemoryMap RENRITROMemory_D = new Runtime.RENRITRO_MemoryMap("RenritroValue_D", 256);
        public static Runtime.RENRITRO_MemoryMap InSteamMemory = new Runtime.RENRITRO_MemoryMap("RenritroInSteam", 1024);

        public static int InSteamMode = 0;

        public enum ControlComponent
        {
            Invalid = 0,
            TouchpadTouch = 1,
            TouchpadPress = 2,
            Trigger = 3,
            Grip = 4,
            Joystick_MR = 5,
            Joystick_OC_Touch = 6,
            Joystick_OC_Click = 7,
            Thumbstick_Index_Touch = 8,
            Thumbstick_Index_Click = 9,
        }

        public enum InSteamController {
            None = 0,
            LeftHand = 1,
            RightHand = 2,
        }
        public enum Linear
        {
            Linear_No = 0,
            Linear_Yes = 1
        }
        public enum LeftRight
        {
            Left=0,
            Right=1
        }
        public enum Direction
        {
            Direction_HMD=0,
            Direction_Controller=1,
            Direction_HMD_Body=2
        }

        public static void VR_Data_Update()
        {
            // Both indices start at -1, so every call writes a defined value, and -1 is what the
            // map holds whenever no initialized runtime is present.
            Runtime.RENRITRO_MemoryMap.SharedData sharedData;
            sharedData.LeftControllerIndex = -1;
            sharedData.RightControllerIndex = -1;
            if (VR_Runtime_Exist)
            {
                VR_Runtime_Interface.VR_DATA vr_data = new VR_Runtime_Interface.VR_DATA();

                VR_Runtime_Interface.VR_DATA_GET(ref vr_data);
                SteamVR_Init = vr_data.VR_INIT;

                if (SteamVR_Init)
                {
                    index_left = vr_data.Controller_index_Left;
                    index_right = vr_data.Controller_index_Right;
                    yaw_left = vr_data.Yaw_Left;
                    pitch_left = vr_data.Pitch_Left;
                    roll_left = vr_data.Roll_Left;
                    yaw_right = vr_data.Yaw_Right;
                    pitch_right = vr_data.Pitch_Right;
                    roll_right = vr_data.Roll_Right;

                    sharedData.LeftControllerIndex = index_left;
                    sharedData.RightControllerIndex = index_right;
                    
                    HMD = vr_data.HMD;
                    HMD_Height = vr_data.HMD_Height;

                    // Treats yaw and roll as the two components of a direction. Acos of roll over
                    // their length gives 0–180 degrees, which is mirrored to 180–360 when yaw is
                    // not positive, then shifted by 180 and wrapped. Example: yaw 1, roll 0 gives
                    // acos(0)=90, so (90+180)%360 = 270; yaw -1, roll 0 gives 360-90+180 = 450, so
                    // 90. The cast to int truncates before the modulo.
                    if (yaw_left > 0)
                        yaw_left = (int)(Math.Acos(roll_left / Math.Sqrt(yaw_left * yaw_left + roll_left * roll_left)) * 180 / Math.PI + 180) % 360;
                    else
                        yaw_left = (int)(360 - Math.Acos(roll_left / Math.Sqrt(yaw_left * yaw_left + roll_left * roll_left)) * 180 / Math.PI + 180) % 360;

                    if (yaw_right > 0)
                        yaw_right = (int)(Math.Acos(roll_right / Math.Sqrt(yaw_right * yaw_right + roll_right * roll_right)) * 180 / Math.PI + 180) % 360;
                    else
                        yaw_right = (int)(360 - Math.Acos(roll_right / Math.Sqrt(yaw_right * yaw_right + roll_right * roll_right)) * 180 / Math.PI + 180) % 360;

                    // Reverses the direction of the heading, so a yaw of 270 gives 89.
                    hand_left = 359 - yaw_left;
                    hand_right = 359 - yaw_right;
                }
            }
            else
            {
                SteamVR_Init = false;
            }
            RenritroInSteamSharedData.Map_Write_SharedData(sharedData);
        }

        public static double HMD = 0, HMD_Height = 0;
        public static double HMD_Height_Calibration = 0;

        public static bool VR_Runtime_Exist = false, SteamVR_Init = false;
        public static InSteamController Hand = InSteamController.LeftHand;

        public static int index_left = 0;
        public static int index_right = 0;
        public static double yaw_left = 0, pitch_left = 0, roll_left = 0;
        public static double yaw_right = 0, pitch_right = 0, roll_right = 0;
        public static double hand_left = 0, hand_right = 0;
    }
}
