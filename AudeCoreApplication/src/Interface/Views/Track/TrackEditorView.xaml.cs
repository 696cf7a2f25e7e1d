/*
 * Draws the piano-roll grid and turns mouse input into scrolling or note creation on the track
 * view model. The grid has 88 rows of 16 px, stacked upward from the bottom of a 1408 px canvas,
 * and 250 columns of 20 px, the same sizes NoteView uses to map positions. Dragging with the left
 * button and no Ctrl over a rectangle shifts Scroll and VerticalScroll by the pointer movement.
 * Ctrl plus a click asks the view model to add a note at the pointer.
 */
using Aude.Framework.Enums;
using Aude.CoreApplication.Interface.ViewModels.Track;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Aude.CoreApplication.Interface.Views.Track {
    public partial class TrackEditorView : UserControl {
        TrackEditorViewModel dc => (TrackEditorViewModel)DataContext;

        public TrackEditorView() {
            InitializeComponent();
            DrawBars();
        }
        private void DrawBars() {
            for (int i = 1; i <= 88; i++) {
                Rectangle r = new Rectangle();
                r.Width = 4000;
                r.Height = 15;
                // Row i's line sits at 1408 - 16i, so i = 1 is the bottom row (1392) and i = 88
                // the top (0). The 15 px fill starts 1 px lower, leaving that line visible.
                Canvas.SetTop(r, 1408 - (i * 16) + 1);
                Canvas.SetLeft(r, 0);
                // Rows whose index mod 12 is 2, 5, 7, 10 or 0 use Ct2. Row 49 falls outside that
                // set and gets Blue, and every other row uses Ct3.
                if (i % 12 == 2 || i % 12 == 5 || i % 12 == 7 || i % 12 == 10 || i % 12 == 0) {
                    r.Fill = (SolidColorBrush)FindResource("Ct2");
                } else if (i == 49) {
                    r.Fill = (SolidColorBrush)FindResource("Blue");
                } else {
                    r.Fill = (SolidColorBrush)FindResource("Ct3");
                }
                GridCanvas.Children.Add(r);

                r = new Rectangle();
                r.Width = 4000;
                r.Height = 1;
                Canvas.SetTop(r, 1408 - (i * 16));
                Canvas.SetLeft(r, 0);
                r.Fill = (SolidColorBrush)FindResource("Ct1");
                GridCanvas.Children.Add(r);
            }

            for (int i = 0; i < 250; i++) {
                Rectangle r = new Rectangle();
                r.Width = 1;
                r.Height = 1408;
                Canvas.SetTop(r, 0);
                Canvas.SetLeft(r, i * 20);
                r.Fill = (SolidColorBrush)FindResource("Ct1");
                // Every 8th line is 2 px wide, and the remaining multiples of 4 use the Ct0 brush
                // instead of Ct1.
                if (i % 8 == 0) r.Width = 2;
                else if (i % 4 == 0) r.Fill = (SolidColorBrush)FindResource("Ct0");
                GridCanvas.Children.Add(r);
            }
        }

        Point? lastMouse = null;    
        private void RootCanvas_OnMouseMove(object sender, MouseEventArgs e) {
            if (sender != RootCanvas) return;
            if (e.LeftButton == MouseButtonState.Pressed && !Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl)) {
                if (!(e.OriginalSource is Rectangle)) return;
                // The first move of a drag only records a start point; each later move adds the
                // change since the last position to both scroll values.
                if (!lastMouse.HasValue) {
                    lastMouse = e.GetPosition(RootCanvas);
                } else {
                    if (dc != null) {
                        var position = e.GetPosition(RootCanvas);
                        dc.Scroll += (position.X - lastMouse?.X) ?? 0;
                        dc.VerticalScroll += (position.Y - lastMouse?.Y) ?? 0;
                        lastMouse = position;
                    }
                }
            } else lastMouse = null;
        }
        private void RootCanvas_OnMouseUp(object sender, MouseButtonEventArgs e) {
            lastMouse = null;
        }

        private void Click(object sender, MouseButtonEventArgs e) {
            // Without Ctrl a click does nothing here; with Ctrl the position passed is relative to
            // RootCanvas.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) dc.AddNote(e.GetPosition(RootCanvas));
        }
    }
}
