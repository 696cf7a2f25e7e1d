namespace Aude.Framework
{
    using System.Collections.Generic;
    using System.Linq;
    using Aude.Framework.Enums;
    using Aude.Framework.Models.Interfaces;

    /// <summary>
    /// Provides helpful beat-related functions for a track
    /// </summary>
    public class BeatProvider : IBeatProvider
    {
        private readonly ITrack source;

        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="track"></param>
        public BeatProvider(ITrack track)
        {
            this.source = track;
        }

        /// <summary>
        /// Returns the last beat in the track
        /// </summary>
        /// <returns></returns>
        public ulong LastBeat()
        {
            // An empty track yields 0, since Max throws on an empty sequence. Otherwise the value
            // is the first beat after the last note ends.
            return source.Notes.Count == 0 ? 0 :
                source.Notes.Max(n => n.Start + n.Duration);
        }

        /// <summary>
        /// Gets all notes playing at the beat
        /// </summary>
        /// <param name="beat"></param>
        /// <returns></returns>
        public IList<IReadOnlyNote> GetNotesAtBeat(ulong beat)
        {
            // A note covers beats Start up to Start+Duration-1, so the beat where it ends is not
            // included.
            IEnumerable<INote> notes = source.Notes.Where(n => n.Start + n.Duration > beat);
            if (!notes.Any()) return new List<IReadOnlyNote>();
            // Copy is called so callers get IReadOnlyNote values rather than the track's own INote
            // objects.
            return notes.Where(n => n.Start <= beat).Select(n => n.Copy()).ToList();
        }
    }
}
