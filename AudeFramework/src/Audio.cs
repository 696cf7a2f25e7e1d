/*
 * Computes one sample of a unit-amplitude sine wave at sample index t.
 */
namespace Aude.Framework
{
    using System;

    public static class Audio
    {
        public static float Sinewave(float frequency, ulong t, ulong sampleRate)
        {
            return (float)Math.Sin(2 * Math.PI * t * frequency / sampleRate);
        }
    }
}
