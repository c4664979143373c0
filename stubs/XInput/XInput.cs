// Stand-in for SharpDX.XInput, the game pad reader, with only the members this project calls. Game
// pads are devices: the real pads come from the file named by XINPUT_PADS, one a line,
//   <slot 0-3> [buttons, comma separated, e.g. A,DPadUp] [lx ly rx ry] [left trigger] [right trigger]
// and a virtual pad connected through the ViGEm stand-in shows in the slot it took. Unset: no pads.
using System;
using System.IO;
using System.Linq;

namespace SharpDX.XInput
{
    public enum UserIndex { One = 0, Two = 1, Three = 2, Four = 3, Any = 255 }

    [Flags]
    public enum GamepadButtonFlags : short
    {
        None = 0, DPadUp = 1, DPadDown = 2, DPadLeft = 4, DPadRight = 8, Start = 16, Back = 32, LeftThumb = 64, RightThumb = 128,
        LeftShoulder = 256, RightShoulder = 512, A = 4096, B = 8192, X = 16384, Y = -32768,
    }

    public struct Gamepad
    {
        public GamepadButtonFlags Buttons;
        public byte LeftTrigger;
        public byte RightTrigger;
        public short LeftThumbX;
        public short LeftThumbY;
        public short RightThumbX;
        public short RightThumbY;
    }

    public struct State
    {
        public int PacketNumber;
        public Gamepad Gamepad;
    }

    public class Controller
    {
        public Controller(UserIndex userIndex = UserIndex.Any) { UserIndex = userIndex; }

        public UserIndex UserIndex { get; }

        string[] Line()
        {
            string file = Environment.GetEnvironmentVariable("XINPUT_PADS");
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return null;
            return File.ReadAllLines(file).Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .FirstOrDefault(f => f.Length > 0 && f[0] == ((int)UserIndex).ToString());
        }

        public bool IsConnected => AppDomain.CurrentDomain.GetData("ViGEm.Xbox360.Slot." + (int)UserIndex) != null || Line() != null;

        public State GetState()
        {
            string[] f = Line();
            var pad = new Gamepad();
            if (f != null)
            {
                if (f.Length > 1) pad.Buttons = f[1].Split(',').Aggregate(GamepadButtonFlags.None, (b, n) => b | (GamepadButtonFlags)Enum.Parse(typeof(GamepadButtonFlags), n));
                short[] thumbs = f.Skip(2).Take(4).Select(short.Parse).ToArray();
                if (thumbs.Length == 4) { pad.LeftThumbX = thumbs[0]; pad.LeftThumbY = thumbs[1]; pad.RightThumbX = thumbs[2]; pad.RightThumbY = thumbs[3]; }
                if (f.Length > 6) pad.LeftTrigger = byte.Parse(f[6]);
                if (f.Length > 7) pad.RightTrigger = byte.Parse(f[7]);
            }
            return new State { Gamepad = pad };
        }
    }
}
