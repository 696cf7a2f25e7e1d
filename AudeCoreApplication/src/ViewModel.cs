/*
 * Base for view models; it keeps the shared event aggregator for subclasses and lets outside code
 * raise a property change by name.
 */
using Prism.Events;
using Prism.Mvvm;

namespace Aude.CoreApplication {
    public abstract class ViewModel : BindableBase {
        protected readonly IEventAggregator events;

        protected ViewModel(IEventAggregator events) {
            this.events = events;
        }

        public void NotifyOfPropertyUpdate(string name) {
            OnPropertyChanged(name);
        }
    }
}
