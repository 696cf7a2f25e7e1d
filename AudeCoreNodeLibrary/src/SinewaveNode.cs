/*
 * Adds a sine tone at the note's pitch, offset by Harmonic * 12 through Pitch.Frequency and scaled
 * by Amplitude, to whatever the base node returns. DeepCopy clones both settings.
 */
using Aude.Framework;
using Aude.Framework.Extensions;
using Aude.Framework.Metadata;
using Aude.Framework.Models.Implementations;
using Aude.Framework.Models.Interfaces;

namespace Aude.CoreNodeLibrary
{
    public class SinewaveNode : Node
    {
        [EditableScalar(0, 1)]
        public float Amplitude { get; set; }

        [EditableQuantifier(-3, 3)]
        public int Harmonic { get; set; }

        public override float Invoke(IReadOnlyNote note, ITimeSignature time, ulong sample)
        {
            // Harmonic ranges from -3 to 3 in the editor, so the offset passed to Frequency is a
            // multiple of 12 between -36 and 36.
            var amp = Audio.Sinewave(note.Pitch.Frequency(Harmonic * 12), sample, time.SampleRate);

            return base.Invoke(note, time, sample) + amp * Amplitude;
        }

        public override INode DeepCopy()
        {
            var node = (SinewaveNode)CopyBase(new SinewaveNode());
            node.Amplitude = Amplitude;
            node.Harmonic = Harmonic;
            return node;
        }
    }
}
