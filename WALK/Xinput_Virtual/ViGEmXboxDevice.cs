/*
 * Adapts a ViGEm Xbox 360 controller to the XboxDevice interface. The constructor turns off
 * automatic report submission, connects, subscribes to feedback and sends centred sticks.
 * SendInput then sets every button, stick and trigger whose value in the message is not null and
 * submits one report. Rumble and LED feedback from the bus comes back through FeedbackReceived,
 * scaled to 0–1, and is raised as FeedbackEvent.
 */
using Nefarius.ViGEm.Client.Targets;
using Nefarius.ViGEm.Client.Targets.Xbox360;

namespace Xinput_Virtual {
    public sealed class ViGEmXboxDevice : XboxDevice {

        private readonly IXbox360Controller controller;

        public bool Connected { get; private set; }

        public ViGEmXboxDevice(IXbox360Controller controller) {
            this.controller = controller;
            // With auto-submit off, each set call only stages a change, and nothing reaches the
            // bus until SubmitReport, so one SendInput becomes one report.
            this.controller.AutoSubmitReport = false;
            this.controller.Connect();
            this.controller.FeedbackReceived += FeedbackReceived;
            Connected = true;
            // Sticks use 0–1 with 0.5 as the centre, so this sends neutral sticks.
            SendInput(new XboxInputMessage() {
                LX = 0.5,
                LY = 0.5,
                RX = 0.5,
                RY = 0.5,
            });
        }

        /// <summary>
        /// Motor speeds arrive as bytes; dividing by 255 gives 0–1, so 128 becomes about 0.502.
        /// </summary>
        private void FeedbackReceived(object sender, Xbox360FeedbackReceivedEventArgs e) {
            InvokeFeedbackEvent(new XboxFeedbackEventArgs {
                Small = e.SmallMotor / 255d,
                Large = e.LargeMotor / 255d,
                LedNumber = e.LedNumber
            });
        }

        /// <summary>
        /// Connected makes a second Close a no-op.
        /// </summary>
        public override void Close() {
            if (Connected) {
                Connected = false;
                controller.FeedbackReceived -= FeedbackReceived;
                controller.Disconnect();
            }
        }

        /// <summary>
        /// Null fields keep the controller's previous state, so a message can update only some
        /// inputs.
        /// </summary>
        public override void SendInput(XboxInputMessage input) {
            SetValueIfNeeded(Xbox360Button.A, input.A);
            SetValueIfNeeded(Xbox360Button.B, input.B);
            SetValueIfNeeded(Xbox360Button.X, input.X);
            SetValueIfNeeded(Xbox360Button.Y, input.Y);
            SetValueIfNeeded(Xbox360Button.LeftShoulder, input.L1);
            SetValueIfNeeded(Xbox360Button.RightShoulder, input.R1);
            SetValueIfNeeded(Xbox360Button.LeftThumb, input.L3);
            SetValueIfNeeded(Xbox360Button.RightThumb, input.R3);
            SetValueIfNeeded(Xbox360Button.Back, input.Back);
            SetValueIfNeeded(Xbox360Button.Start, input.Start);
            SetValueIfNeeded(Xbox360Button.Guide, input.Home);
            SetValueIfNeeded(Xbox360Button.Up, input.UP);
            SetValueIfNeeded(Xbox360Button.Down, input.DOWN);
            SetValueIfNeeded(Xbox360Button.Left, input.LEFT);
            SetValueIfNeeded(Xbox360Button.Right, input.RIGHT);
            SetValueIfNeeded(Xbox360Axis.LeftThumbX, input.LX);
            SetValueIfNeeded(Xbox360Axis.LeftThumbY, input.LY);
            SetValueIfNeeded(Xbox360Axis.RightThumbX, input.RX);
            SetValueIfNeeded(Xbox360Axis.RightThumbY, input.RY);
            SetValueIfNeeded(Xbox360Slider.LeftTrigger, input.L2);
            SetValueIfNeeded(Xbox360Slider.RightTrigger, input.R2);
            controller.SubmitReport();
        }

        private void SetValueIfNeeded(Xbox360Button button, bool? value) {
            if (value.HasValue) {
                bool val = (bool)value;
                controller.SetButtonState(button, val);
            }
        }

        private void SetValueIfNeeded(Xbox360Axis axis, double? value) {
            if (value.HasValue) {
                // Maps 0–1 onto the signed axis range around the centre: 0.5 gives 0, 1.0 gives
                // 32767 and 0.0 gives -32767.
                short val = (short)(((double)value - 0.5) * 2 * short.MaxValue);
                controller.SetAxisValue(axis, val);
            }
        }

        private void SetValueIfNeeded(Xbox360Slider slider, double? value) {
            if (value.HasValue) {
                // Maps 0–1 onto 0–255 with truncation, so 0.5 gives 127.
                byte val = (byte)((double)value * byte.MaxValue);
                controller.SetSliderValue(slider, val);
            }
        }
    }
}
