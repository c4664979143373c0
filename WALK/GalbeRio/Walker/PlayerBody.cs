using GalbeRio.Common;
using GalbeRio.Runtime;
using System;
using System.Globalization;
using System.Threading;

namespace GalbeRio.Walker
{
    /// <summary>
    /// The walking model. Every 10 ms it filters each foot's acceleration with its Kalman filter,
    /// turns the feet's movement into walking power and a speed (dead zone, decay), takes the
    /// direction from the waist yaw, and, while a game is started and not locked, writes
    /// "speed_direction" into its block and "speed_direction_left_right_fb" into the development
    /// block, adding up distance and calories.
    /// </summary>
    public class PlayerBody
    {
        /// <summary>
        /// One-dimensional Kalman filter: Q is the process noise, R the measurement noise, P the
        /// estimate's error.
        /// </summary>
        private class Kalman
        {
            public float P, Q, R;
            public double X;
            private bool started;

            public Kalman(float p, float q, float r) { P = p; Q = q; R = r; }

            public double Update(double z)
            {
                if (!started) { X = z; started = true; return X; }
                P += Q;
                double k = P / (P + R);
                X += k * (z - X);
                P = (float)((1 - k) * P);
                return X;
            }
        }

        /// <summary>
        /// Movement locks while no approved game runs; isgamestart is set by START and cleared by STOP.
        /// </summary>
        public static bool RENRITRO_LOCK = true;
        public static bool isgamestart = false;
        public static double leftWalkPower = 0, leftWalkPower_p = 0;
        public static double rightWalkPower = 0, rightWalkPower_p = 0;
        /// <summary>
        /// Metres walked and kilocalories spent (0.06 kcal a metre) while output was active.
        /// </summary>
        public static double Distance_Real = 0;
        public static double Calorie = 0;
        /// <summary>
        /// 0 walking or standing, 2 walking backwards (the haptic module's backward level).
        /// </summary>
        public static int Action_Status_Dev = 0;

        private const double Tick_Seconds = 0.01;
        private const double Calorie_Per_Metre = 0.06;

        private float deadZone = 800;
        private float decSpeed = 800;
        private Kalman centerKalman = new Kalman(0, 0.001f, 1.05f);
        private Kalman leftKalman = new Kalman(10, 0.03f, 0.55f);
        private Kalman rightKalman = new Kalman(10, 0.03f, 0.55f);
        private double leftLast, rightLast;
        private double speed, direction;
        private bool active;
        private RENRITRO_MemoryMap valueMap, valueMap_D;
        private Thread playerThread;
        private volatile bool running;

        /// <summary>
        /// Opens the two blocks (the file names are where the Windows build kept them on disk; the
        /// blocks here are named shared memory) and starts the model's thread.
        /// </summary>
        public void StartPlayer(string fileName, string name, string fileName_Development, string name_Development)
        {
            valueMap = new RENRITRO_MemoryMap(name, 1024);
            valueMap_D = new RENRITRO_MemoryMap(name_Development, 1024);
            running = true;
            playerThread = new Thread(Run) { IsBackground = true };
            playerThread.Start();
        }

        public void StopPlayer()
        {
            running = false;
        }

        /// <summary>
        /// deadZone is the walking power (mg a second of foot movement, both feet) below which the
        /// player stands; decSpeed is how fast the speed falls without steps, in the same units a
        /// second (speed is power above the dead zone / 2000, in m/s).
        /// </summary>
        public void SetConfig(float tempDeadZone, float tempDecSpeed)
        {
            deadZone = tempDeadZone;
            decSpeed = tempDecSpeed;
        }

        public void SetKalmanVec(float P, float Q, float R) { centerKalman = new Kalman(P, Q, R); }

        public void SetLeftKalmanVec(float P, float Q, float R) { leftKalman = new Kalman(P, Q, R); }

        public void SetRightKalmanVec(float P, float Q, float R) { rightKalman = new Kalman(P, Q, R); }

        private void Run()
        {
            while (running)
            {
                // Wired sensors are read here; wireless ones by the main window's threads.
                if (ImuDevice.mode == 0)
                {
                    int waist_state = 0;
                    ImuDevice.GET_WR_SENSORS_Data(ref ImuDevice.imu0ax, ref ImuDevice.imu0ay, ref ImuDevice.imu0az, ref ImuDevice.battery1, ref ImuDevice.imu1ax, ref ImuDevice.imu1ay, ref ImuDevice.imu1az, ref ImuDevice.battery2);
                    ImuDevice.GET_C_SENSORS_Data(ref ImuDevice.SSI, ref ImuDevice.FB, ref waist_state, ref ImuDevice.battery_Back);
                    ImuDevice.Waist_mode = waist_state == 1;
                }
                Step(Tick_Seconds);
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// One tick of the model, dt seconds long.
        /// </summary>
        internal void Step(double dt)
        {
            double left = leftKalman.Update(Math.Sqrt(Square(ImuDevice.imu0ax) + Square(ImuDevice.imu0ay) + Square(ImuDevice.imu0az)) * 0.1220703125);
            double right = rightKalman.Update(Math.Sqrt(Square(ImuDevice.imu1ax) + Square(ImuDevice.imu1ay) + Square(ImuDevice.imu1az)) * 0.1220703125);
            leftWalkPower_p = leftWalkPower;
            rightWalkPower_p = rightWalkPower;
            leftWalkPower = Math.Abs(left - leftLast) / dt;
            rightWalkPower = Math.Abs(right - rightLast) / dt;
            leftLast = left;
            rightLast = right;

            double power = centerKalman.Update(leftWalkPower + rightWalkPower);
            double target = power > deadZone ? (power - deadZone) / 2000.0 : 0;
            speed = target >= speed ? target : Math.Max(target, speed - decSpeed / 2000.0 * dt);

            // The waist yaw turns 1024 units a turn; the calibration offset makes 0 the headset's 0°.
            ImuDevice.realyaw = ImuDevice.SSI;
            ImuDevice.fb_data = ImuDevice.FB;
            direction = (((ImuDevice.SSI - ImuDevice.yaw_offset) % 1024 + 1024) % 1024) * 360.0 / 1024.0;
            Action_Status_Dev = 0;
            if (ImuDevice.Waist_mode && ComUtility.Back_Mode && ImuDevice.FB < ImuDevice.setback && speed > 0)
            {
                direction = (direction + 180) % 360;
                Action_Status_Dev = 2;
            }

            if (isgamestart && !RENRITRO_LOCK)
            {
                active = true;
                Distance_Real += speed * dt;
                Calorie += speed * dt * Calorie_Per_Metre;
                Write(speed, direction);
            }
            else if (active)
            {
                // Output stops: the blocks are left at a standstill once.
                active = false;
                Write(0, direction);
            }
        }

        private void Write(double value_speed, double value_direction)
        {
            string result = value_speed.ToString("0.000", CultureInfo.InvariantCulture) + "_" + value_direction.ToString("0.0", CultureInfo.InvariantCulture);
            valueMap?.Map_Write(result + "\0");
            valueMap_D?.Map_Write(result + "_" + leftWalkPower.ToString("0.0", CultureInfo.InvariantCulture) + "_" + rightWalkPower.ToString("0.0", CultureInfo.InvariantCulture) + "_" + ImuDevice.FB + "\0");
        }

        private static double Square(short v) { return (double)v * v; }

        public string PrintDetail()
        {
            return "Mode: " + ImuDevice.mode + (isgamestart ? "  game started" : "  game stopped") + (RENRITRO_LOCK ? "  locked" : "  unlocked") + "\r\n" +
                "Left foot:  " + ImuDevice.imu0ax + ", " + ImuDevice.imu0ay + ", " + ImuDevice.imu0az + "  power " + leftWalkPower.ToString("0.0") + "\r\n" +
                "Right foot: " + ImuDevice.imu1ax + ", " + ImuDevice.imu1ay + ", " + ImuDevice.imu1az + "  power " + rightWalkPower.ToString("0.0") + "\r\n" +
                "Waist: yaw " + ImuDevice.SSI + "  front/back " + ImuDevice.FB + (ImuDevice.Waist_mode ? "" : "  (no module)") + "\r\n" +
                "Speed: " + speed.ToString("0.000") + " m/s  direction " + direction.ToString("0.0") + "°\r\n" +
                "Distance: " + Distance_Real.ToString("0.0") + " m  calories " + Calorie.ToString("0.0");
        }

        public string PrintResult()
        {
            return speed.ToString("0.000", CultureInfo.InvariantCulture) + "_" + direction.ToString("0.0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The foot sensors' batteries as the sensors report them (105 empty .. 125 full).
        /// </summary>
        public int getBattery1() { return ImuDevice.battery1; }

        public int getBattery2() { return ImuDevice.battery2; }
    }
}
