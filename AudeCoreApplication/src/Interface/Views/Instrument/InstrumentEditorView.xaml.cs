/*
 * Code-behind for the instrument node editor. Dragging a label from InstrumentGrid and dropping it
 * creates a node of the named type. Dragging the empty node canvas pans it. A node can be
 * previewed as a waveform, which can be scrolled by dragging. When a DataContext arrives, the view
 * centres the editor and gives it DrawWaveform to call.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Prism.Commands;
using Aude.CoreApplication.Interface.ViewModels.Instrument;
using NAudio.Wave;
using Aude.Framework.Enums;
using Aude.Framework.Models.Implementations;
using Aude.Framework.Models.Interfaces;

namespace Aude.CoreApplication.Interface.Views.Instrument
{
    public partial class InstrumentEditorView : UserControl
    {
        private InstrumentEditorViewModel dc => (InstrumentEditorViewModel) DataContext;

        public const int BeatWidth = 20;
        public const int PitchHeight = 16;

        private Point? clickPosition;

        public InstrumentEditorView()
        {
            InitializeComponent();
            // This is a preview event, so it fires before child node views see the press; a press
            // on a node therefore clears the selection first and then reselects that node.
            NodeCanvas.PreviewMouseDown += (sender, args) =>
            {
                if (dc != null)
                    dc.SelectedNode = null;
            };

            DataContextChanged += (sender, args) =>
            {
                if (dc != null)
                {
                    dc.CenterOnRoot();
                    dc.DrawWaveform = DrawWaveform;
                }
            };
        }

        private void MouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb == null) return;
            // Only labels directly inside InstrumentGrid start a drag. The drag data is the label
            // text, which OnDrop uses as a key into nodeTypes.
            if (tb.Parent is Grid && ((Grid) tb.Parent).Name.Equals("InstrumentGrid"))
                DragDrop.DoDragDrop(tb, new DataObject(tb.Text), DragDropEffects.Move);
            e.Handled = true;
        }

        private void OnDrop(object sender, DragEventArgs args)
        {
            if (!(sender is FrameworkElement)) return;
            String data = args.Data.GetData(typeof(String)) as String;
            // Only text that names a node type is dropped.
            if (data == null || !dc.nodeTypes.ContainsKey(data)) return;
            Point mousePos = args.GetPosition(this);
            NodeViewModel vm = App.ViewModels.CreateNew<NodeViewModel>();
            vm.Node = (INode) Activator.CreateInstance(dc.nodeTypes[data]);
            vm.Name = data;
            vm.Editor = dc;
            // The position is stored relative to the panned origin: the drop point minus fixed
            // offsets of 200 and 10, minus the current pan. For example, a drop at (500, 300) with
            // Left 100 and Top 50 gives a node at (200, 240).
            vm.Left = (float) mousePos.X - 200f - dc.Left;
            vm.Top = (float) mousePos.Y - 10f - dc.Top;
            dc.Nodes.Add(vm);
            // NearestNode is called only after the node is in Nodes, and UpdateGraph runs last,
            // once the parent is set.
            vm.Parent = vm.NearestNode();
            dc.UpdateGraph();
        }


        private void CanvasDrag(object sender, MouseEventArgs e)
        {
            // Don't pan if not on the canvas
            if (sender != NodeCanvas) return;

            dc.widthLimit = (float) RefCanvas.ActualWidth;
            dc.heightLimit = (float) RefCanvas.ActualHeight;

            // Releasing the button clears the anchor, so the next drag starts fresh instead of
            // jumping.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Don't pan if not on the canvas
                if (sender != NodeCanvas) return;

                // The first move with the button down only records the anchor. Later moves pan by
                // the change since the previous move and then re-anchor; for example, X going from
                // 100 to 130 adds 30 to dc.Left.
                if (clickPosition == null)
                {
                    clickPosition = e.GetPosition(RefCanvas);
                }
                else
                {
                    Point currentPosition = e.GetPosition(RefCanvas);

                    dc.Left += (float) (currentPosition.X - (double) clickPosition?.X);
                    dc.Top += (float) (currentPosition.Y - (double) clickPosition?.Y);

                    clickPosition = currentPosition;
                }
            }
            else clickPosition = null;
            e.Handled = true;
        }

        private INode lastNode;
        private ulong start = 0L;
        private Point? lastMouse;

        /// <summary>
        /// Evaluates the node once per pixel column, from start up to the display width minus 10.
        /// Each sample is drawn as a 1-pixel bar of height 30 times its value, placed above or
        /// below y 50 according to its sign. For example, 0.5 gives a bar 15 high with its top at
        /// 35, and -0.5 gives one starting at 50.
        /// </summary>
        private void DrawWaveform(INode node)
        {
            lastNode = node;
            WaveformDisplay.Children.Clear();
            ITimeSignature timeSignature = new TimeSignature {SampleRate = 48000, Numerator = 4, Denomenator = NoteType.Quarter, BeatsPerMinute = 1};
            INote note = new Note {Pitch = Pitch.A4, Duration = 100, Start = 0};
            for (ulong i = start; i < start + WaveformDisplay.ActualWidth - 10; i++)
            {
                float sample = node.Invoke(note, timeSignature, i);
                Rectangle bar = new Rectangle();
                bar.Width = 1;
                bar.Height = Math.Abs(sample * 30f);
                Canvas.SetLeft(bar, i - start + 5);
                if (sample > 0) Canvas.SetTop(bar, 50 - bar.Height);
                else Canvas.SetTop(bar, 50);
                bar.Fill = (SolidColorBrush) FindResource("Ct0");
                WaveformDisplay.Children.Add(bar);
            }
        }

        /// <summary>
        /// While the left button is held and a node has been drawn, moving the mouse right lowers
        /// start and moving it left raises it. Each move redraws the preview.
        /// </summary>
        private void RootCanvas_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && lastNode != null)
            {
                if (lastMouse == null)
                {
                    lastMouse = e.GetPosition(WaveformDisplay);
                    return;
                }
                if (dc != null)
                {
                    Point current = e.GetPosition(WaveformDisplay);
                    double delta = -(current.X - lastMouse?.X) ?? 0;
                    // Clamped at zero: with start 5 and a 20-pixel drag to the right, delta is -20
                    // and start becomes 0 rather than wrapping the unsigned value.
                    start = (long) start + (long) delta < 0 ? 0 : (ulong) ((long) start + (long) delta);
                    DrawWaveform(lastNode);
                    lastMouse = current;
                }
            }
            else
            {
                lastMouse = null;
            }
        }
    }
}
