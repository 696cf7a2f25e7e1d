namespace Aude.Framework.Extensions
{
    using System;
    using Aude.Framework.Enums;

    /// <summary>
    /// Provides Helper Extensions for the Pitch enum
    /// </summary>
    public static class PitchExtensions
    {
        /// <summary>
        /// Gets the Pitch's frequency using the formula outlined here - https://www.techopedia.com/definition/10017/a-440
        /// </summary>
        /// <param name="pitch"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static float Frequency(this Pitch pitch, int offset = 0)
        {
            // Key 49 is A4 at 440 Hz. Each key is a semitone, so 12 keys up doubles the frequency,
            // and offset shifts by semitones.
            return (float)Math.Pow(2.0d, (((int)pitch - 49 + offset) / 12f)) * 440;
        }
    }
}
