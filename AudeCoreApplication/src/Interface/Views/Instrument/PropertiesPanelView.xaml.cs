/*
 * Code-behind for the properties panel; it only loads its XAML, and dc gives typed access to the
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Aude.CoreApplication.Interface.ViewModels.Instrument;

namespace Aude.CoreApplication.Interface.Views.Instrument
{
    public partial class PropertiesPanelView : UserControl
    {
        private PropertiesPanelViewModel dc => (PropertiesPanelViewModel) DataContext;

        public PropertiesPanelView()
        {
            InitializeComponent();
        }
    }
}
