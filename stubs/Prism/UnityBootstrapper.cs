// Stands in for Prism's UnityBootstrapper (Prism.Unity), which the package registry does not serve:
// only the members Aude calls.
namespace Prism.Unity
{
    using System.Windows;
    using global::Unity;
    using Prism.Events;

    /// <summary>
    /// Starts an application: makes the Unity container, configures it and creates the shell.
    /// </summary>
    public abstract class UnityBootstrapper
    {
        /// <summary>
        /// Gets the container made by <see cref="Run"/>.
        /// </summary>
        public IUnityContainer Container { get; protected set; }

        /// <summary>
        /// Gets or sets the shell that <see cref="CreateShell"/> returned.
        /// </summary>
        protected DependencyObject Shell { get; set; }

        /// <summary>
        /// Creates the application's main window.
        /// </summary>
        protected abstract DependencyObject CreateShell();

        /// <summary>
        /// Prepares the shell once it is created.
        /// </summary>
        protected virtual void InitializeShell()
        {
        }

        /// <summary>
        /// Registers one <see cref="EventAggregator"/> as the <see cref="IEventAggregator"/> singleton.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<IEventAggregator>(new EventAggregator());
        }

        /// <summary>
        /// Makes and configures the container, then creates and initializes the shell.
        /// </summary>
        public void Run()
        {
            Container = new UnityContainer();
            ConfigureContainer();
            Shell = CreateShell();
            if (Shell != null)
            {
                InitializeShell();
            }
        }
    }
}
