/*
 * Adds random noise to the base node's output. Harmonics sets how many random draws are summed,
 * Scaling shrinks each draw's weight geometrically, and Amplitude scales the sum. The Random
 * instance lives with the node, so successive calls continue one sequence, and DeepCopy gives the
 * copy its own.
 */
using System;
using Aude.Framework;
using Aude.Framework.Extensions;
using Aude.Framework.Metadata;
using Aude.Framework.Models.Implementations;
using Aude.Framework.Models.Interfaces;

namespace Aude.CoreNodeLibrary
{
    public class NoiseNode : Node
    {
        private readonly Random random = new Random();

        [EditableScalar(0, 1)]
        public float Amplitude { get; set; }

        [EditableQuantifier(0, 8)]
        public int Harmonics { get; set; }

        [EditableScalar(0, 1)]
        public float Scaling { get; set; }

        public override float Invoke(IReadOnlyNote note, ITimeSignature time, ulong sample)
        {
            var amp = 0f;
            var noiseWeight = 1f;
            // Runs 2 * Harmonics + 1 times. For example, Harmonics 1 and Scaling 0.5 sum draws in
            // [-0.5, 0.5) weighted 1, 0.5 and 0.25, giving a total within [-0.875, 0.875).
            for (var harmonic = -Harmonics; harmonic <= Harmonics; harmonic++)
            {
                Audio.Sinewave(note.Pitch.Frequency(harmonic * 12), sample, time.SampleRate);
                var val = (float)(random.NextDouble() - .5);
                val *= noiseWeight;
                amp += val;

                //reduce sample contribution for the next harmonic
                noiseWeight *= Scaling;
            }

            return base.Invoke(note, time, sample) + amp * Amplitude;
        }

        public override INode DeepCopy()
        {
            var node = (NoiseNode)CopyBase(new NoiseNode());
            node.Amplitude = Amplitude;
            node.Harmonics = Harmonics;
            node.Scaling = Scaling;
            return node;
        }
    }
}
