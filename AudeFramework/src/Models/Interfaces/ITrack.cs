namespace Aude.Framework.Models.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Aude.Framework.Enums;

    /// <summary>
    /// A track; corresponds to a single instrument
    /// </summary>
    public interface ITrack
    {
        /// <summary>
        /// Gets or sets the track's id
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the track's notes
        /// </summary>
        IReadOnlyCollection<INote> Notes { get; set; }

        /// <summary>
        /// Adds one or more notes
        /// </summary>
        /// <param name="notes"></param>
        /// <returns></returns>
        ITrack AddNotes(params INote[] notes);

        /// <summary>
        /// Removes one or more notes
        /// </summary>
        /// <param name="notes"></param>
        /// <returns></returns>
        ITrack RemoveNotes(params INote[] notes);

        /// <summary>
        /// Replaces one note with another
        /// </summary>
        /// <param name="oldNote"></param>
        /// <param name="newNote"></param>
        /// <returns></returns>
        ITrack UpdateNote(INote oldNote, INote newNote);

        /// <summary>
        /// Returns a BeatProvider for the track
        /// </summary>
        /// <returns></returns>
        IBeatProvider GetBeatProvider();
    }
}
