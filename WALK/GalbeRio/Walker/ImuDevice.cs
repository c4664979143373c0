/*
 * Declares native entry points into the IRTracking, MessageManager and common_interface libraries
 * and keeps walker sensor, speed and feature state in public static fields that mirror the ref
 * parameters and returns of those calls. checkMode reads the walker receiver count into mode and
 * then calls change_fb to load the tilt thresholds and yaw offset from XML. The one instance
 * member raises DataReceived with a single reused BodyEventArgs.
 */
using System.Configuration;
using System.Runtime.InteropServices;

namespace GalbeRio.Walker
{
    public class ImuDevice
    {
        /// <summary>
        /// Fills speed, heading, direction and action through ref parameters, while the
        /// silent-space foot count goes in by value; Cdecl must match the native export or the
        /// stack is unbalanced after each call.
        /// </summary>
        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IRTracking_GetSpeed(ref double fBodySpeed, ref double fBodyDegree, ref int isForward, ref int action, int foot_In_Silent_Space_Count);

        /// <summary>
        /// Same outputs as IRTracking_GetSpeed but takes no silent-space count.
        /// </summary>
        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IRTracking_GetSpeed_For_Stomp(ref double fBodySpeed, ref double fBodyDegree, ref int isForward, ref int action);


        /// <summary>
        /// The back and lateral feature switches travel as ints in this order, here as outputs and
        /// in the setter below as inputs.
        /// </summary>
        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IRTracking_Get_Function_Status(ref int back_function_open, ref int lateral_movement_function_open);


        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IRTracking_Set_Function_Status(int back_function_open, int lateral_movement_function_open);

        /// <summary>
        /// Argument order is positional: the setter below takes the same six values in the same
        /// order, so swapping two arguments silently exchanges those settings.
        /// </summary>
        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IRTracking_Get_Config_Parameters(ref int config_LATERAL_STOP_AREA, ref int config_LATERAL_ANGLE, ref int config_LATERAL_AREA, ref int config_BACK_AREA, ref int config_BACK_ANGLE, ref int config_BACK_SPEED);

        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IRTracking_Set_Config_Parameters(int config_LATERAL_STOP_AREA, int config_LATERAL_ANGLE, int config_LATERAL_AREA, int config_BACK_AREA, int config_BACK_ANGLE, int config_BACK_SPEED);

        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IRTracking_Get_Other_Action_Active();

        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IRTracking_Set_Lateral_Speed(int Lateral_Speed);

        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IRTracking_Set_Back_Speed(int back_Speed);

        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IRTracking_Get_CCS_Status(int mode_status, int ccs_angle, int ccs_size, int ccs_stop);

        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double IRTracking_Get_Variance();

        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IRTracking_USB_Monitoring();

        /// <summary>
        /// Comes from a separate library; with DllImport a missing DLL raises DllNotFoundException
        /// on the first call, not when the class loads.
        /// </summary>
        [DllImport("MessageManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SendSingleMessage(int type);

        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IRTracking_Get_Stomp_Speed();

        [DllImport("IRTracking.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IRTracking_Get_Area_Foot_Count();

        /// <summary>
        /// checkMode maps this receiver count onto mode.
        /// </summary>
        [DllImport("common_interface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Interface_Get_Walk_Mini_USB_Count();

        /// <summary>
        /// Reads both foot sensors: three acceleration axes and the battery of each. Returns -1
        /// when the read fails.
        /// </summary>
        [DllImport("common_interface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GET_WR_SENSORS_Data(ref short imu0ax, ref short imu0ay, ref short imu0az, ref int battery1, ref short imu1ax, ref short imu1ay, ref short imu1az, ref int battery2);

        /// <summary>
        /// Reads the waist module: its yaw (1024 units a turn), its front/back tilt, whether it is
        /// there (1) and its battery. Returns -1 when the read fails.
        /// </summary>
        [DllImport("common_interface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GET_C_SENSORS_Data(ref short yaw, ref short fb, ref int waist_state, ref int battery);




        /// <summary>
        /// Same names and types as the IRTracking_GetSpeed outputs, so the fields can be passed by
        /// ref.
        /// </summary>
        public static double fBodySpeed;
        public static double fBodyDegree;

        public static int back_function_open;
        public static int lateral_movement_function_open;


        /// <summary>
        /// Declared in the same order as the IRTracking_Get_Config_Parameters parameters.
        /// </summary>
        public static int config_LATERAL_STOP_AREA;
        public static int config_LATERAL_ANGLE;
        public static int config_LATERAL_AREA;
        public static int config_BACK_AREA;
        public static int config_BACK_ANGLE;
        public static int config_BACK_SPEED;

        public static double fLeftX;
        public static double fLeftY;
        public static double fLeftZ;

        public static double fRightX;
        public static double fRightY;
        public static double fRightZ;


        public delegate void BodyDataHandler(object sender, BodyEventArgs e);
        public event BodyDataHandler DataReceived;

        public static int battery1 = 0;
        public static int battery2 = 0;
        /// <summary>
        /// One shared instance is passed on every raise, so each handler receives the same object
        /// and sees later changes to it.
        /// </summary>
        public BodyEventArgs bodyEventArgs = new BodyEventArgs();

        const double ARES = 0.1220703125; //Acc
        const double GRES = 76.2939453125; //Gyro
        /// <summary>
        /// Typed short to match the ref short axes of GET_WR_SENSORS_Data; imu0 is the first foot
        /// and imu1 the second.
        /// </summary>
        public static short imu0ax = 0, imu0ay = 0, imu0az = 0, imu0pi = 0, imu0ya = 0, imu0ro = 0;
        public static short imu1ax = 0, imu1ay = 0, imu1az = 0, imu1pi = 0, imu1ya = 0, imu1ro = 0;
        public static short SSI = 0, SSI_p = 0;
        /// <summary>
        /// checkMode declares its own local count, which hides this field, so checkMode never
        /// changes it.
        /// </summary>
        public static byte count=0;
        public static int mode = 0;
        public static int dis = 0;
        public static int Distance = 0;
        public static int action = 0;
        /// <summary>
        /// Starts at 5 and is passed by value to IRTracking_GetSpeed.
        /// </summary>
        public static int foot_In_Silent_Space_Count = 5;

        public static int isForward = 1;
        public static int Other_Action_Active = 0;
        public static bool Step_Mode = false;
        /// <summary>
        /// Needs at least one subscriber: with none, DataReceived is null and the call throws
        /// NullReferenceException; otherwise it returns 99 whatever the handlers do.
        /// </summary>
        public int OnHIDDataReceived()
        {
            DataReceived(this, bodyEventArgs);
            return 99;
        }

        public static short realyaw;

        /// <summary>
        /// Read once when the type is first used; it is null if the appSettings key, spelled as
        /// here, is absent.
        /// </summary>
        public static string devicesConfigPath = ConfigurationManager.AppSettings["devicesConfigPatch"];

        public static bool USB_STATUS = false, LAST_USB_STATUS = false;

        /// <summary>
        /// Starting values for the CCS settings, which IRTracking_Get_CCS_Status takes as by-value
        /// arguments.
        /// </summary>
        public static bool CCS_Mode = false;
        public static int CCS_ANGLE = 50;
        public static int CCS_SIZE = 350;
        public static int CCS_SLEEP = 5;
        public static int CCS_SPEED = 3000;
        public static int CCS_STOP = 200;
        public static int CCS_COUNT = 0;
        public static int CCS_STATUS = 0;

        public static int BACK_SPEED = 2500;
        public static int LATERAL_SPEED = 2500;

        /// <summary>
        /// A double, matching the return type of IRTracking_Get_Variance.
        /// </summary>
        public static double FEET_VARIANCE = 0;

        public static int Step_Speed_K = 1;
        public static bool SIT_DOWN = false;

        /// <summary>
        /// Waist module readings: front/back tilt, battery, whether the module is there; flag is set
        /// after each foot read.
        /// </summary>
        public static short FB = 0;
        public static int fb_data = 0;
        public static int battery_Back = 0;
        public static bool Waist_mode = false;
        public static bool flag = false;

        /// <summary>
        /// Front and back tilt thresholds and the yaw calibration offset from DevicesConfig.xml.
        /// </summary>
        public static int setfront = 65;
        public static int setback = 55;
        public static int yaw_offset = 0;

        /// <summary>
        /// Picks the sensor mode from the number of walker USB receivers: none gives 2 (no walker,
        /// no sensor thread), one gives 0 (wired), two or more give 1 (wireless). Then loads the
        /// thresholds.
        /// </summary>
        public static void checkMode()
        {
            int count = Interface_Get_Walk_Mini_USB_Count();
            // Trace: a count of 0 or below gives 2, 1 gives 0, and 3 gives 1.
            mode = count <= 0 ? 2 : count == 1 ? 0 : 1;
            // Runs after mode is set, so the thresholds reload on every mode check.
            change_fb();
        }

        /// <summary>
        /// Reloads setfront, setback and yaw from DevicesConfig.xml after they were saved; a
        /// missing file or value keeps what was there.
        /// </summary>
        public static void change_fb()
        {
            try
            {
                var doc = new System.Xml.XmlDocument();
                // Loads from the path held by MainForm, not from this class's devicesConfigPath
                // field.
                doc.Load(GalbeRio.Window.MainForm.devicesConfigPath);
                // The three values are parsed one after another without rollback; if root/setback
                // is missing, setfront already holds its new value while setback and yaw_offset
                // keep their old ones.
                setfront = int.Parse(doc.SelectSingleNode("root/setfront").Attributes["Value"].Value);
                setback = int.Parse(doc.SelectSingleNode("root/setback").Attributes["Value"].Value);
                yaw_offset = int.Parse(doc.SelectSingleNode("root/yaw").Attributes["Value"].Value);
            }
            catch (System.Exception)
            {
            }
        }
    }
}
