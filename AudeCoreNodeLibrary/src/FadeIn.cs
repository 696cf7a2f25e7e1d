/*
 * Multiplies the base node's output by a gain that climbs from 0 to 1 on a square-root curve. The
 * climb begins Start beats in and lasts Duration beats. DeepCopy clones both settings onto a fresh
 * FadeIn.
 */
using System;
using Aude.Framework.Extensions;
using Aude.Framework.Metadata;
using Aude.Framework.Models.Implementations;
using Aude.Framework.Models.Interfaces;

namespace Aude.CoreNodeLibrary
{
    public class FadeIn : Node
    {
        [EditableScalar(0, 64)]
        public float Start { get; set; }

        [EditableScalar(0, 64)]
        public float Duration { get; set; }

        public override float Invoke(IReadOnlyNote note, ITimeSignature time, ulong sample)
        {
            var fadeValue = 0f;
            var fadeSamples = (ulong)(Duration * time.SamplesPerBeat());
            var startInSamples = (ulong)(Start * time.SamplesPerBeat());

            // With 1000 samples per beat, Start 1 and Duration 2, sample 1500 gives
            // sqrt(500)/sqrt(2000) = 0.5, and samples up to 1000 keep 0. A zero Duration never
            // enters this branch, so the gain jumps straight to 1.
            if (sample > startInSamples && sample < fadeSamples + startInSamples)
            {
                fadeValue = (float)(Math.Sqrt(sample - startInSamples) / Math.Sqrt(fadeSamples));
            }
            if (sample >= startInSamples + fadeSamples)
            {
                fadeValue = 1;
            }

            return base.Invoke(note, time, sample) * fadeValue;
        }

        public override INode DeepCopy()
        {
            var node = (FadeIn)CopyBase(new FadeIn());
            node.Start = Start;
            node.Duration = Duration;
            return node;
        }
    }
}
