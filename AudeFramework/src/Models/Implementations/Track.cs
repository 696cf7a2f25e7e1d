/*
 * Holds a track's notes in a hash set, so notes that compare equal are stored only once; for Note
 * values, equality is by start, duration and pitch. Adding, removing and updating change that set
 * and return the track for chaining. Beat queries go through a BeatProvider built over the live
 * track.
 */
namespace Aude.Framework.Models.Implementations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Aude.Framework.Enums;
    using Aude.Framework.Models.Interfaces;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// An implementatin of ITrack
    /// </summary>
    public class Track : ITrack
    {
        private HashSet<INote> _notes = new HashSet<INote>();

        /// <inheritdoc/>
        public Guid Id { get; set; }

        /// <inheritdoc/>
        public IBeatProvider GetBeatProvider()
        {
            // The provider keeps this track and reads Notes on each call, so it sees edits made
            // after it was created.
            return new BeatProvider(this);
        }

        /// <inheritdoc/>
        public IReadOnlyCollection<INote> Notes
        {
            get => this._notes;
            // The setter copies the given collection into a new set and drops duplicates, so later
            // changes to the source collection don't affect the track.
            set => this._notes = new HashSet<INote>(value);
        }

       /// <summary>
       /// Gets all beats contained within one or more notes
       /// </summary>
       /// <param name="notes"></param>
       /// <returns></returns>
        private IEnumerable<ulong> GetAllBeats(params INote[] notes)
        {
            foreach (var note in notes)
            {
                ulong start = note.Start;
                while (start < note.Start + note.Duration)
                {
                    yield return start;
                    start++;
                }
            }
        }

        /// <inheritdoc/>
        public ITrack AddNotes(params INote[] notes)
        {
            foreach (INote note in notes)
            {
                this._notes.Add(note);
            }

            return this;
        }

        /// <inheritdoc/>
        public ITrack RemoveNotes(params INote[] notes)
        {
            foreach (INote note in notes)
            {
                this._notes.Remove(note);
            }

            return this;
        }

        /// <inheritdoc/>
        public ITrack UpdateNote(INote oldNote, INote newNote)
        {
            // Removes first and then adds, so newNote is still added when oldNote was not in the
            // set.
            this._notes.Remove(oldNote);
            this._notes.Add(newNote);

            return this;
        }

        /// <summary>
        /// The track's instrument
        /// </summary>
        public IInstrument Instrument { get; set; }
    }
}
