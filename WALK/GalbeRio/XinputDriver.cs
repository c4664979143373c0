/*
 * Feeds a ViGEm virtual Xbox 360 controller from walk actions and, in one mode, from a real XInput
 * pad. The constructor creates the ViGEm client and virtual pad; XboxControllerConnect must run
 * next to wrap it in a ViGEmXboxDevice and pick mode 1 (virtual only) or mode 2 (pass-through of
 * one real pad), which also sets the static Mapping_ flags. Each SendMessage call builds a neutral
 * report, copies mapped inputs from the real pad in mode 2, then overrides one axis or D-pad
 * direction according to the action, and sends it. ControllerMode, Initialize and the Mapping_
 * flags are static, so every instance shares them.
 */
using GalbeRio.Window;
using Nefarius.ViGEm.Client;
using Nefarius.ViGEm.Client.Targets;
using SharpDX.XInput;
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xinput_Virtual;

namespace GalbeRio
{
    public class XinputDriver
    {

        /// <summary>
        /// ViGEm client that owns the virtual pad; disposed last in XinputDriver_Dispose.
        /// </summary>
        ViGEmClient viGEm = null;
        /// <summary>
        /// Virtual Xbox 360 target created in the constructor; its UserIndex is how mode 2 tells
        /// the virtual pad apart from real ones.
        /// </summary>
        private IXbox360Controller xbox360;
        /// <summary>
        /// Wrapper used to send reports and receive feedback; null until XboxControllerConnect
        /// creates one, and replaced on each later connect.
        /// </summary>
        private ViGEmXboxDevice xboxDevice = null;

        /// <summary>
        /// Selects which input carries the movement override; nothing in this class assigns it
        /// after this initializer, so it stays LeftThumb (0).
        /// </summary>
        private Controller_Type type = 0;
        /// <summary>
        /// Direction that counts as forward; initialized to UP (0) and likewise not reassigned in
        /// this class.
        /// </summary>
        private FORWARD_DIRECTION_CONFIG FORWARD_DIRECTION = 0;

        public static int ControllerMode = 1; // 1:虚拟设备  2:穿透屏蔽手柄
        public static bool Initialize = false;

        /// <summary>
        /// Per-input pass-through switches that SendMessage reads only in mode 2; SetMode_1 clears
        /// all of them and SetMode_2 sets all of them.
        /// </summary>
        public static bool Mapping_LeftShoulder = false;
        public static bool Mapping_LeftTrigger = false;
        public static bool Mapping_RightShoulder = false;
        public static bool Mapping_RightTrigger = false;
        public static bool Mapping_LeftThumb = false;
        public static bool Mapping_RightThumb = false;
        public static bool Mapping_Dpad = false;

        public static bool Mapping_X = false;
        public static bool Mapping_Y = false;
        public static bool Mapping_A = false;
        public static bool Mapping_B = false;

        public static bool Mapping_Back = false;
        public static bool Mapping_Start = false;


        /// <summary>
        /// Index into xbox_controllers of the real pad to mirror; it is cast from UserIndex, whose
        /// values One to Four are 0 to 3, matching the array order below.
        /// </summary>
        public int Real_Xbox_controller_user_index = 0;
        /// <summary>
        /// One reader per XInput slot, used both to count connected pads and to read the mirrored
        /// pad's state.
        /// </summary>
        public SharpDX.XInput.Controller[] xbox_controllers =
        {
            new SharpDX.XInput.Controller(UserIndex.One),
            new SharpDX.XInput.Controller(UserIndex.Two),
            new SharpDX.XInput.Controller(UserIndex.Three),
            new SharpDX.XInput.Controller(UserIndex.Four)
        };

        /// <summary>
        /// Dead zone in raw units for Dead_Zone_Filter, against a stick range of about -32768 to
        /// 32767 and a trigger range of 0 to 255.
        /// </summary>
        int Dead_Zone = 5;

        /// <summary>
        /// driverInstalled is cleared first, so if creating the client or the virtual pad throws,
        /// the caller sees false; Initialize then stays false and a modal error dialog is shown in
        /// place of the exception.
        /// </summary>
        public XinputDriver(ref bool driverInstalled)
        {
            try
            {
                driverInstalled = false;
                viGEm = new ViGEmClient();
                xbox360 = viGEm.CreateXbox360Controller();
                driverInstalled = true;
                Initialize = true;
            }
            catch
            {
                var tip = new Tips_Form("Xbox viGEm Init Error.", "Error");
                tip.ShowDialog();
            }


        }

        /// <summary>
        /// Tears down in dependency order: the device wrapper, then the virtual pad, then the
        /// client that created it. It uses xboxDevice directly, so it expects XboxControllerConnect
        /// to have created one.
        /// </summary>
        public void XinputDriver_Dispose()
        {
            xboxDevice.Close();
            xbox360.Disconnect();
            viGEm.Dispose();
            Initialize = false;
        }

        /// <summary>
        /// Returns true once a device is set up in the requested mode, and false when the user
        /// cancels, real pads are present before setup in mode 2, or the mode is neither 1 nor 2.
        /// The outer loop repeats only through the continue in mode 2.
        /// </summary>
        public bool XboxControllerConnect(int controllerMode)
        {
            while (true)
            {
                try
                {
                    // Polls every 100 ms, closing the previous wrapper until it reports
                    // disconnected, so the new wrapper is not created over one still connected;
                    // any exception ends this wait silently.
                    while (true)
                    {
                        Thread.Sleep(100);
                        if (xboxDevice == null || xboxDevice.Connected == false)
                            break;
                        xboxDevice.Close();
                    }
                }
                catch { }

                if (controllerMode == 1)
                {
                    // virtual device
                    xboxDevice = new ViGEmXboxDevice(xbox360);
                    // Each new wrapper gets the feedback handler attached.
                    xboxDevice.FeedbackEvent += XboxDevice_FeedbackEvent;
                    ControllerMode = 1;
                    // Clearing every Mapping_ flag makes SendMessage ignore any real pad in mode
                    // 1.
                    SetMode_1();
                    return true;
                }

                if (controllerMode == 2)
                {
                    // pass-through device
                    int count = 0;

                    // Counted before the virtual pad is plugged in, so every connected slot found
                    // here is a physical controller.
                    foreach (var test in xbox_controllers)
                    {
                        Console.WriteLine(test.UserIndex + "  :  " + test.IsConnected);
                        if (test.IsConnected)
                        {
                            count++;
                        }
                    }

                    // A wrapper that still reports connected (possible if the close loop ended
                    // through an exception) sends control back to the top to close it again.
                    if (xboxDevice != null && xboxDevice.Connected)
                    {
                        continue;
                    }

                    // Any physical pad already present aborts setup after asking the user to
                    // unplug it; the real pad has to be connected after the virtual one.
                    if (count > 0)
                    {
                        Tips_Form tip = new Tips_Form("Please remove all Xbox controllers from your PC", "Xinput");
                        tip.ShowDialog();
                        return false;
                    }

                    // From here on the virtual pad occupies one XInput slot, so it counts in the
                    // loop below.
                    xboxDevice = new ViGEmXboxDevice(xbox360);
                    xboxDevice.FeedbackEvent += XboxDevice_FeedbackEvent;


                    // Needs at least two connected slots, the virtual pad plus one real pad. OK on
                    // the dialog counts again; any other result closes the new wrapper and returns
                    // false.
                    while (true)
                    {
                        int connected = 0;

                        foreach (var test in xbox_controllers)
                        {
                            if (test.IsConnected)
                            {
                                connected++;
                            }
                        }
                        
                        if (connected < 2)
                        {
                            Tips_Form tip = new Tips_Form("Please connect your \r\nXbox controllers to your PC, then click the \"OK\" button", "Xinput");

                            if (tip.ShowDialog() == DialogResult.OK)
                            {
                                continue;
                            }
                            else
                            {

                                xboxDevice.Close();
                                return false;
                            }
                        }
                        else
                            break;
                    }
                    //  success
                    foreach (var controller in xbox_controllers)
                    {
                        // Picks the first connected slot that is not the virtual pad's own index;
                        // if none matches, the previous index stays as it was.
                        if (controller.IsConnected && (int)controller.UserIndex != xbox360.UserIndex)
                        {
                            Real_Xbox_controller_user_index = (int)controller.UserIndex;
                            break;
                        }
                    }

                    // Mode 2 is recorded only after the real pad index is chosen; SetMode_2 then
                    // turns on every pass-through flag.
                    ControllerMode = 2;
                    SetMode_2();
                    return true;
                }

                // Any other mode value creates no device and returns false on the first pass.
                return false;
            }
        }

        /// <summary>
        /// Clears every pass-through flag; used by mode 1.
        /// </summary>
        static void SetMode_1()
        {
            Mapping_LeftShoulder = false;
            Mapping_LeftTrigger = false;
            Mapping_RightShoulder = false;
            Mapping_RightTrigger = false;
            Mapping_LeftThumb = false;
            Mapping_RightThumb = false;
            Mapping_Dpad = false;

            Mapping_X = false;
            Mapping_Y = false;
            Mapping_A = false;
            Mapping_B = false;

            Mapping_Back = false;
            Mapping_Start = false;
        }
        /// <summary>
        /// Sets every pass-through flag so that mode 2 copies each real input.
        /// </summary>
        static void SetMode_2()
        {
            Mapping_LeftShoulder = true;
            Mapping_LeftTrigger = true;
            Mapping_RightShoulder = true;
            Mapping_RightTrigger = true;
            Mapping_LeftThumb = true;
            Mapping_RightThumb = true;
            Mapping_Dpad = true;

            Mapping_X = true;
            Mapping_Y = true;
            Mapping_A = true;
            Mapping_B = true;

            Mapping_Back = true;
            Mapping_Start = true;
        }

        /// <summary>
        /// SendMessage handles Back, Left_Lateral and Right_Lateral; None, Walk and CCS all fall to
        /// its default case and walk forward when isMoving is 1.
        /// </summary>
        public enum ACTION
        {
            None = 0,
            Walk,
            Left_Lateral,
            Right_Lateral,
            Back,
            CCS
        }

        /// <summary>
        /// Builds and sends one complete report per call; nothing carries over between calls, so
        /// any input not set here reads as released or centered.
        /// </summary>
        public void SendMessage(int isMoving, ACTION action)
        {
            
            // Neutral report: sticks at 0.5, the center of the 0 to 1 scale Thumb_To_Controller
            // produces, triggers at 0, all buttons released.
            XboxInputMessage message = new XboxInputMessage
            {
                A = false,
                B = false,
                X = false,
                Y = false,

                L1 = false,
                L3 = false,

                R1 = false,
                R3 = false,

                Start = false,
                Back = false,
                Home = false,

                UP = false,
                DOWN = false,
                LEFT = false,
                RIGHT = false,

                LX = 0.5,
                LY = 0.5,

                RX = 0.5,
                RY = 0.5,

                L2 = 0,
                R2 = 0,
            };

            // Pass-through runs first so that the movement override below replaces the real pad's
            // value on the same axis.
            if (ControllerMode == 2)
            {
                if (xbox_controllers[Real_Xbox_controller_user_index].IsConnected)
                {
                    SharpDX.XInput.Gamepad gamepad;
                    // Gamepad is a struct, so this is a local copy and the dead-zone filter
                    // changes only the copy.
                    gamepad = xbox_controllers[Real_Xbox_controller_user_index].GetState().Gamepad;
                    GamepadButtonFlags button = gamepad.Buttons;

                    Dead_Zone_Filter(ref gamepad);

                    // The flags enum's ToString joins the names of pressed buttons with commas,
                    // e.g. "A, LeftShoulder"; splitting on commas and trimming spaces leaves one
                    // name per entry, which the checks below match by name with Contains.
                    string[] str = button.ToString().Split(',');

                    for (int i = 0; i < str.Length; i++)
                    {
                        str[i] = str[i].Trim(' ');
                    }

                    if (Mapping_LeftThumb)
                    {
                        // Raw stick values become 0 to 1, e.g. 32767 gives 1.0, 0 gives 0.5 and
                        // 16384 gives about 0.75.
                        message.LX = Thumb_To_Controller(gamepad.LeftThumbX);
                        message.LY = Thumb_To_Controller(gamepad.LeftThumbY);

                        if (str.Contains(GamepadButtonFlags.LeftThumb.ToString()))
                        {
                            message.L3 = true;
                        }
                        else
                        {
                            message.L3 = false;
                        }
                    }

                    if (Mapping_RightThumb)
                    {
                        message.RX = Thumb_To_Controller(gamepad.RightThumbX);
                        message.RY = Thumb_To_Controller(gamepad.RightThumbY);

                        if (str.Contains(GamepadButtonFlags.RightThumb.ToString()))
                        {
                            message.R3 = true;
                        }
                        else
                        {
                            message.R3 = false;
                        }
                    }

                    if (Mapping_LeftTrigger)
                    {
                        // Raw trigger 0 to 255 becomes 0 to 1, e.g. 255 gives 1.0 and 128 about
                        // 0.50.
                        message.L2 = Trigger_To_Controller(gamepad.LeftTrigger);
                    }

                    if (Mapping_RightTrigger)
                    {
                        message.R2 = Trigger_To_Controller(gamepad.RightTrigger);
                    }

                    if (Mapping_LeftShoulder)
                    {
                        if (str.Contains(GamepadButtonFlags.LeftShoulder.ToString()))
                        {
                            message.L1 = true;
                        }
                        else
                        {
                            message.L1 = false;
                        }
                    }

                    if (Mapping_RightShoulder)
                    {
                        if (str.Contains(GamepadButtonFlags.RightShoulder.ToString()))
                        {
                            message.R1 = true;
                        }
                        else
                        {
                            message.R1 = false;
                        }
                    }

                    if (Mapping_Dpad)
                    {
                        // D-pad flags are copied one by one, so diagonals come through as two set
                        // directions.
                        if (str.Contains(GamepadButtonFlags.DPadUp.ToString()))
                        {
                            message.UP = true;
                        }
                        else
                            message.UP = false;

                        if (str.Contains(GamepadButtonFlags.DPadDown.ToString()))
                        {
                            message.DOWN = true;
                        }
                        else
                            message.DOWN = false;

                        if (str.Contains(GamepadButtonFlags.DPadLeft.ToString()))
                        {
                            message.LEFT = true;
                        }
                        else
                            message.LEFT = false;

                        if (str.Contains(GamepadButtonFlags.DPadRight.ToString()))
                        {
                            message.RIGHT = true;
                        }
                        else
                            message.RIGHT = false;
                    }

                    if (Mapping_A)
                    {
                        if (str.Contains(GamepadButtonFlags.A.ToString()))
                        {
                            message.A = true;
                        }
                        else
                            message.A = false;
                    }

                    if (Mapping_B)
                    {
                        if (str.Contains(GamepadButtonFlags.B.ToString()))
                        {
                            message.B = true;
                        }
                        else
                            message.B = false;
                    }

                    if (Mapping_X)
                    {
                        if (str.Contains(GamepadButtonFlags.X.ToString()))
                        {
                            message.X = true;
                        }
                        else
                            message.X = false;
                    }

                    if (Mapping_Y)
                    {
                        if (str.Contains(GamepadButtonFlags.Y.ToString()))
                        {
                            message.Y = true;
                        }
                        else
                            message.Y = false;
                    }

                    if (Mapping_Back)
                    {
                        if (str.Contains(GamepadButtonFlags.Back.ToString()))
                        {
                            message.Back = true;
                        }
                        else
                            message.Back = false;
                    }

                    if (Mapping_Start)
                    {
                        if (str.Contains(GamepadButtonFlags.Start.ToString()))
                        {
                            message.Start = true;
                        }
                        else
                            message.Start = false;
                    }
                }
            }

            // At most one of these is set, and only when isMoving is exactly 1; any other value
            // sends the report as built above.
            bool shouldWALK = false;
            bool shouldSTOP = false;
            bool shouldLATE_L = false;
            bool shouldLATE_R = false;

            if (isMoving == 1)
            {
                switch (action)
                {

                    case ACTION.Back:
                        shouldSTOP = true;
                        break;
                    case ACTION.Left_Lateral:
                        shouldLATE_L = true;
                        break;
                    case ACTION.Right_Lateral:
                        shouldLATE_R = true;
                        break;
                    default:
                        shouldWALK = true;
                        break;
                }
            }

            // Walking pushes toward FORWARD_DIRECTION. On the sticks 1 means up or right and 0
            // means down or left around the 0.5 center; with the initial LeftThumb and UP, LY
            // becomes 1. D-pad cases only set a direction, so a direction already copied from the
            // real pad stays set too.
            if (shouldWALK)
            {
                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.UP)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LY = 1;
                            break;
                        case Controller_Type.RightThumb:
                            message.RY = 1;
                            break;
                        case Controller_Type.Dpad:
                            message.UP = true;
                            break;
                    }
                }

                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.DOWN)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LY = 0;
                            break;
                        case Controller_Type.RightThumb:
                            message.RY = 0;
                            break;
                        case Controller_Type.Dpad:
                            message.DOWN = true;
                            break;
                    }
                }

                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.LEFT)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LX = 0;
                            break;
                        case Controller_Type.RightThumb:
                            message.RX = 0;
                            break;
                        case Controller_Type.Dpad:
                            message.LEFT = true;
                            break;
                    }
                }

                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.RIGHT)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LX = 1;
                            break;
                        case Controller_Type.RightThumb:
                            message.RX = 1;
                            break;
                        case Controller_Type.Dpad:
                            message.RIGHT = true;
                            break;
                    }
                }
            }
            else if (shouldSTOP)
            {
                // Back pushes opposite to forward: with UP configured, LY becomes 0, full down.
                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.UP)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LY = 0;
                            break;
                        case Controller_Type.RightThumb:
                            message.RY = 0;
                            break;
                        case Controller_Type.Dpad:
                            message.DOWN = true;
                            break;
                    }
                }

                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.DOWN)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LY = 1;
                            break;
                        case Controller_Type.RightThumb:
                            message.RY = 1;
                            break;
                        case Controller_Type.Dpad:
                            message.UP = true;
                            break;
                    }
                }

                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.LEFT)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LX = 1;
                            break;
                        case Controller_Type.RightThumb:
                            message.RX = 1;
                            break;
                        case Controller_Type.Dpad:
                            message.RIGHT = true;
                            break;
                    }
                }

                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.RIGHT)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LX = 0;
                            break;
                        case Controller_Type.RightThumb:
                            message.RX = 0;
                            break;
                        case Controller_Type.Dpad:
                            message.LEFT = true;
                            break;
                    }
                }

            }

            else if (shouldLATE_L)
            {
                // Left lateral turns forward a quarter turn counterclockwise: UP gives left, DOWN
                // gives right, LEFT gives down and RIGHT gives up; with the initial settings LX
                // becomes 0.
                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.UP)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LX = 0;
                            break;
                        case Controller_Type.RightThumb:
                            message.RX = 0;
                            break;
                        case Controller_Type.Dpad:
                            message.LEFT = true;
                            break;
                    }
                }

                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.DOWN)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LX = 1;
                            break;
                        case Controller_Type.RightThumb:
                            message.RX = 1;
                            break;
                        case Controller_Type.Dpad:
                            message.RIGHT = true;
                            break;
                    }
                }

                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.LEFT)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LY = 0;
                            break;
                        case Controller_Type.RightThumb:
                            message.RY = 0;
                            break;
                        case Controller_Type.Dpad:
                            message.DOWN = true;
                            break;
                    }
                }

                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.RIGHT)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LY = 1;
                            break;
                        case Controller_Type.RightThumb:
                            message.RY = 1;
                            break;
                        case Controller_Type.Dpad:
                            message.UP = true;
                            break;
                    }
                }

            }

            else if (shouldLATE_R)
            {
                // Right lateral mirrors that: UP gives right, DOWN left, LEFT up and RIGHT down;
                // with the initial settings LX becomes 1.
                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.UP)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LX = 1;
                            break;
                        case Controller_Type.RightThumb:
                            message.RX = 1;
                            break;
                        case Controller_Type.Dpad:
                            message.RIGHT = true;
                            break;
                    }
                }

                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.DOWN)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LX = 0;
                            break;
                        case Controller_Type.RightThumb:
                            message.RX = 0;
                            break;
                        case Controller_Type.Dpad:
                            message.LEFT = true;
                            break;
                    }
                }

                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.LEFT)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LY = 1;
                            break;
                        case Controller_Type.RightThumb:
                            message.RY = 1;
                            break;
                        case Controller_Type.Dpad:
                            message.UP = true;
                            break;
                    }
                }

                if (FORWARD_DIRECTION == FORWARD_DIRECTION_CONFIG.RIGHT)
                {
                    switch (type)
                    {
                        case Controller_Type.LeftThumb:
                            message.LY = 0;
                            break;
                        case Controller_Type.RightThumb:
                            message.RY = 0;
                            break;
                        case Controller_Type.Dpad:
                            message.DOWN = true;
                            break;
                    }
                }
            }

            // The report is dropped when there is no wrapper or it is disconnected, and any
            // exception from sending is swallowed, so the caller is never told a report was lost.
            try
            {
                if (xboxDevice != null && xboxDevice.Connected)
                {
                    xboxDevice.SendInput(message);
                }
            }
            catch { }
        }

        /// <summary>
        /// Prints the Large, Small and LedNumber feedback values sent to the virtual pad; nothing
        /// else is done with them.
        /// </summary>
        private void XboxDevice_FeedbackEvent(object sender, XboxFeedbackEventArgs args)
        {
            Console.WriteLine("-----FeedBack-----");
            Console.WriteLine($"Large: {args.Large}");
            Console.WriteLine($"Small: {args.Small}");
            Console.WriteLine($"LedNumber: {args.LedNumber}"); // 灯光，无视
        }

        /// <summary>
        /// Zeroes each stick axis and trigger whose value lies strictly between -Dead_Zone and
        /// Dead_Zone, e.g. 4 or -4 become 0 while 5 stays. Triggers are unsigned bytes, so for them
        /// only the upper bound matters.
        /// </summary>
        private void Dead_Zone_Filter(ref SharpDX.XInput.Gamepad gamepad)
        {
            if (gamepad.LeftThumbX < Dead_Zone && gamepad.LeftThumbX > -Dead_Zone)
            {
                gamepad.LeftThumbX = 0;
            }
            if (gamepad.LeftThumbY < Dead_Zone && gamepad.LeftThumbY > -Dead_Zone)
            {
                gamepad.LeftThumbY = 0;
            }

            if (gamepad.RightThumbX < Dead_Zone && gamepad.RightThumbX > -Dead_Zone)
            {
                gamepad.RightThumbX = 0;
            }
            if (gamepad.RightThumbY < Dead_Zone && gamepad.RightThumbY > -Dead_Zone)
            {
                gamepad.RightThumbY = 0;
            }

            if (gamepad.LeftTrigger < Dead_Zone && gamepad.LeftTrigger > -Dead_Zone)
            {
                gamepad.LeftTrigger = 0;
            }
            if (gamepad.RightTrigger < Dead_Zone && gamepad.RightTrigger > -Dead_Zone)
            {
                gamepad.RightTrigger = 0;
            }
        }

        double Thumb_To_Controller(double value)
        {
            // Dividing by 32767 gives about -1 to 1; halving and adding 0.5 moves that to 0 to 1
            // with rest at 0.5.
            return (value / 32767.0) / 2 + 0.5;
        }

        double Trigger_To_Controller(double value)
        {
            return (value / 255.0);
        }

        /// <summary>
        /// Input that the movement override writes to; LeftThumb is 0, the field's initial value.
        /// </summary>
        enum Controller_Type
        {
            LeftThumb = 0,
            RightThumb,
            Dpad
        }

        /// <summary>
        /// Choices for the forward direction; UP is 0, the field's initial value.
        /// </summary>
        enum FORWARD_DIRECTION_CONFIG
        {
            UP = 0,
            DOWN,
            LEFT,
            RIGHT
        }
    }
}
