namespace Aude.CoreApplication.Interface.ViewModels
{
    using System;
    using Prism.Events;

    /// <summary>
    /// A ViewModel referring to the instrument of a track in a TrackEditorView.
    /// </summary>
    public class TrackBufferViewModel : ViewModel
    {
        /// <summary>
        /// Creates a new <see cref="TrackBufferViewModel"/>.
        /// </summary>
        /// <param name="events">The Prism EventAggregator.</param>
        public TrackBufferViewModel(IEventAggregator events) : base(events) { }

        /// <summary>
        /// ID of the instrument this track entry refers to, matching the IDs used as keys in the
        /// project editors.
        /// </summary>
        public Guid InstrumentId { get; set; }
    }
}
