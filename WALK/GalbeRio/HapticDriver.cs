/*
 * Drives an external vibration module through a native DLL. Haptic_Module_Check records whether
 * any sensor is present, and Haptic_Module_Vibrate picks one haptic level per call and sends it,
 * so the check has to run first or nothing is ever sent. The level comes, in priority order, from
 * a changed command word in the "RENRITRO_BUZZ" shared memory map, from the player's movement
 * state in Walker.PlayerBody, or from a timed test vibration started by setting
 * Vibrate_Start_Time. Every send goes through Interface_Buzz_Sensor_Control_By_Application, which
 * skips repeats of the last level the driver accepted.
 */
using System;
using System.Runtime.InteropServices;

namespace GalbeRio
{
    class HapticDriver
    {
        [DllImport("RENRITRO_BUZZ_Driver.dll", EntryPoint = "Interface_Buzz_Sensor_Count", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Interface_Buzz_Sensor_Count();

        [DllImport("RENRITRO_BUZZ_Driver.dll", EntryPoint = "Interface_Buzz_Sensor_Control", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Interface_Buzz_Sensor_Control(int buzz_1_level, int buzz_2_level, int buzz_3_level, int buzz_4_level, int buzz_5_level, int buzz_6_level, int buzz_7_level,int buzz_8_level);

        private static int level_last = 0;
        /// <summary>
        /// Sends a level only when it differs from the last one the driver accepted. A return of 0
        /// is treated as success, so a failed send leaves level_last unchanged and the same level
        /// is tried again on the next call. Only the eighth channel carries the value; the other
        /// seven are always sent as 0.
        /// </summary>
        private static void Interface_Buzz_Sensor_Control_By_Application(int level)
        {
            if (!level.Equals(level_last))
            {
                int result = Interface_Buzz_Sensor_Control(0, 0, 0, 0, 0, 0, 0, Haptic_Level_To_BUZZ_Value(level));
                if (result == 0)
                {
                    level_last = level;
                }
            }
        }

        /// <summary>
        /// Set by Haptic_Module_Check; while it is false, Haptic_Module_Vibrate sends nothing and
        /// only cancels the test window.
        /// </summary>
        public static bool Haptic_Module_Exist = false;
        private static bool Haptic_Module_Exist_Last = false;
        public static void Haptic_Module_Check()
        {
            if (Interface_Buzz_Sensor_Count() > 0)
            {
                Haptic_Module_Exist = true;
            }
            else
            {
                Haptic_Module_Exist = false;
            }
            Haptic_Module_Exist_Last = Haptic_Module_Exist;
        }
        public static bool Haptic_Module_Enable = false;
        /// <summary>
        /// The per-source levels below use the scale of Haptic_Level_To_BUZZ_Value, and a level of
        /// 0 keeps that source silent.
        /// </summary>
        public static int Haptic_Module_by_VR_Controller_Level = 0;
        public static int Haptic_Module_by_VR_Controller_Default = 5;
        public static int Haptic_Module_by_Lateral_Level = 0;
        public static int Haptic_Module_by_Lateral_Level_Default = 3;
        public static int Haptic_Module_by_Backward_Level = 0;
        public static int Haptic_Module_by_Backward_Level_Default = 3;
        public static int Haptic_Module_by_Cruise_Level = 0;
        public static int Haptic_Module_by_Cruise_Level_Default = 3;
        public static int Need_inSteam_Version_Major = 6;
        public static int Need_inSteam_Version_Minor = 2;
        public static int Need_inSteam_Version_Revision = 0;
        public static bool Haptic_Insteam_Need_Update = false;

        /// <summary>
        /// Maps a level to the driver's value: 0→0, 1→25, 2→35, 3→50, 4→75, and any other input
        /// gives 100.
        /// </summary>
        private static int Haptic_Level_To_BUZZ_Value(int Haptic_Level)
        {
            if (Haptic_Level == 0)
                return 0;
            else if (Haptic_Level == 1)
                return 25;
            else if (Haptic_Level == 2)
                return 35;
            else if (Haptic_Level == 3)
                return 50;
            else if (Haptic_Level == 4)
                return 75;
            else
                return 100;
        }

        private static Runtime.RENRITRO_MemoryMap RENRITRO_MemoryMap_BUZZ = new Runtime.RENRITRO_MemoryMap("RENRITRO_BUZZ", 1024);
        /// <summary>
        /// Command word seen on the previous call; a change in the word, not its value, triggers a
        /// controller vibration.
        /// </summary>
        private static int BUZZ_Last = 0;
        /// <summary>
        /// A test vibration runs while now - Vibrate_Start_Time &lt;= Vibrate_Test_Time. Writing
        /// now - Vibrate_Test_Time - 1 puts the difference one tick past the window, which is how
        /// the code below cancels it: with the 3000 ms window and now = 10000, the cancel value is
        /// 6999 and the difference is 3001.
        /// </summary>
        public static int Vibrate_Start_Time = Environment.TickCount - Vibrate_Test_Time - 1;
        private static int Vibrate_Test_Time = 3000;
        /// <summary>
        /// Level played during the test window; 0 disables the test even inside the window.
        /// </summary>
        public static int Vibrate_Test_Value = 0;
        public static void Haptic_Module_Vibrate()
        {
            int Event = 0;

            bool Command_Update = false;
            // Read and stored on every call, so a change that happens while the module is absent
            // or disabled is consumed and is not replayed once it is enabled.
            int Haptic_Command = (int)RENRITRO_MemoryMap_BUZZ.Map_Read(typeof(int));
            if (Haptic_Command != BUZZ_Last)
            {
                Command_Update = true;
            }
            BUZZ_Last = Haptic_Command;

            // Status 1 and -1 both use the lateral level, 2 the backward level and 3 the cruise
            // level; any other status leaves Event at 0, and Math.Max keeps it at 0 or above.
            if (Walker.PlayerBody.Action_Status_Dev == 1)
                Event = Math.Max(Event, Haptic_Module_by_Lateral_Level);
            else if (Walker.PlayerBody.Action_Status_Dev == -1)
                Event = Math.Max(Event, Haptic_Module_by_Lateral_Level);
            else if (Walker.PlayerBody.Action_Status_Dev == 2)
                Event = Math.Max(Event, Haptic_Module_by_Backward_Level);
            else if (Walker.PlayerBody.Action_Status_Dev == 3)
                Event = Math.Max(Event, Haptic_Module_by_Cruise_Level);

            int now = Environment.TickCount;

            if (Haptic_Module_Exist)
            {
                if (Haptic_Module_Enable)
                {
                    // A controller command wins only on the call where the word changed. On the
                    // next call with no event and no test, the last branch sends Event (0), so the
                    // vibration lasts until then. Any running test vibration is cancelled.
                    if (Command_Update && Haptic_Module_by_VR_Controller_Level > 0)
                    {
                        Interface_Buzz_Sensor_Control_By_Application(Haptic_Module_by_VR_Controller_Level);
                        if (now - Vibrate_Start_Time <= Vibrate_Test_Time)
                            Vibrate_Start_Time = now - Vibrate_Test_Time - 1;
                    }
                    else if (Event > 0)
                    {
                        // A movement event outranks the test vibration and also cancels it.
                        Interface_Buzz_Sensor_Control_By_Application(Event);
                        if (now - Vibrate_Start_Time <= Vibrate_Test_Time)
                            Vibrate_Start_Time = now - Vibrate_Test_Time - 1;
                    }
                    else
                    {
                        // Idle: keep playing the test level inside the window, otherwise send 0 to
                        // stop whatever an earlier call started.
                        if (now - Vibrate_Start_Time <= Vibrate_Test_Time && Vibrate_Test_Value > 0)
                            Interface_Buzz_Sensor_Control_By_Application(Vibrate_Test_Value);
                        else
                            Interface_Buzz_Sensor_Control_By_Application(Event);
                    }
                }
                else
                {
                    // Disabled: cancel any test and silence the module.
                    Vibrate_Start_Time = now - Vibrate_Test_Time - 1;
                    Interface_Buzz_Sensor_Control_By_Application(0);
                }
            }
            else
            {
                // Without a module, a test request is dropped rather than deferred.
                Vibrate_Start_Time = now - Vibrate_Test_Time - 1;
            }
        }
    }
}
