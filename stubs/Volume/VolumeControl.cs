// Stand-in for Volume.VolumeControl, the audio endpoint's master volume: a plain stand-in for the sound
// device that keeps the level (0..100) and the mute state for the life of the process.
namespace Volume
{
    public class VolumeControl
    {
        public static VolumeControl Instance { get; } = new VolumeControl();

        public float MasterVolume { get; set; } = 50;

        public bool IsMute { get; set; }
    }
}
