/*
 * Holds one instrument entry identified by a Guid; its select command publishes that Guid as an
 * InstrumentSelectedEvent.
 */
using System;
using System.Windows.Input;
using Aude.CoreApplication.Interface.Events;
using Prism.Events;
using Prism.Commands;

namespace Aude.CoreApplication.Interface.ViewModels
{
    public class InstrumentSelectorViewModel : ViewModel
    {
        private Guid _id;

        public Guid Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public ICommand SelectCommand { get; set; }

        public InstrumentSelectorViewModel(IEventAggregator events) : base(events)
        {
            // The lambda reads Id when the command runs, so a later change to Id is still
            // published.
            SelectCommand = new DelegateCommand(() => events.GetEvent<InstrumentSelectedEvent>().Publish(Id));
        }
    }
}
