/*
 * Lets the user edit one note with the mouse. Dragging the note body with the left button captures
 * the mouse and finds an outer grid canvas. It then turns the pointer position into a beat (20 px
 * per column) and a pitch (16 px per row), and writes each to the view model only when it changes.
 * Dragging the duration slider lengthens or shortens the note, and a right click, or moving with
 * the right button held, runs the view model's remove command.
 */
using Aude.CoreApplication.Interface.ViewModels.Track;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Aude.CoreApplication.Interface.Views.Track {
    public partial class NoteView : UserControl {
        NoteViewModel dc => (NoteViewModel)DataContext;
        public NoteView() {
            InitializeComponent();

            PreviewMouseRightButtonDown += Delete;

            DurationSlider.Height = 13;
            NoteBody.Height = 13;

            NoteBody.PreviewMouseLeftButtonDown += NoteBodyGrab;
            NoteBody.MouseLeftButtonUp += NoteBodyRelease;
            NoteBody.MouseMove += NoteBodyMove;

            DurationSlider.DragDelta += DragDelta;
        }

        private void DragDelta(object sender, DragDeltaEventArgs args) {
            // Each drag event that moves more than 20 px adds or removes one unit, and smaller
            // moves are ignored. Duration never drops below 1 through this handler.
            if (args.HorizontalChange > 20) {
                dc.Duration++;
            } else if(args.HorizontalChange < -20) {
                if(dc.Duration > 1) dc.Duration--;
            }
        }

        private void Delete(object sender, MouseButtonEventArgs e) {
            dc.RemoveNoteCommand?.Execute(null);
        }

        bool isDragging = false;
        UIElement ancestor;
        private void NoteBodyGrab(object sender, MouseButtonEventArgs e) {
            isDragging = true;
            Rectangle rectangle = sender as Rectangle;
            // Walks up past the nearest enclosing Canvas and stops at the next one; mouse
            // positions during the drag are measured relative to that second Canvas.
            ancestor = VisualTreeHelper.GetParent(this) as UIElement;
            while (!(ancestor is Canvas))
                ancestor = VisualTreeHelper.GetParent(ancestor) as UIElement;
            ancestor = VisualTreeHelper.GetParent(ancestor) as UIElement;
            while (!(ancestor is Canvas))
                ancestor = VisualTreeHelper.GetParent(ancestor) as UIElement;
            // Capture keeps MouseMove and MouseLeftButtonUp coming to the rectangle even when the
            // pointer leaves it during a fast drag.
            rectangle?.CaptureMouse();
            e.Handled = true;
        }
        private void NoteBodyRelease(object sender, MouseButtonEventArgs e) {
            isDragging = false;
            (sender as Rectangle)?.ReleaseMouseCapture();
            e.Handled = true;
        }
        private void NoteBodyMove(object sender, MouseEventArgs e) {
            if (e.MouseDevice.RightButton == MouseButtonState.Pressed) {
                dc.RemoveNoteCommand?.Execute(null);
                return;
            }
            var rectangle = sender as Rectangle;
            if (isDragging && rectangle != null) {
                Point mousePos = e.GetPosition(ancestor);
                var _pos = notePosition(mousePos);
                if (dc.Beat != _pos.Item1) {
                    dc.Beat = _pos.Item1;
                }
                if (dc.Pitch != _pos.Item2) {
                    dc.Pitch = _pos.Item2;
                }
                e.Handled = true;
            }
        }
        private Tuple<int, Aude.Framework.Enums.Pitch> notePosition(Point position) {
            // Example: X 130 with Scroll 10 gives 120 / 20 = beat 6; Y 100 with VerticalScroll 4
            // gives 88 - 96 / 16 = pitch 82.
            int beat = (int)(position.X - dc.Parent.Scroll) / 20;
            var pitch = (Aude.Framework.Enums.Pitch)(88 - (int)(position.Y - dc.Parent.VerticalScroll) / 16);
            return new Tuple<int, Aude.Framework.Enums.Pitch>(
                beat,
                pitch
            );
        }
    }
}
