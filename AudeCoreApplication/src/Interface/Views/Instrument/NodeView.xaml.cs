/*
 * Lets a node be dragged with the left button and removed with the right button. A press selects
 * the node, finds the nearest Canvas ancestor and captures the mouse. Each move shifts Left and
 * Top by the change since the last point in that canvas's coordinates and picks the nearest node
 * as parent again. A release drops the capture and sets the parent once more.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Prism.Commands;
using Aude.CoreApplication.Interface.ViewModels.Instrument;

namespace Aude.CoreApplication.Interface.Views.Instrument
{
    public partial class NodeView : UserControl
    {
        private NodeViewModel dc => (NodeViewModel) DataContext;

        public NodeView()
        {
            InitializeComponent();
            PreviewMouseLeftButtonDown += Control_MouseLeftButtonDown;
            MouseLeftButtonUp += Control_MouseLeftButtonUp;
            MouseMove += Control_MouseMove;
            PreviewMouseRightButtonDown += (sender, args) => dc.Editor.Remove(dc);
        }

        private bool isDragging;
        private Point clickPosition;
        private UIElement ancestor;

        private void Control_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dc.IsSelected = true;
            isDragging = true;
            UserControl c = sender as UserControl;
            ancestor = VisualTreeHelper.GetParent(this) as UIElement;
            // Walks up the visual tree until it reaches a Canvas. Positions are measured against
            // that Canvas because the node itself moves, and measuring against the node would skew
            // the deltas.
            while (!(ancestor is Canvas))
                ancestor = VisualTreeHelper.GetParent(ancestor) as UIElement;
            clickPosition = e.GetPosition(ancestor);
            c?.CaptureMouse();
        }

        private void Control_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isDragging = false;
            (sender as UserControl)?.ReleaseMouseCapture();
            dc.Parent = dc.NearestNode();
        }

        private void Control_MouseMove(object sender, MouseEventArgs e)
        {
            UserControl c = sender as UserControl;
            if (isDragging && c != null)
            {
                Point currentPosition = e.GetPosition(ancestor);

                dc.Left += (float) (currentPosition.X - clickPosition.X);
                dc.Top += (float) (currentPosition.Y - clickPosition.Y);
                dc.Parent = dc.NearestNode();
                clickPosition = currentPosition;
            }
            e.Handled = true;
        }
    }
}
