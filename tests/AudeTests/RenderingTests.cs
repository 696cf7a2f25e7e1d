/*
 * Tests rendering a track through InstrumentReader, the background TrackBuffer, and the byte
 * conversion in WaveProvider32. Each reader plays a sine at half amplitude under a fade-out, at
 * 100 samples a beat, so the expected values come from the Sine helper. TrackBuffer tests poll its
 * Data list until enough beats appear. They check that the buffer renders the track's beats,
 * renders beats queued later, and stops taking work once disposed.
 */
namespace Aude.Tests
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using Aude.CoreNodeLibrary;
    using Aude.Framework.Enums;
    using Aude.Framework.Models.Implementations;
    using Aude.Framework.Models.Interfaces;
    using Aude.Framework.Player;
    using Aude.Playback;
    using Xunit;

    /// <summary>
    /// Rendering a track into beats, in the background, and handing the samples to NAudio.
    /// </summary>
    public class RenderingTests
    {
        /// <summary>
        /// 100 samples a beat; a 440 Hz note does not complete whole cycles in a beat, so a wrong
        /// sample offset changes the phase.
        /// </summary>
        private static TimeSignature Time() =>
            new TimeSignature { SampleRate = 300, BeatsPerMinute = 180, Numerator = 4, Denomenator = NoteType.Quarter };

        /// <summary>
        /// The fade-out starts at beat 8, which is sample 800, later than any beat these tests
        /// read.
        /// </summary>
        private static InstrumentReader Reader(ITrack track)
        {
            // The sine is read before the fade-out starts, so its gain is one.
            var root = new FadeOut { Start = 8, Duration = 1 };
            root.Add(new SinewaveNode { Amplitude = 0.5f });
            return new InstrumentReader(track, new Instrument { Root = root }, Time());
        }

        /// <summary>
        /// The expected output of a frequency at a given sample, at 300 samples a second and
        /// amplitude 0.5.
        /// </summary>
        private static float Sine(double frequency, ulong sample) =>
            (float)Math.Sin(2 * Math.PI * sample * frequency / 300) * 0.5f;

        private static void AssertClose(float[] expected, float[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++)
            {
                // The comparison is to five decimals because summed floats differ slightly.
                Assert.Equal(expected[i], actual[i], 5);
            }
        }

        [Fact]
        public void ReadRendersEachPlayingNoteFromItsOwnStart()
        {
            var track = new Track().AddNotes(
                new Note { Start = 0, Duration = 4, Pitch = Pitch.A4 },
                new Note { Start = 1, Duration = 1, Pitch = Pitch.A5 });
            var reader = Reader(track);

            // Each Read gives one beat, SamplesPerBeat values long.
            var single = reader.Read(0);
            var overlapping = reader.Read(1);
            var late = reader.Read(2);

            Assert.Equal(100ul, reader.SamplesPerBeat);
            AssertClose(Enumerable.Range(0, 100).Select(i => Sine(440, (ulong)i)).ToArray(), single);
            // A4 began at beat 0, so its phase goes on from sample 100; A5 began at beat 1, so its
            // phase starts at 0. Their sines are summed.
            AssertClose(Enumerable.Range(0, 100).Select(i => Sine(440, (ulong)i + 100) + Sine(880, (ulong)i)).ToArray(), overlapping);
            // A5 ended at beat 2, so only A4 plays, with its phase at sample 200.
            AssertClose(Enumerable.Range(0, 100).Select(i => Sine(440, (ulong)i + 200)).ToArray(), late);
            // A4 ends at beat 4, so the beat is 100 zeros.
            Assert.Equal(new float[100], reader.Read(4));
        }

        private static float[][] WaitForBeats(TrackBuffer buffer, int count)
        {
            var clock = Stopwatch.StartNew();
            // Polls every 10 ms for up to five seconds, then returns whatever is there, so a slow
            // buffer fails on the count check and does not hang.
            while (buffer.Data.Count < count && clock.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(10);
            }

            return buffer.Data.ToArray();
        }

        [Fact]
        public void TrackBufferRendersTheTrackAndQueuedBeatsUntilDisposed()
        {
            var track = new Track().AddNotes(new Note { Start = 0, Duration = 3, Pitch = Pitch.A4 });
            var reader = Reader(track);
            // Rendering starts on construction; nothing else is called before the wait.
            var buffer = new TrackBuffer(reader);
            try
            {
                var first = WaitForBeats(buffer, 3);
                Thread.Sleep(250);
                // After 250 ms more there are still three beats, so the buffer renders only up to
                // the track's last beat, 0 + 3, and then waits.
                Assert.Equal(3, buffer.Data.Count);
                Assert.Equal(new[] { reader.Read(0), reader.Read(1), reader.Read(2) }, first);

                track.AddNotes(new Note { Start = 5, Duration = 1, Pitch = Pitch.A5 });
                // Beats 3 and 4 have no notes and come out silent, and beat 5 holds the new A5
                // note, so Data is indexed by beat.
                buffer.Queue(5);
                var queued = WaitForBeats(buffer, 6);
                Assert.Equal(6, queued.Length);
                Assert.Equal(new float[100], queued[3]);
                Assert.Equal(new float[100], queued[4]);
                Assert.Equal(reader.Read(5), queued[5]);
                Assert.Contains(queued[5], sample => sample != 0);
            }
            finally
            {
                buffer.Dispose();
            }

            Thread.Sleep(250);
            track.AddNotes(new Note { Start = 7, Duration = 1, Pitch = Pitch.A4 });
            buffer.Queue(7);
            Thread.Sleep(400);
            // The note and the beat queued after Dispose are not rendered, so the count stays at
            // 6.
            Assert.Equal(6, buffer.Data.Count);
        }

        /// <summary>
        /// Records the offset and count it is given, writes 1, 2, 3 and so on into one fewer slot
        /// than asked for, and reports that shorter count.
        /// </summary>
        private class RecordingProvider : WaveProvider32
        {
            public int Offset = -1;
            public int Count = -1;

            public RecordingProvider() : base(44100, 1)
            {
            }

            public override int Read(float[] buffer, int offset, int sampleCount)
            {
                Offset = offset;
                Count = sampleCount;
                for (int i = 0; i < sampleCount - 1; i++)
                {
                    buffer[offset + i] = i + 1;
                }

                return sampleCount - 1;
            }
        }

        [Fact]
        public void WaveProviderReadsFloatsIntoTheByteBuffer()
        {
            var provider = new RecordingProvider();
            var bytes = new byte[32];

            // Byte offset 8 and 20 bytes become float offset 2 and 5 floats; the provider returns
            // 4 floats, so 16 bytes are reported.
            int read = provider.Read(bytes, 8, 20);

            Assert.Equal(2, provider.Offset);
            Assert.Equal(5, provider.Count);
            Assert.Equal(16, read);
            // Floats 2 to 5 hold 1 to 4, and float 6 stays 0 because only four values were
            // written.
            Assert.Equal(new[] { 0f, 0f, 1f, 2f, 3f, 4f, 0f, 0f }, Enumerable.Range(0, 8).Select(i => BitConverter.ToSingle(bytes, i * 4)));
        }
    }
}
