/*
 * Adds a triangle wave, scaled by Amplitude, to the base node's output, computed from the sample's
 * offset within one whole-sample period. DeepCopy clones both settings.
 */
using System;
using Aude.Framework.Extensions;
using Aude.Framework.Metadata;
using Aude.Framework.Models.Implementations;
using Aude.Framework.Models.Interfaces;

namespace Aude.CoreNodeLibrary
{
    public class TrianglewaveNode : Node
    {
        [EditableScalar(0, 1)]
        public float Amplitude { get; set; }

        [EditableQuantifier(-3, 3)]
        public int Harmonic { get; set; }

        public override float Invoke(IReadOnlyNote note, ITimeSignature time, ulong sample)
        {
            var wavelength = (int)(time.SampleRate / note.Pitch.Frequency(Harmonic * 12));
            // The period is truncated to an integer, and location runs from -0.5 up toward 0.5.
            // With a wavelength of 100, sample 0 gives -0.5 and amp Amplitude, sample 25 gives
            // -0.25 and amp 0, and sample 50 gives 0 and amp -Amplitude.
            var location = (float)((int)sample % wavelength - wavelength / 2) / wavelength;
            var amp = ((4 * Math.Abs(location)) * Amplitude) - Amplitude;

            return base.Invoke(note, time, sample) + amp;
        }

        public override INode DeepCopy()
        {
            var node = (TrianglewaveNode) CopyBase(new TrianglewaveNode());
            node.Amplitude = Amplitude;
            node.Harmonic = Harmonic;
            return node;
        }
    }
}
