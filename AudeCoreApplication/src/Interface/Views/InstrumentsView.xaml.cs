/*
 * Code-behind for the instruments list control; it only loads its markup, and its item click
 * handler has an empty body.
 */
using Aude.CoreApplication.Interface.ViewModels;
using System.Windows.Controls;

namespace Aude.CoreApplication.Interface.Views {
    public partial class InstrumentsView : UserControl {
        InstrumentsViewModel dc => (InstrumentsViewModel)DataContext;
        public InstrumentsView() {
            InitializeComponent();
        }

        private void ItemClicked(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        }
    }
}
