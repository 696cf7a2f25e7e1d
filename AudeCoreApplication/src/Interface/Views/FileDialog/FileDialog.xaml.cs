/*
 * Window code-behind that creates its own FileDialogViewModel and hands it the window's Close
 * method, so the view model can dismiss the dialog. Whenever the window closes, it runs the view
 * model's NewProjectIfNoneCommand.
 */
using System.Security;
using System.Windows;
using System.Windows.Controls;
using Aude.CoreApplication.Interface.ViewModels.FileDialog;
using Newtonsoft.Json;
using Prism.Commands;

namespace Aude.CoreApplication.Interface.Views.FileDialog
{
    /// <summary>
    /// Interaction logic for FileDialog.xaml
    /// </summary>
    public partial class FileDialog : Window
    {
        public FileDialogViewModel ViewModel
        {
            get { return (FileDialogViewModel) DataContext; }
            set { DataContext = value; }
        }

        public FileDialog()
        {
            InitializeComponent();
            ViewModel = App.ViewModels.CreateNew<FileDialogViewModel>();
            ViewModel.Close = Close;
            // Runs however the window is closed, including by the title-bar button.
            Closed += (sender, args) => ViewModel.NewProjectIfNoneCommand.Execute(null);
        }
    }
}
