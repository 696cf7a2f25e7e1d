namespace Aude.CoreApplication.Interface.ViewModels.Instrument
{
    using Framework.Models.Interfaces;
    using Prism.Events;

    /// <summary>
    /// A ViewModel binding two nodes in a NodeEditorView together.
    /// </summary>
    public class NodePairViewModel : ViewModel
    {
        private NodeViewModel _item1;
        private NodeViewModel _item2;

        /// <summary>
        /// Creats a new <see cref="NodePairViewModel"/>.
        /// </summary>
        /// <param name="events">Prism Event Aggregator.</param>
        public NodePairViewModel(IEventAggregator events) : base(events)
        {
        }

        /// <summary>
        /// Gets or sets a <see cref="NodeViewModel"/> that should connect to <see cref="Item2"/>
        /// </summary>
        public NodeViewModel Item1
        {
            get { return _item1; }
            set { _item1 = value;
                OnPropertyChanged("Item1");
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="NodeViewModel"/> <see cref="Item1"/> shold connect to.
        /// </summary>
        public NodeViewModel Item2
        {
            get { return _item2; }
            set { _item2 = value;
                OnPropertyChanged("Item2");
            }
        }
    }
}
