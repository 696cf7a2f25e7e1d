namespace Aude.Framework
{
    using System.Collections.Generic;
    using Aude.Framework.Enums;
    using Aude.Framework.Models.Interfaces;

    /// <summary>
    /// A class which provides helpful beat-related functions for a track
    /// </summary>
    public interface IBeatProvider
    {
        /// <summary>
        /// Returns the last beat in the track
        /// </summary>
        /// <returns></returns>
        ulong LastBeat();

        /// <summary>
        /// Gets all notes playing at the beat
        /// </summary>
        /// <param name="beat"></param>
        /// <returns></returns>
        IList<IReadOnlyNote> GetNotesAtBeat(ulong beat);
    }
}
