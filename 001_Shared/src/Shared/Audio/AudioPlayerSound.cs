/*
 * The sounds the audio player can be asked to play: camera, rescan and alert.
 */
namespace Shared.Audio
{
    public enum AudioPlayerSound
    {
        Camera,
        Rescan,
        Alert
    }
}
