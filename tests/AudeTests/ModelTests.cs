/*
 * Tests editing a track, the beat, pitch and timing helpers, and saving a project to JSON. Notes
 * are built with the At helper, and tests compare notes as sets, so they rely on equality by value
 * and not on order. The project test serializes a project with Newtonsoft.Json and reads it back,
 * then checks the notes, the track and instrument ids and the node tree with its properties. The
 * last test reads an interface-typed property through ConcreteTypeConverter from JSON that carries
 * no type names.
 */
namespace Aude.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Aude.CoreApplication.Persistence;
    using Aude.CoreNodeLibrary;
    using Aude.Framework.Enums;
    using Aude.Framework.Extensions;
    using Aude.Framework.Models.Implementations;
    using Aude.Framework.Models.Interfaces;
    using Newtonsoft.Json;
    using Xunit;

    /// <summary>
    /// Editing a track, the helpers the render rests on, and the project file.
    /// </summary>
    public class ModelTests
    {
        /// <summary>
        /// Builds a note; the pitch is C4 unless given.
        /// </summary>
        private static Note At(ulong start, ulong duration, Pitch pitch = Pitch.C4) =>
            new Note { Start = start, Duration = duration, Pitch = pitch };

        [Fact]
        public void TrackHoldsNotesByValue()
        {
            // Four notes go in but only three stay, because the second At(0, 2) equals the first,
            // while At(4, 1) and At(4, 1, D4) differ in pitch and both stay.
            var track = new Track().AddNotes(At(0, 2), At(0, 2), At(4, 1), At(4, 1, Pitch.D4));
            Assert.Equal(3, track.Notes.Count);

            // D4 is removed through a new but equal instance, and At(9, 9) is not in the track, so
            // removing it must change nothing.
            track.RemoveNotes(At(4, 1, Pitch.D4), At(9, 9));
            // The stored note equal to At(0, 2) is swapped for At(1, 3).
            track.UpdateNote(At(0, 2), At(1, 3));

            Assert.Equal(new INote[] { At(1, 3), At(4, 1) }.ToHashSet(), track.Notes.ToHashSet());
        }

        [Fact]
        public void BeatProviderFindsTheLastBeatAndThePlayingNotes()
        {
            // A track with no notes has last beat 0.
            Assert.Equal(0ul, new Track().GetBeatProvider().LastBeat());

            // The C4 note covers beats 2, 3 and 4; the A4 note covers only beat 3.
            var beats = new Track().AddNotes(At(2, 3), At(3, 1, Pitch.A4)).GetBeatProvider();

            // LastBeat is the latest note end, 2 + 3 = 5.
            Assert.Equal(5ul, beats.LastBeat());
            Assert.Empty(beats.GetNotesAtBeat(1));
            Assert.Equal(new IReadOnlyNote[] { At(2, 3) }, beats.GetNotesAtBeat(2));
            Assert.Equal(2, beats.GetNotesAtBeat(3).Count);
            Assert.Equal(new IReadOnlyNote[] { At(2, 3) }, beats.GetNotesAtBeat(4));
            // Beat 5 is empty, so a note's end beat is not one of its playing beats.
            Assert.Empty(beats.GetNotesAtBeat(5));
        }

        [Fact]
        public void HelpersGiveFrequencySamplesPerBeatAndBeats()
        {
            Assert.Equal(440f, Pitch.A4.Frequency());
            Assert.Equal(880f, Pitch.A5.Frequency());
            // The argument is a shift in semitones: +12 doubles the frequency and -12 halves it.
            Assert.Equal(880f, Pitch.A4.Frequency(12));
            Assert.Equal(220f, Pitch.A4.Frequency(-12));
            // The test expects C4 three semitones above A4, so 440 · 2^(3/12) ≈ 523.251 Hz,
            // checked to three decimals.
            Assert.Equal(440 * Math.Pow(2, 3 / 12.0), Pitch.C4.Frequency(), 3);

            // At 120 beats a minute a beat lasts half a second, and half of 44100 is 22050.
            Assert.Equal(22050ul, new TimeSignature { SampleRate = 44100, BeatsPerMinute = 120 }.SamplesPerBeat());
            // A note starting at beat 3 that lasts 2 beats plays on beats 3 and 4.
            Assert.Equal(new ulong[] { 3, 4 }, At(3, 2).GetBeats());
        }

        [Fact]
        public void ProjectFileKeepsNotesNodesAndTheirProperties()
        {
            var root = new FadeIn { Start = 1.5f, Duration = 2, VisualX = 900, VisualY = 910 };
            var sine = new SinewaveNode { Amplitude = 0.25f, Harmonic = -2 };
            sine.Add(new NoiseNode { Amplitude = 0.5f, Harmonics = 3, Scaling = 0.75f });
            root.Add(sine, new FlatFilter { Amplitude = 0.125f });
            // The track and the instrument share one id.
            var id = Guid.NewGuid();
            IProject project = new Project
            {
                TimeSignature = new TimeSignature { SampleRate = 44100, BeatsPerMinute = 260, Numerator = 8, Denomenator = NoteType.Quarter },
                Tracks = new List<ITrack> { new Track { Id = id }.AddNotes(At(0, 8, Pitch.A4), At(8, 2, Pitch.C5)) },
                Instruments = new List<IInstrument> { new Instrument { Id = id, Root = root } },
            };

            // TypeNameHandling.All writes the concrete type of each object, so members typed as
            // interfaces, such as tracks, instruments and child nodes, can be read back as their
            // classes.
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
            var loaded = JsonConvert.DeserializeObject<Project>(JsonConvert.SerializeObject(project, settings), settings);

            Assert.Equal(260ul, loaded.TimeSignature.BeatsPerMinute);
            Assert.Equal(NoteType.Quarter, loaded.TimeSignature.Denomenator);
            var track = Assert.Single(loaded.Tracks);
            Assert.Equal(id, track.Id);
            Assert.Equal(new INote[] { At(0, 8, Pitch.A4), At(8, 2, Pitch.C5) }.ToHashSet(), track.Notes.ToHashSet());
            var instrument = Assert.Single(loaded.Instruments);
            Assert.Equal(id, instrument.Id);
            var loadedRoot = Assert.IsType<FadeIn>(instrument.Root);
            Assert.Equal((1.5f, 2f, 900d, 910d), (loadedRoot.Start, loadedRoot.Duration, loadedRoot.VisualX, loadedRoot.VisualY));
            // Children keep the order they were added in.
            Assert.Equal(2, loadedRoot.Children.Count);
            var loadedSine = Assert.IsType<SinewaveNode>(loadedRoot.Children[0]);
            Assert.Equal((0.25f, -2), (loadedSine.Amplitude, loadedSine.Harmonic));
            var noise = Assert.IsType<NoiseNode>(Assert.Single(loadedSine.Children));
            Assert.Equal((0.5f, 3, 0.75f), (noise.Amplitude, noise.Harmonics, noise.Scaling));
            Assert.Equal(0.125f, Assert.IsType<FlatFilter>(loadedRoot.Children[1]).Amplitude);
        }

        private class Holder
        {
            [JsonConverter(typeof(ConcreteTypeConverter<TimeSignature>))]
            public ITimeSignature Time { get; set; }
        }

        [Fact]
        public void ConcreteTypeConverterReadsAnInterfaceMemberAsItsClass()
        {
            // The JSON has no type names, so only the converter tells the reader to make a
            // TimeSignature.
            var holder = JsonConvert.DeserializeObject<Holder>("{\"Time\":{\"SampleRate\":48000,\"BeatsPerMinute\":90}}");

            var time = Assert.IsType<TimeSignature>(holder.Time);
            Assert.Equal((48000ul, 90ul), (time.SampleRate, time.BeatsPerMinute));
        }
    }
}
