/*
 * Keeps the list of instrument entries and adds new ones, once at construction and again each time
 * the add command runs. Each new entry gets a fresh Guid before it is added, and
 * InstrumentCreatedEvent is then published with that same Guid.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Aude.CoreApplication.Interface.Events;
using Prism.Events;
using Prism.Commands;

namespace Aude.CoreApplication.Interface.ViewModels
{
    public class InstrumentsViewModel : ViewModel
    {
        public ObservableCollection<InstrumentSelectorViewModel> Instruments
        {
            get { return _instruments; }
            set
            {
                _instruments = value;
                OnPropertyChanged(nameof(Instruments));
            }
        }

        private ObservableCollection<InstrumentSelectorViewModel> _instruments = new ObservableCollection<InstrumentSelectorViewModel>();

        public ICommand AddInstrumentCommand { get; set; }

        public InstrumentsViewModel(IEventAggregator events) : base(events)
        {
            AddInstrumentCommand = new DelegateCommand(AddInstrument);
            // Called here so the list starts with one instrument instead of being empty.
            AddInstrument();
        }

        private void AddInstrument()
        {
            InstrumentSelectorViewModel instrument = App.ViewModels.CreateNew<InstrumentSelectorViewModel>();
            // The id must be set before the Publish call below, because the event carries it.
            instrument.Id = Guid.NewGuid();
            Instruments.Add(instrument);
            events.GetEvent<InstrumentCreatedEvent>().Publish(instrument.Id);
        }
    }
}
