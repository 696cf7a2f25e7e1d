/*
 * Starts the WPF application so it shuts down when the main window closes, then runs the
 * bootstrapper, which fills the static ViewModels factory that windows use to build their view
 * models.
 */
using System.Windows;

namespace Aude.CoreApplication {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {
        private static ViewModelFactory _factory;
        public static ViewModelFactory ViewModels {
            get { return _factory; }
            set { _factory = value; }
        }
        protected override void OnStartup(StartupEventArgs e) {
            Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            base.OnStartup(e);
            new Bootstrapper().Run();
        }
    }
}
