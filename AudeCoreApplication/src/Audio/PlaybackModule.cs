/*
 * Plays a TrackBuffer's queued sample arrays through an NAudio WaveOut device and treats each
 * array as one beat. Play stops any running playback, wraps the buffer in a TrackBufferPlayer and
 * starts a new device. A null buffer only beeps. The player drains the Data queue until it is
 * empty or the beat count passes the reader's LastBeat.
 */
using NAudio.Wave;
using System;
using System.Media;

namespace Aude.CoreApplication.Audio
{
    public class PlaybackModule : IPlaybackModule
    {
        private Playback.TrackBuffer buffer;
        private WaveOut wave;

        public bool IsPlaying { get; set; }
        /// <summary>
        /// Raised at the end of each Stop, including the Stop that Play makes to replace a running
        /// playback, but not when playback ends on its own.
        /// </summary>
        public Action StopEvent { get; set; }

        public void Play(Playback.TrackBuffer playbackBuffer)
        {
            if (playbackBuffer == null)
            {
                SystemSounds.Beep.Play();
                return;
            }

            buffer = playbackBuffer;

            if (IsPlaying)
            {
                Stop();
            }

            IsPlaying = true;
            var player = new TrackBufferPlayer(buffer);
            // A device left by a playback that ended on its own is released here, since Stop
            // only runs while IsPlaying is set.
            wave?.Dispose();
            wave = new WaveOut();
            wave.Init(player);
            // When Read returns 0 the device stops, and this handler clears IsPlaying.
            wave.PlaybackStopped += (sender, args) => IsPlaying = false;
            wave.Play();
        }

        public void Stop()
        {
            wave?.Stop();
            wave?.Dispose();
            IsPlaying = false;
            StopEvent?.Invoke();
        }

        private class TrackBufferPlayer : Playback.WaveProvider32
        {
            Playback.TrackBuffer _buffer;
            System.Collections.Generic.Queue<float[]> _data;
            float[] _currentData;

            ulong _beat;

            ulong _lastBeat;
            ulong _inputIndex;

            /// <summary>
            /// Mono output at the reader's sample rate, cast to int.
            /// </summary>
            public TrackBufferPlayer(Playback.TrackBuffer buffer) : base((int)buffer.Reader.Time.SampleRate, 1)
            {
                _data = buffer.Data;
                _buffer = buffer;
                // Once _beat passes this value, Read returns 0 even if arrays are still queued.
                _lastBeat = _buffer.Reader.BeatProvider.LastBeat();

                _inputIndex = 0;
                // An empty queue leaves _currentData null, so the first Read returns 0 and
                // playback ends at once.
                _currentData = _data.Count > 0 ? _data.Dequeue() : null;
            }

            public override int Read(float[] buffer, int offset, int sampleCount)
            {
                if (_beat > _lastBeat || _currentData == null)
                {
                    return 0;
                }

                for (int i = 0; i < sampleCount; i++)
                {
                    // Example: with arrays of 4 samples and sampleCount 6, samples 0 to 3 come
                    // from the current array. At i = 4 the next array is dequeued, and samples 4
                    // and 5 come from its start.
                    if (_currentData.Length == (int)_inputIndex)
                    {
                        _beat++;
                        // Moves to the next beat. When none is left, the samples written so far
                        // are returned, and the next call returns 0.
                        if (_data.Count == 0)
                        {
                            _currentData = null;
                            return i;
                        }

                        _currentData = _data.Dequeue();
                        _inputIndex = 0;
                    }

                    buffer[offset + i] = _currentData[_inputIndex];
                    _inputIndex++;
                }

                return sampleCount;
            }
        }
    }
}
