namespace Aude.Framework.Models.Implementations
{
    using Aude.Framework.Enums;
    using Aude.Framework.Models.Interfaces;

    /// <summary>
    /// An implementation of ITimeSignature
    /// </summary>
    public class TimeSignature : ITimeSignature
    {
        /// <inheritdoc/>
        public ulong SampleRate { get; set; }

        /// <inheritdoc/>
        public ulong BeatsPerMinute { get; set; }

        /// <inheritdoc/>
        public ulong Numerator { get; set; }

        /// <inheritdoc/>
        public NoteType Denomenator { get; set; }
    }
}
