namespace Aude.Framework.Models.Interfaces
{
    using Aude.Framework.Enums;

    /// <summary>
    /// A single note
    /// </summary>
    public interface INote : IReadOnlyNote
    {
        /// <summary>
        /// Gets or sets the note's start beat
        /// </summary>
        new ulong Start { get; set; }

        /// <summary>
        /// Gets or sets the note's duration
        /// </summary>
        new ulong Duration { get; set; }

        /// <summary>
        /// Gets or sets the note's pitch
        /// </summary>
        new Pitch Pitch { get; set; }
    }
}
