/*
 * Connects to OpenVR as a background application, then reads the left or right hand controller to
 * detect a combined button and axis input, and can vibrate both controllers. Calibration_init must
 * succeed before the other public methods are called, because they all use the system handle it
 * stores. Both polling methods overwrite the same controller state field on each call.
 */
using System.Threading;
using System.Runtime.InteropServices;
using Valve.VR;
namespace GalbeRio.Window
{
    public class Calibration
    {
        CVRSystem cvrsystem;
        EVRInitError error;
        VRControllerState_t vrcontrollerstate;
		public bool init = false;
        public bool Calibration_init()
        {
            // The init error code is written into the error field, but only a null handle decides
            // the result.
            cvrsystem = OpenVR.Init(ref error, EVRApplicationType.VRApplication_Background, "");
            if (cvrsystem == null)
            {
                init = false;
                return false;
            }
            else
            {
                init = true;
                return true;
            }
        }
        public void controller_shock()
        {
            int i = 0;
            // Each of the 500 passes sends a 255 microsecond pulse on axis 0 to both hands, then
            // sleeps at least 1 ms, so the buzz lasts about half a second or longer.
            while (i < 500)
            {
                i++;
                cvrsystem.TriggerHapticPulse(
             cvrsystem.GetTrackedDeviceIndexForControllerRole(ETrackedControllerRole.LeftHand), 0,(char)(255));
                cvrsystem.TriggerHapticPulse(
             cvrsystem.GetTrackedDeviceIndexForControllerRole(ETrackedControllerRole.RightHand), 0, (char)(255));
                Thread.Sleep(1);
            }
        }
        public bool Get_Left_Control_Active()
        {
            cvrsystem.GetControllerState(
                cvrsystem.GetTrackedDeviceIndexForControllerRole(ETrackedControllerRole.LeftHand),
                ref vrcontrollerstate, (uint)Marshal.SizeOf(vrcontrollerstate));
            // The application menu, grip and Axis1 buttons must each be pressed or touched, and
            // rAxis1.x must equal exactly 1, so a partly moved axis returns false.
            if (Judge_Device_Touch_and_Press(vrcontrollerstate, EVRButtonId.k_EButton_Axis1) &&
                Judge_Device_Touch_and_Press(vrcontrollerstate, EVRButtonId.k_EButton_ApplicationMenu) &&
                Judge_Device_Touch_and_Press(vrcontrollerstate, EVRButtonId.k_EButton_Grip))
            {
                if (vrcontrollerstate.rAxis1.x == 1)
                {
                    return true;
                }
            }
            return false;

        }
        public bool Get_Right_Control_Active()
        {
            cvrsystem.GetControllerState(
                cvrsystem.GetTrackedDeviceIndexForControllerRole(ETrackedControllerRole.RightHand),
                 ref vrcontrollerstate, (uint)Marshal.SizeOf(vrcontrollerstate));
            if (Judge_Device_Touch_and_Press(vrcontrollerstate, EVRButtonId.k_EButton_Axis1) &&
                Judge_Device_Touch_and_Press(vrcontrollerstate, 
                EVRButtonId.k_EButton_ApplicationMenu) &&
                Judge_Device_Touch_and_Press(vrcontrollerstate, EVRButtonId.k_EButton_Grip))
            {
                if (vrcontrollerstate.rAxis1.x == 1)
                {
                    return true;
                }
            }
            return false;

        }
        private bool Judge_Device_Touch_and_Press(VRControllerState_t vrcontrollerstate_t
          , EVRButtonId buttonid)
        {
            // Shifting right by the button id and taking the remainder by 2 reads that button's
            // bit; for grip (id 2) and mask 0b100 it gives 1.
            if ((vrcontrollerstate_t.ulButtonPressed >> (int)buttonid) % 2 == 1
                || (vrcontrollerstate_t.ulButtonTouched >> (int)buttonid) % 2 == 1)
                return true;
            else return false;
        }
    }

}
