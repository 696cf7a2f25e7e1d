/*
 * Drives Prism's Unity startup. The container step publishes the view model factory, then the
 * shell window is built with the container's event aggregator and shown as the main window.
 */
using Prism.Unity;
using Prism.Events;
using Unity;
using System.Windows;
using Aude.CoreApplication.Interface.Events;

namespace Aude.CoreApplication {
    public class Bootstrapper : UnityBootstrapper {

        protected override DependencyObject CreateShell() {
            var aggregator = Container.Resolve<IEventAggregator>();
            var shell = new ShellView(aggregator);
            // Closing the shell publishes ApplicationShutdownEvent, so other parts can react to
            // shutdown through the aggregator.
            shell.Closed += (sender, args) => aggregator.GetEvent<ApplicationShutdownEvent>().Publish();
            return shell;
        }

        protected override void InitializeShell() {
            base.InitializeShell();
            Application.Current.MainWindow = (Window)Shell;
            Application.Current.MainWindow.Show();
        }

        protected override void ConfigureContainer() {
            // Set during container configuration, which runs before CreateShell, because ShellView
            // reads App.ViewModels in its constructor.
            App.ViewModels = new ViewModelFactory(Container);
            base.ConfigureContainer();
        }
    }
}
