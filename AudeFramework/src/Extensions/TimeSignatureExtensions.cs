namespace Aude.Framework.Extensions
{
    using Aude.Framework.Enums;
    using Aude.Framework.Models.Interfaces;

    /// <summary>
    /// Extension methods for the ITimeSignature Interface
    /// </summary>
    public static class TimeSignatureExtensions
    {
        /// <summary>
        /// Returns the number of samples per beat
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static ulong SamplesPerBeat(this ITimeSignature time)
        {
            // Sample rate divided by beats per second; e.g. 44100 Hz at 120 BPM gives 22050
            // samples per beat.
            return (ulong)((float)time.SampleRate / ((float)time.BeatsPerMinute / 60));
        }
    }
}
