/*
 * Tests each node rule on a 440 Hz note at 44000 samples a second, where one wave period is 100
 * samples. ConstantNode adds a fixed value to the sum of its children. Over gives a node a
 * ConstantNode child, which acts as the upstream signal. Wave samples a node over a range of
 * sample indices. The other tests check the parent and child links, the summing of a tree and deep
 * copies.
 */
namespace Aude.Tests
{
    using System;
    using System.Linq;
    using Aude.CoreNodeLibrary;
    using Aude.Framework.Enums;
    using Aude.Framework.Models.Implementations;
    using Aude.Framework.Models.Interfaces;
    using Xunit;

    /// <summary>
    /// A node that gives a fixed value plus its children: the upstream signal of a filter or fade.
    /// </summary>
    internal class ConstantNode : Node
    {
        public float Value { get; set; }

        /// <summary>
        /// The base result is the sum of the children, as NodeSumsItsChildren shows, so the node
        /// gives that sum plus Value.
        /// </summary>
        public override float Invoke(IReadOnlyNote note, ITimeSignature time, ulong sample) =>
            base.Invoke(note, time, sample) + Value;

        public override INode DeepCopy() => CopyBase(new ConstantNode { Value = Value });
    }

    /// <summary>
    /// The rule of each node in the library, and the node tree they form.
    /// </summary>
    public class NodeTests
    {
        /// <summary>
        /// A4 starts at beat 0 and lasts one beat.
        /// </summary>
        private static readonly IReadOnlyNote A4 = new Note { Start = 0, Duration = 1, Pitch = Pitch.A4 };

        /// <summary>
        /// 44000 samples a second: a 440 Hz wave is 100 samples long, an octave up 50.
        /// </summary>
        private static readonly ITimeSignature Time = new TimeSignature { SampleRate = 44000, BeatsPerMinute = 60 };

        /// <summary>
        /// Gives the node's output for samples 0 to length - 1 of the A4 note.
        /// </summary>
        private static float[] Wave(INode node, int length = 200) =>
            Enumerable.Range(0, length).Select(i => node.Invoke(A4, Time, (ulong)i)).ToArray();

        /// <summary>
        /// The constant child's value is the upstream input. The node is returned so that the
        /// result can be invoked at once.
        /// </summary>
        private static INode Over(Node node, float upstream)
        {
            node.Add(new ConstantNode { Value = upstream });
            return node;
        }

        [Fact]
        public void WaveNodesStayWithinAmplitudeAndShiftByOctaves()
        {
            var sine = Wave(new SinewaveNode { Amplitude = 0.5f });
            // Sample 25 is a quarter of the 100-sample period, so the expected value is sin(π/2) ·
            // 0.5 = 0.5.
            Assert.Equal(Math.Sin(2 * Math.PI * 25 / 100) * 0.5, sine[25], 5);
            Assert.Equal(Math.Sin(2 * Math.PI * 10 / 100) * 0.5, sine[10], 5);
            // Harmonic 1 doubles the frequency, so sample 10 takes the value of sample 20 at the
            // base rate; Harmonic -1 halves it, so sample 10 takes the value of sample 5.
            Assert.Equal(Math.Sin(2 * Math.PI * 20 / 100) * 0.5, Wave(new SinewaveNode { Amplitude = 0.5f, Harmonic = 1 })[10], 5);
            Assert.Equal(Math.Sin(2 * Math.PI * 5 / 100) * 0.5, Wave(new SinewaveNode { Amplitude = 0.5f, Harmonic = -1 })[10], 5);

            var square = Wave(new SquarewaveNode { Amplitude = 0.5f });
            // The square wave is only ever plus or minus Amplitude: positive in the first half of
            // the period (sample 10) and negative in the second (sample 60).
            Assert.All(square, value => Assert.Equal(0.5f, Math.Abs(value)));
            Assert.Equal(0.5f, square[10]);
            Assert.Equal(-0.5f, square[60]);
            // An octave up the period is 50, so sample 30 falls in the negative half.
            Assert.Equal(-0.5f, Wave(new SquarewaveNode { Amplitude = 0.5f, Harmonic = 1 })[30]);

            var triangle = Wave(new TrianglewaveNode { Amplitude = 0.5f });
            Assert.All(triangle, value => Assert.InRange(value, -0.5f, 0.5f));
            // The triangle starts at its peak, falls through 0 at a quarter period (sample 25) and
            // reaches -0.5 at half a period (sample 50).
            Assert.Equal(0.5f, triangle[0]);
            Assert.Equal(-0.5f, triangle[50]);
            Assert.Equal(0f, triangle[25], 5);
            var octaveUp = Wave(new TrianglewaveNode { Amplitude = 0.5f, Harmonic = 1 }, 100);
            // An octave up, sample i equals sample 2i of the base wave.
            Assert.Equal(Enumerable.Range(0, 100).Select(i => triangle[2 * i]), octaveUp);
        }

        [Fact]
        public void WaveAndNoiseNodesAddToTheUpstreamSignal()
        {
            // The square at sample 10 gives 0.5 and the triangle at sample 0 gives 0.5; each adds
            // to the upstream 0.25, giving 0.75.
            Assert.Equal(0.25f + 0.5f, Over(new SquarewaveNode { Amplitude = 0.5f }, 0.25f).Invoke(A4, Time, 10));
            Assert.Equal(0.25f + 0.5f, Over(new TrianglewaveNode { Amplitude = 0.5f }, 0.25f).Invoke(A4, Time, 0));

            // Weights 1, 0.5 and 0.25 on values within plus or minus 0.5, scaled by Amplitude 2.
            var noise = Wave(Over(new NoiseNode { Amplitude = 2, Harmonics = 1, Scaling = 0.5f }, 3), 500);
            // The largest offset is 2 · (0.5 + 0.5 · 0.5 + 0.25 · 0.5) = 1.75 either side of the
            // upstream 3.
            Assert.All(noise, value => Assert.InRange(value, 3 - 1.75f, 3 + 1.75f));
            // More than 100 distinct values among 500 samples show that the noise changes from
            // sample to sample and is not one fixed offset.
            Assert.True(noise.Distinct().Count() > 100);
            Assert.Contains(noise, value => value < 3);
            Assert.Contains(noise, value => value > 3);
            // At least one value lies more than 0.9 from 3, so the noise uses more than a narrow
            // part of its range.
            Assert.Contains(noise, value => Math.Abs(value - 3) > 0.9f);
        }

        [Fact]
        public void FadesScaleTheUpstreamSignalBeforeInsideAndAfterTheFade()
        {
            // Time has 44000 samples a beat: the fade runs from sample 44000 to 88000.
            var fadeIn = Over(new FadeIn { Start = 1, Duration = 1 }, 2);
            var fadeOut = Over(new FadeOut { Start = 1, Duration = 1 }, 2);

            // The upstream value is 2. The fade-in gives 0 up to and at the start sample 44000,
            // gives 1 at sample 55000 (11000 samples in) and gives the full 2 from the end sample
            // 88000 onward.
            Assert.Equal(new[] { 0f, 0f, 1f, 2f, 2f }, new ulong[] { 1000, 44000, 55000, 88000, 100000 }.Select(s => fadeIn.Invoke(A4, Time, s)));
            // The fade-out mirrors the fade-in: 2 up to the start, 1 at sample 55000 and 0 from
            // sample 88000 onward.
            Assert.Equal(new[] { 2f, 2f, 1f, 0f, 0f }, new ulong[] { 1000, 44000, 55000, 88000, 100000 }.Select(s => fadeOut.Invoke(A4, Time, s)));
        }

        [Fact]
        public void FlatFilterClipsToAmplitudeAndPassesValuesInside()
        {
            // Values beyond plus or minus Amplitude are clipped to it, keeping their sign.
            Assert.Equal(0.5f, Over(new FlatFilter { Amplitude = 0.5f }, 2).Invoke(A4, Time, 0));
            Assert.Equal(-0.5f, Over(new FlatFilter { Amplitude = 0.5f }, -2).Invoke(A4, Time, 0));
            // Values within plus or minus Amplitude pass through unchanged.
            Assert.Equal(0.3f, Over(new FlatFilter { Amplitude = 0.5f }, 0.3f).Invoke(A4, Time, 0));
            Assert.Equal(-0.3f, Over(new FlatFilter { Amplitude = 0.5f }, -0.3f).Invoke(A4, Time, 0));
        }

        [Fact]
        public void ParentMovesANodeAndIgnoresACycle()
        {
            var first = new ConstantNode();
            var second = new ConstantNode();
            var child = new ConstantNode();
            var grandchild = new ConstantNode();

            child.Parent = first;
            grandchild.Parent = child;
            // Moving the child to a second parent must take it out of the first parent's children.
            child.Parent = second;
            // Setting a node as its own parent is ignored.
            child.Parent = child;
            // Making a node the child of its own grandchild would close a loop, so this is ignored
            // too and second stays the parent.
            child.Parent = grandchild;

            Assert.Empty(first.Children);
            Assert.Same(child, Assert.Single(second.Children));
            Assert.Same(second, child.Parent);
            Assert.Same(grandchild, Assert.Single(child.Children));
            // The ignored move leaves the grandchild with no children.
            Assert.Empty(grandchild.Children);
        }

        [Fact]
        public void NodeSumsItsChildren()
        {
            var root = new ConstantNode { Value = 1 };
            var child = new ConstantNode { Value = 2 };
            root.Add(child, new SquarewaveNode { Amplitude = 0.5f });
            child.Add(new ConstantNode { Value = 4 });

            // Sums are recursive: root 1 + child 2 + grandchild 4 + square 0.5 at sample 10 = 7.5.
            Assert.Equal(1 + 2 + 4 + 0.5f, root.Invoke(A4, Time, 10));
        }

        [Fact]
        public void DeepCopyGivesAnIndependentTree()
        {
            var sine = new SinewaveNode { Amplitude = 0.5f, Harmonic = 1, VisualX = 3, VisualY = 4 };
            var root = new FadeOut { Start = 2, Duration = 3 };
            root.Add(sine);
            var instrument = new Instrument { Name = "Lead", Id = Guid.NewGuid(), Root = root };

            // The copy is taken before the original is changed, so the asserts show that those
            // changes do not reach the copy.
            var copy = instrument.DeepCopy();
            sine.Amplitude = 1;
            root.Start = 5;
            root.Add(new NoiseNode());

            // DeepCopy returns the interface, so the cast is needed to read Name.
            Assert.Equal("Lead", ((Instrument)copy).Name);
            var copiedRoot = Assert.IsType<FadeOut>(copy.Root);
            Assert.NotSame(root, copiedRoot);
            Assert.Equal(2, copiedRoot.Start);
            Assert.Equal(3, copiedRoot.Duration);
            var copiedSine = Assert.IsType<SinewaveNode>(Assert.Single(copiedRoot.Children));
            Assert.NotSame(sine, copiedSine);
            Assert.Equal(0.5f, copiedSine.Amplitude);
            Assert.Equal(1, copiedSine.Harmonic);
            Assert.Equal(3, copiedSine.VisualX);
            Assert.Equal(4, copiedSine.VisualY);

            // The copied child points at the copied root, and moving it takes it out of the copied
            // root, so the copy has its own parent links.
            Assert.Same(copiedRoot, copiedSine.Parent);
            copiedSine.Parent = new FadeIn();
            Assert.Empty(copiedRoot.Children);
        }
    }
}
