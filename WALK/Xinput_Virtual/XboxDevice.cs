/*
 * Base class for virtual Xbox 360 devices. Subclasses implement SendInput and Close and report
 * force feedback through InvokeFeedbackEvent, which raises FeedbackEvent only when a handler is
 * attached.
 */
namespace Xinput_Virtual {
    public abstract class XboxDevice : IDevice {
        public DeviceTypes DeviceType => DeviceTypes.MicrosoftXbox360;

        public abstract void SendInput(XboxInputMessage input);

        public abstract void Close();

        public event XboxFeedbackEvent FeedbackEvent;

        protected void InvokeFeedbackEvent(XboxFeedbackEventArgs args) {
            FeedbackEvent?.Invoke(this, args);
        }
    }

    public class XboxFeedbackEventArgs {
        public double Small { get; set; }
        public double Large { get; set; }
        public int LedNumber { get; set; }
    }
}
