// Stand-in for Nefarius.ViGEm.Client, the client of the ViGEm virtual gamepad bus driver (a device
// driver), with only the members this project calls. ViGEmClient fails as it does with no bus driver
// unless VIGEM_BUS=1 says the bus is there. A connected virtual Xbox 360 pad takes the first free
// XInput slot (the XInput stand-in sees it there), and each report it submits is appended as a line
// to the file named by VIGEM_REPORTS: "slot=0 buttons=A,Up lx=0 ly=0 rx=0 ry=0 lt=0 rt=0".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Nefarius.ViGEm.Client.Exceptions;
using Nefarius.ViGEm.Client.Targets;
using Nefarius.ViGEm.Client.Targets.Xbox360;

namespace Nefarius.ViGEm.Client
{
    public class ViGEmClient : IDisposable
    {
        public ViGEmClient()
        {
            if (Environment.GetEnvironmentVariable("VIGEM_BUS") != "1") throw new VigemBusNotFoundException();
        }

        public IXbox360Controller CreateXbox360Controller() => new Xbox360Controller();

        public void Dispose() { }
    }
}

namespace Nefarius.ViGEm.Client.Exceptions
{
    public class VigemBusNotFoundException : Exception
    {
        public VigemBusNotFoundException() : base("The ViGEm bus driver is not installed.") { }
    }
}

namespace Nefarius.ViGEm.Client.Targets.Xbox360
{
    public enum Xbox360Button { Up, Down, Left, Right, Start, Back, LeftThumb, RightThumb, LeftShoulder, RightShoulder, Guide, A, B, X, Y }
    public enum Xbox360Axis { LeftThumbX, LeftThumbY, RightThumbX, RightThumbY }
    public enum Xbox360Slider { LeftTrigger, RightTrigger }

    public class Xbox360FeedbackReceivedEventArgs : EventArgs
    {
        public byte LargeMotor { get; set; }
        public byte SmallMotor { get; set; }
        public byte LedNumber { get; set; }
    }
}

namespace Nefarius.ViGEm.Client.Targets
{
    public delegate void Xbox360FeedbackReceivedEventHandler(object sender, Xbox360FeedbackReceivedEventArgs e);

    public interface IXbox360Controller
    {
        bool AutoSubmitReport { get; set; }
        int UserIndex { get; }
        event Xbox360FeedbackReceivedEventHandler FeedbackReceived;
        void Connect();
        void Disconnect();
        void SetButtonState(Xbox360Button button, bool pressed);
        void SetAxisValue(Xbox360Axis axis, short value);
        void SetSliderValue(Xbox360Slider slider, byte value);
        void SubmitReport();
    }

    class Xbox360Controller : IXbox360Controller
    {
        // The slots the virtual pads take, shared with the XInput stand-in through the application domain.
        const string SlotKey = "ViGEm.Xbox360.Slot.";
        readonly HashSet<Xbox360Button> pressed = new HashSet<Xbox360Button>();
        readonly short[] axes = new short[4];
        readonly byte[] sliders = new byte[2];

        public bool AutoSubmitReport { get; set; } = true;
        public int UserIndex { get; private set; } = -1;
        public event Xbox360FeedbackReceivedEventHandler FeedbackReceived;

        public void Connect()
        {
            for (int slot = 0; slot < 4 && UserIndex < 0; slot++)
                if (AppDomain.CurrentDomain.GetData(SlotKey + slot) == null && !RealPadIn(slot)) UserIndex = slot;
            if (UserIndex < 0) throw new InvalidOperationException("No free XInput slot.");
            AppDomain.CurrentDomain.SetData(SlotKey + UserIndex, this);
        }

        static bool RealPadIn(int slot)
        {
            string file = Environment.GetEnvironmentVariable("XINPUT_PADS");
            return !string.IsNullOrEmpty(file) && File.Exists(file) && File.ReadAllLines(file).Any(l => l.Trim().StartsWith(slot + " ") || l.Trim() == slot.ToString());
        }

        public void Disconnect()
        {
            if (UserIndex >= 0) AppDomain.CurrentDomain.SetData(SlotKey + UserIndex, null);
            UserIndex = -1;
        }

        public void SetButtonState(Xbox360Button button, bool isPressed)
        {
            if (isPressed) pressed.Add(button); else pressed.Remove(button);
            if (AutoSubmitReport) SubmitReport();
        }

        public void SetAxisValue(Xbox360Axis axis, short value)
        {
            axes[(int)axis] = value;
            if (AutoSubmitReport) SubmitReport();
        }

        public void SetSliderValue(Xbox360Slider slider, byte value)
        {
            sliders[(int)slider] = value;
            if (AutoSubmitReport) SubmitReport();
        }

        public void SubmitReport()
        {
            string file = Environment.GetEnvironmentVariable("VIGEM_REPORTS");
            if (string.IsNullOrEmpty(file)) return;
            File.AppendAllText(file, "slot=" + UserIndex + " buttons=" + string.Join(",", pressed.OrderBy(b => b)) +
                " lx=" + axes[0] + " ly=" + axes[1] + " rx=" + axes[2] + " ry=" + axes[3] + " lt=" + sliders[0] + " rt=" + sliders[1] + Environment.NewLine);
        }
    }
}
