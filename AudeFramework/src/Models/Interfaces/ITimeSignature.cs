namespace Aude.Framework.Models.Interfaces
{
    using Aude.Framework.Enums;

    /// <summary>
    /// Data-related information about musical time
    /// </summary>
    public interface ITimeSignature
    {
        /// <summary>
        /// The number of samples per second
        /// </summary>
        ulong SampleRate { get; set; }

        /// <summary>
        /// The number of beats per minute
        /// </summary>
        ulong BeatsPerMinute { get; set; }

        /// <summary>
        /// The top number in the time signature
        /// </summary>
        ulong Numerator { get; set; }

        /// <summary>
        /// The bottom number in the time signature
        /// </summary>
        NoteType Denomenator { get; set; }

    }
}
