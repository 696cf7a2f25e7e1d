/*
 * Limits whatever the base node's Invoke returns to the band set by Amplitude, and carries that
 * setting over when the node is duplicated.
 */
using Aude.Framework.Metadata;
using Aude.Framework.Models.Implementations;
using Aude.Framework.Models.Interfaces;

namespace Aude.CoreNodeLibrary
{
    public class FlatFilter : Node
    {
        [EditableScalar(0, 1)]
        public float Amplitude { get; set; }

        public override float Invoke(IReadOnlyNote note, ITimeSignature time, ulong sample)
        {
            var amp = base.Invoke(note, time, sample);

            // Clips symmetrically to plus or minus Amplitude; values inside that band, including
            // zero, pass through unchanged.
            if (amp > 0 && amp > Amplitude)
            {
                // With Amplitude 0.5, an input of 0.8 becomes 0.5, and an input of -0.8 becomes
                // -0.5 in the branch below.
                amp = Amplitude;
            }
            else if (amp < 0 && amp < -Amplitude)
            {
                amp = -Amplitude;
            }

            return amp;
        }

        public override INode DeepCopy()
        {
            var node = (FlatFilter) CopyBase(new FlatFilter());
            // Amplitude is this node's only own setting, and everything else is copied through
            // CopyBase.
            node.Amplitude = Amplitude;
            return node;
        }
    }
}
