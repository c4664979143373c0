/*
 * Keeps the selected input mode as static state shared by all callers, and defines the mode kinds
 * and a per-command record of keyboard, Steam and XInput settings.
 */
namespace GalbeRio.Runtime
{
    internal class GameMode
    {
        public static Mode_Type Mode;
        public static int mode_config_command_index_last;

        /// <summary>
        /// Each value is set explicitly, so casts to and from int keep the same numbers.
        /// </summary>
        public enum Mode_Type : int
        {
            RENRITRO_SDK = 0,
            RENRITRO_SDK_Industry = 1,
            InSteam = 2,
            Keyboard = 3,
            Xinput = 4,
        }

        public struct mode_config
        {
            public int command_index;
            public Mode_Type type;
            public int InSteamMode;
            public int Keyboard_Forward;
            public int Keyboard_Left_Lateral;
            public int Keyboard_Right_Lateral;
            public int Keyboard_Back;
            public int Xinput_Mode;
        }
    }
}
