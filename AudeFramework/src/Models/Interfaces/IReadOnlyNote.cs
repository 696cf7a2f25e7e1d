namespace Aude.Framework.Models.Interfaces
{
    using System;
    using Aude.Framework.Enums;

    /// <summary>
    /// A read-only note
    /// </summary>
    public interface IReadOnlyNote : IEquatable<IReadOnlyNote>
    {
        /// <summary>
        /// The note's start beat
        /// </summary>
        ulong Start { get; }

        /// <summary>
        /// The note's duration
        /// </summary>
        ulong Duration { get; }

        /// <summary>
        /// The note's pitch
        /// </summary>
        Pitch Pitch { get; }

        /// <summary>
        /// Creates a copy of the current Note
        /// </summary>
        /// <param name="volume"></param>
        /// <param name="start"></param>
        /// <param name="duration"></param>
        /// <param name="pitch"></param>
        /// <returns></returns>
        IReadOnlyNote Copy(float? volume = null, ulong? start = null, ulong? duration = null, Pitch? pitch = null);
    }
}
