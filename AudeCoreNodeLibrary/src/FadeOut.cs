/*
 * Multiplies the base node's output by a gain that falls from 1 to 0 on an inverted square-root
 * curve. The fall starts Start beats in, lasts Duration beats, and the gain then holds at 0.
 * DeepCopy clones both settings onto a fresh FadeOut.
 */
using System;
using Aude.Framework.Extensions;
using Aude.Framework.Metadata;
using Aude.Framework.Models.Implementations;
using Aude.Framework.Models.Interfaces;

namespace Aude.CoreNodeLibrary
{
    public class FadeOut : Node
    {
        [EditableScalar(0, 64)]
        public float Start { get; set; }

        [EditableScalar(0, 64)]
        public float Duration { get; set; }

        public override float Invoke(IReadOnlyNote note, ITimeSignature time, ulong sample)
        {
            var fadeValue = 1f;
            var fadeSamples = (ulong)(Duration * time.SamplesPerBeat());
            var startInSamples = (ulong)(Start * time.SamplesPerBeat());

            if (sample > startInSamples && sample < fadeSamples + startInSamples)
            {
                // With 1000 samples per beat, Start 1 and Duration 2, sample 1500 gives 1 - 0.5 =
                // 0.5. The gain drops fastest just after the start, where the square root is
                // steepest.
                fadeValue = (float)(1 - (Math.Sqrt(sample - startInSamples) / Math.Sqrt(fadeSamples)));
            }
            if (sample >= startInSamples + fadeSamples)
            {
                fadeValue = 0;
            }

            return base.Invoke(note, time, sample) * fadeValue;
        }

        public override INode DeepCopy()
        {
            var node = (FadeOut)CopyBase(new FadeOut());
            node.Start = Start;
            node.Duration = Duration;
            return node;
        }
    }
}
