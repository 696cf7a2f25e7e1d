/*
 * Adds a square wave to the base node's output. A sine at the note's pitch, offset by Harmonic *
 * 12, is reduced to its sign and replaced by plus or minus Amplitude. DeepCopy clones both
 * settings.
 */
using System;
using Aude.Framework.Extensions;
using Aude.Framework.Metadata;
using Aude.Framework.Models.Implementations;
using Aude.Framework.Models.Interfaces;

namespace Aude.CoreNodeLibrary
{
    public class SquarewaveNode : Node
    {
        [EditableScalar(0, 1)]
        public float Amplitude { get; set; }

        [EditableQuantifier(-3, 3)]
        public int Harmonic { get; set; }

        public override float Invoke(IReadOnlyNote note, ITimeSignature time, ulong sample)
        {
            var amp = (float)(Math.Sin((2 * Math.PI * sample * note.Pitch.Frequency(Harmonic * 12)) / time.SampleRate));
            // A sine of exactly 0, as at sample 0, counts as the low half and gives -Amplitude.
            amp = amp > 0 ? Amplitude : -Amplitude;

            return base.Invoke(note, time, sample) + amp;
        }

        public override INode DeepCopy()
        {
            var node = (SquarewaveNode)CopyBase(new SquarewaveNode());
            node.Amplitude = Amplitude;
            node.Harmonic = Harmonic;
            return node;
        }
    }
}
