/*
 * Adapts a float-sample source to NAudio's byte-based IWaveProvider, using an IEEE float format.
 */
using NAudio.Wave;

namespace Aude.Playback
{
    public abstract class WaveProvider32 : IWaveProvider
    {
        private WaveFormat waveFormat;

        protected WaveProvider32(int sampleRate, int channels)
        {
            SetWaveFormat(sampleRate, channels);
        }

        public void SetWaveFormat(int sampleRate, int channels)
        {
            this.waveFormat = WaveFormat.CreateIeeeFloatWaveFormat(sampleRate, channels);
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            // WaveBuffer reinterprets the byte array as floats, and offsets and counts convert at
            // 4 bytes per sample. For example, count 4096 requests 1024 samples, and 1000 samples
            // read return 4000.
            var waveBuffer = new WaveBuffer(buffer);
            int samplesNeeded = count / 4;
            int samplesRead = Read(waveBuffer.FloatBuffer, offset / 4, samplesNeeded);
            return samplesRead * 4;
        }

        public abstract int Read(float[] buffer, int offset, int sampleCount);

        public WaveFormat WaveFormat => waveFormat;
    }
}
