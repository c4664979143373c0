/*
 * Defines contracts for emulated controllers. An emulator reports whether it is installed, its
 * name and its supported device types, and can be closed. An Xbox emulator also creates XboxDevice
 * instances, and a delegate type carries XboxFeedbackEventArgs.
 */
using System.Collections.Generic;

namespace Xinput_Virtual
{
    public enum DeviceTypes
    {
        MicrosoftXbox360,
        SonyDualShock4,
    }
    public interface IEmulator
    {
         bool Installed { get; }
        string Name { get; }
        IEnumerable<DeviceTypes> SupportedDeviceTypes { get; }
        void Close();
    }

    public interface IDevice
    {
        DeviceTypes DeviceType { get; }
        void Close();
    }

    public enum Scope { Singleton, Prototype }

    public interface IXboxEmulator : IEmulator
    {
        XboxDevice CreateDevice();

    }
    public delegate void XboxFeedbackEvent(object sender, XboxFeedbackEventArgs args);
}
