/*
 * Code-behind for the project control; it only loads the markup and adds no behaviour of its own.
 */
using Aude.CoreApplication.Interface.Events;
using Aude.CoreApplication.Interface.ViewModels;
using Prism.Events;
using System.Windows;
using System.Windows.Controls;

namespace Aude.CoreApplication.Interface.Views {
    public partial class ProjectView : UserControl {
        public ProjectView() {
            InitializeComponent();
        }
    }
}
