/*
 * Contract for starting and stopping playback of a track buffer.
 */
namespace Aude.CoreApplication.Audio
{
    public interface IPlaybackModule
    {
        bool IsPlaying { get; set; }

        void Play(Playback.TrackBuffer buffer);

        void Stop();
    }
}
