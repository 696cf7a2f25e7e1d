/*
 * Main window; it gets its view model from the shared factory before loading markup, so bindings
 * see it at once.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Events;

namespace Aude.CoreApplication {
    /// <summary>
    /// Interaction logic for ShellView.xaml
    /// </summary>
    public partial class ShellView : Window {
        public ShellView(IEventAggregator events) {
            DataContext = App.ViewModels.CreateNew<ShellViewModel>();
            InitializeComponent();
        }
    }
}
