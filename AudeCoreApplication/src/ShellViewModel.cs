/*
 * Holds the project open in the main window and reacts to project events. New, new-if-none and
 * load each replace Project with a fresh view model from the factory, and RequestProject is given
 * a function returning the current Project. After construction, a background task waits briefly
 * and then opens the file dialog on the UI thread.
 */
using Aude.CoreApplication.Interface.Events;
using Aude.CoreApplication.Interface.Views.FileDialog;
using Aude.Framework.Models.Interfaces;
using Prism.Events;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Aude.CoreApplication {
    public class ShellViewModel : ViewModel {
        private Aude.CoreApplication.Interface.ViewModels.ProjectViewModel _project;
        public Aude.CoreApplication.Interface.ViewModels.ProjectViewModel Project {
            get { return _project; }
            set { _project = value; OnPropertyChanged(nameof(Project)); }
        }

        public ShellViewModel(IEventAggregator events) : base(events) {
            events.GetEvent<RequestProject>().Provide(() => Project); 
            events.GetEvent<NewProjectEvent>().Subscribe(NewProject);
            events.GetEvent<NewProjectIfNoneEvent>().Subscribe(() => {
                if (Project == null) NewProject();
            });
            events.GetEvent<LoadProjectEvent>().Subscribe(LoadProject);

            Task.Run(() =>
            {
                Thread.Sleep(100);
                // Dispatcher.Invoke moves the dialog onto the UI thread, since WPF windows cannot
                // be created from the pool thread.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    new FileDialog().ShowDialog();
                });
            });
        }

        private void LoadProject(IProject project) {
            // Project is assigned before Load, so listeners are notified of the new view model
            // before its contents are filled.
            Project = App.ViewModels.CreateNew<Aude.CoreApplication.Interface.ViewModels.ProjectViewModel>();
            Project.Load(project);
        }

        private void NewProject() {
            Project = App.ViewModels.CreateNew<Aude.CoreApplication.Interface.ViewModels.ProjectViewModel>();
        }
    }
}
