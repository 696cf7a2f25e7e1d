namespace Aude.Framework.Player
{
    using Aude.Framework.Enums;
    using Aude.Framework.Extensions;
    using Aude.Framework.Models.Interfaces;

    /// <summary>
    /// Class which is responsible for reading data from an instrument
    /// </summary>
    public class InstrumentReader
    {
        /// <summary>
        /// The current track
        /// </summary>
        public readonly ITrack Track;

        /// <summary>
        /// The current instrument
        /// </summary>
        public readonly IInstrument Instrument;

        /// <summary>
        /// The time signature users to convert beats to samples
        /// </summary>
        public readonly ITimeSignature Time;

        /// <summary>
        /// The beat provider which allows samples to be mapped to notes
        /// </summary>
        public readonly IBeatProvider BeatProvider;

        /// <summary>
        /// Number of samples per beat
        /// </summary>
        public readonly ulong SamplesPerBeat;

        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="track"></param>
        /// <param name="instrument"></param>
        /// <param name="time"></param>
        public InstrumentReader(ITrack track, IInstrument instrument, ITimeSignature time)
        {
            this.Track = track;
            this.Instrument = instrument;
            this.Time = time;
            this.BeatProvider = track.GetBeatProvider();
            // Samples per beat is fixed here, so later changes to the time signature's rate or
            // tempo are not picked up by this reader.
            this.SamplesPerBeat = time.SamplesPerBeat();
        }

        /// <summary>
        /// Reads all notes which are playing at the current beat
        /// </summary>
        /// <param name="beat"></param>
        /// <returns></returns>
        public float[] Read(ulong beat)
        {
            // One buffer per beat. Every playing note is summed into it, so overlapping notes add
            // together and values can leave the range of a single sine.
            float[] final = new float[SamplesPerBeat];
            var notes = BeatProvider.GetNotesAtBeat(beat);
            foreach (var note in notes)
            {
                // GetNotesAtBeat only returns notes with Start <= beat, so this never underflows.
                // E.g. a note starting at beat 2, read at beat 5 with 22050 samples per beat,
                // begins at sample 66150.
                var absoluteStart = (beat - note.Start) * SamplesPerBeat;
                for (ulong i = 0; i < SamplesPerBeat; i++)
                {
                    // we add the note's start here because the note drops off as soon as it
                    // stops playing, so 'i' is relative to that note's start
                    final[i] += this.Instrument.Root.Invoke(note, this.Time, i + absoluteStart);
                }
            }
            return final;
        }
    }
}
