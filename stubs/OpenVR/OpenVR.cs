// Stand-in for the OpenVR runtime binding (namespace Valve.VR), with only the types and members that
// this project calls. SteamVR is a host program: this plain stand-in takes the tracked devices from the
// text file named by OPENVR_DEVICES, one device a line, fields separated by ';':
//   index;class;role;controller type;model number;battery;tracking result[;buttons pressed;axis1 x]
//   e.g. 0;HMD;Invalid;vive_pro;VIVE Pro MV;1;Running_OK
//        1;Controller;LeftHand;vive_controller;VIVE Controller Pro MV;0.8;Running_OK;4;1
// (class: ETrackedDeviceClass, role: ETrackedControllerRole, tracking result: ETrackingResult names).
// With the variable unset or the file missing, OpenVR.Init fails as it does with no SteamVR running.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Valve.VR
{
    public enum EVRInitError { None = 0, Init_NoServerForBackgroundApp = 121 }
    public enum EVRApplicationType { VRApplication_Other = 0, VRApplication_Scene = 1, VRApplication_Overlay = 2, VRApplication_Background = 3 }
    public enum ETrackedPropertyError { TrackedProp_Success = 0, TrackedProp_InvalidDevice = 3, TrackedProp_UnknownProperty = 6 }
    public enum ETrackedDeviceProperty { Prop_ModelNumber_String = 1001, Prop_DeviceBatteryPercentage_Float = 1012, Prop_ControllerType_String = 7000 }
    public enum ETrackedControllerRole { Invalid = 0, LeftHand = 1, RightHand = 2 }
    public enum ETrackedDeviceClass { Invalid = 0, HMD = 1, Controller = 2, GenericTracker = 3, TrackingReference = 4 }
    public enum ETrackingUniverseOrigin { TrackingUniverseSeated = 0, TrackingUniverseStanding = 1, TrackingUniverseRawAndUncalibrated = 2 }
    public enum ETrackingResult { Uninitialized = 1, Calibrating_InProgress = 100, Calibrating_OutOfRange = 101, Running_OK = 200, Running_OutOfRange = 201 }
    public enum EVRButtonId { k_EButton_ApplicationMenu = 1, k_EButton_Grip = 2, k_EButton_Axis1 = 33 }

    public struct VRControllerAxis_t { public float x; public float y; }

    public struct VRControllerState_t
    {
        public uint unPacketNum;
        public ulong ulButtonPressed;
        public ulong ulButtonTouched;
        public VRControllerAxis_t rAxis0;
        public VRControllerAxis_t rAxis1;
    }

    public struct TrackedDevicePose_t { public ETrackingResult eTrackingResult; }

    public class OpenVR
    {
        public const uint k_unMaxTrackedDeviceCount = 64;
        public const uint k_unTrackedDeviceIndex_Hmd = 0;
        public const uint k_unTrackedDeviceIndexInvalid = 0xFFFFFFFF;

        public static CVRSystem Init(ref EVRInitError peError, EVRApplicationType eApplicationType, string pchStartupInfo = "")
        {
            string file = Environment.GetEnvironmentVariable("OPENVR_DEVICES");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                peError = EVRInitError.Init_NoServerForBackgroundApp;
                return null;
            }
            peError = EVRInitError.None;
            return new CVRSystem(file);
        }
    }

    public class CVRSystem
    {
        class Device
        {
            public ETrackedDeviceClass Class;
            public ETrackedControllerRole Role;
            public string ControllerType, ModelNumber;
            public float Battery, Axis1X;
            public ETrackingResult Tracking;
            public ulong Buttons;
        }

        readonly string file;
        DateTime loaded;
        Dictionary<uint, Device> devices = new Dictionary<uint, Device>();

        internal CVRSystem(string file) { this.file = file; }

        // The file is read again whenever it changes, so devices come and go as in a running SteamVR.
        Device Find(uint index)
        {
            DateTime written = File.Exists(file) ? File.GetLastWriteTimeUtc(file) : DateTime.MinValue;
            if (written != loaded)
            {
                var read = new Dictionary<uint, Device>();
                foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                {
                    string[] f = line.Split(';');
                    // A malformed field makes Parse throw out of whichever getter triggered the
                    // reload; OpenVR's own calls report errors through codes instead.
                    if (f.Length < 7) continue;
                    read[uint.Parse(f[0])] = new Device
                    {
                        Class = (ETrackedDeviceClass)Enum.Parse(typeof(ETrackedDeviceClass), f[1]),
                        Role = (ETrackedControllerRole)Enum.Parse(typeof(ETrackedControllerRole), f[2]),
                        ControllerType = f[3],
                        ModelNumber = f[4],
                        Battery = float.Parse(f[5], CultureInfo.InvariantCulture),
                        Tracking = (ETrackingResult)Enum.Parse(typeof(ETrackingResult), f[6]),
                        Buttons = f.Length > 7 ? ulong.Parse(f[7]) : 0,
                        Axis1X = f.Length > 8 ? float.Parse(f[8], CultureInfo.InvariantCulture) : 0,
                    };
                }
                devices = read;
                loaded = written;
            }
            Device device;
            return devices.TryGetValue(index, out device) ? device : null;
        }

        public uint GetStringTrackedDeviceProperty(uint unDeviceIndex, ETrackedDeviceProperty prop, StringBuilder pchValue, uint unBufferSize, ref ETrackedPropertyError pError)
        {
            Device d = Find(unDeviceIndex);
            string value = d == null ? null : prop == ETrackedDeviceProperty.Prop_ControllerType_String ? d.ControllerType
                : prop == ETrackedDeviceProperty.Prop_ModelNumber_String ? d.ModelNumber : null;
            pError = d == null ? ETrackedPropertyError.TrackedProp_InvalidDevice
                : value == null ? ETrackedPropertyError.TrackedProp_UnknownProperty : ETrackedPropertyError.TrackedProp_Success;
            if (value == null) return 0;
            // Unlike OpenVR, which sets TrackedProp_BufferTooSmall and returns the size needed,
            // this stub cuts the string to fit and reports success.
            if (value.Length >= unBufferSize) value = value.Substring(0, (int)unBufferSize - 1);
            pchValue.Clear().Append(value);
            return (uint)value.Length + 1;
        }

        public float GetFloatTrackedDeviceProperty(uint unDeviceIndex, ETrackedDeviceProperty prop, ref ETrackedPropertyError pError)
        {
            Device d = Find(unDeviceIndex);
            pError = d == null ? ETrackedPropertyError.TrackedProp_InvalidDevice
                : prop != ETrackedDeviceProperty.Prop_DeviceBatteryPercentage_Float ? ETrackedPropertyError.TrackedProp_UnknownProperty : ETrackedPropertyError.TrackedProp_Success;
            return pError == ETrackedPropertyError.TrackedProp_Success ? d.Battery : 0;
        }

        public uint GetTrackedDeviceIndexForControllerRole(ETrackedControllerRole unDeviceType)
        {
            for (uint i = 0; i < OpenVR.k_unMaxTrackedDeviceCount; i++)
                if (unDeviceType != ETrackedControllerRole.Invalid && Find(i)?.Role == unDeviceType) return i;
            return OpenVR.k_unTrackedDeviceIndexInvalid;
        }

        public ETrackedControllerRole GetControllerRoleForTrackedDeviceIndex(uint unDeviceIndex) => Find(unDeviceIndex)?.Role ?? ETrackedControllerRole.Invalid;

        public ETrackedDeviceClass GetTrackedDeviceClass(uint unDeviceIndex) => Find(unDeviceIndex)?.Class ?? ETrackedDeviceClass.Invalid;

        public bool IsTrackedDeviceConnected(uint unDeviceIndex) => Find(unDeviceIndex) != null;

        public bool GetControllerState(uint unControllerDeviceIndex, ref VRControllerState_t pControllerState, uint unControllerStateSize)
        {
            Device d = Find(unControllerDeviceIndex);
            pControllerState = new VRControllerState_t();
            if (d == null) return false;
            // Touched is set equal to pressed, and only rAxis1.x is filled. The packet number and
            // other axes stay zero, unlike in OpenVR.
            pControllerState.ulButtonPressed = pControllerState.ulButtonTouched = d.Buttons;
            pControllerState.rAxis1.x = d.Axis1X;
            return true;
        }

        public bool GetControllerStateWithPose(ETrackingUniverseOrigin eOrigin, uint unControllerDeviceIndex, ref VRControllerState_t pControllerState, uint unControllerStateSize, ref TrackedDevicePose_t pTrackedDevicePose)
        {
            pTrackedDevicePose.eTrackingResult = Find(unControllerDeviceIndex)?.Tracking ?? ETrackingResult.Uninitialized;
            return GetControllerState(unControllerDeviceIndex, ref pControllerState, unControllerStateSize);
        }

        // A pulse has nothing to move here.
        public void TriggerHapticPulse(uint unControllerDeviceIndex, uint unAxisId, ushort usDurationMicroSec) { }
    }
}
