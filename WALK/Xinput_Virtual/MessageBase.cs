/*
 * Base message type carrying only a settable Type string.
 */
namespace Xinput_Virtual {
    public class MessageBase {
        public string Type { get; set; }
    }
}
