/*
 * View model for one entry in a view chooser. It shows ViewName, and when SelectCommand runs it
 * publishes ViewKey through ViewSelectedEvent to whoever subscribes.
 */
using Aude.CoreApplication.Interface.Events;
using Prism.Commands;
using Prism.Events;
using System.Windows.Input;

namespace Aude.CoreApplication.Interface.Views {
    public class ViewSelectorViewModel : ViewModel {
        /// <summary>
        /// A plain field, so changing it raises no change notification.
        /// </summary>
        public string ViewKey;

        private string _viewName;
        public string ViewName {
            get { return _viewName; }
            set { _viewName = value; OnPropertyChanged(nameof(ViewName)); }
        }

        public ICommand SelectCommand { get; set; }

        public ViewSelectorViewModel(IEventAggregator events) : base(events) {
            SelectCommand = new DelegateCommand(() => {
                events.GetEvent<ViewSelectedEvent>().Publish(ViewKey);
            });
        }
    }
}
