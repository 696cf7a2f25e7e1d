namespace Aude.CoreApplication.Interface.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Framework.Enums;
    using Framework.Models.Implementations;
    using Framework.Models.Interfaces;
    using Interface.Interfaces;
    using Interface.ViewModels.Instrument;
    using Interface.ViewModels.Playback;
    using Interface.ViewModels.Track;
    using Interface.Views;
    using Interface.Views.FileDialog;
    using Prism.Commands;
    using Prism.Events;
    using Audio;
    using Events;

    /// <summary>
    /// VieModel for the Project view.
    /// </summary>
    public class ProjectViewModel : ViewModel, IPersistable<IProject>
    {
        /// <summary>
        /// Collection of editor view models indexed by their view model type.
        /// </summary>
        private IDictionary<string, IDictionary<Guid, ViewModel>> _editors
            = new Dictionary<string, IDictionary<Guid, ViewModel>>();

        /// <summary>
        /// Holds the view model listing the project's instruments, created once by the constructor.
        /// </summary>
        private InstrumentsViewModel _instruments;

        /// <summary>
        /// Collection of <see cref="ViewSelectorViewModel"/>, providing a choice in the different aspects of an
        /// instrument to edit.
        /// </summary>
        private ObservableCollection<ViewSelectorViewModel> _viewSelectors
            = new ObservableCollection<ViewSelectorViewModel>();

        /// <summary>
        /// Shared key into every inner dictionary of Editors, so one instrument ID picks its
        /// instrument, track and waveform editor alike.
        /// </summary>
        private Guid _selectedInstrumentId;
        private ViewModel _screen;
        /// <summary>
        /// Must match one of the three keys added to Editors, or GetInstrumentById throws on lookup
        /// and SelectInstrument shows nothing.
        /// </summary>
        private string _selectedView = "InstrumentEditorViewModel";
        private ITimeSignature _signature;

        /// <summary>
        /// One playback module serves the whole project, so starting playback while it plays stops
        /// it instead.
        /// </summary>
        private PlaybackModule playbackModule;

        /// <summary>
        /// Gets or sets the view model listing the instruments of the project.
        /// </summary>
        public InstrumentsViewModel Instruments
        {
            get { return _instruments; }
            set
            {
                _instruments = value;
                OnPropertyChanged("Instruments");
            }
        }

        /// <summary>
        /// Gets or sets the collection of <see cref="_editors"/>, indexed by the unique ID of
        /// <see cref="Instruments"/>, indexed by a <see cref="Type"/>.
        /// </summary>
        public IDictionary<string, IDictionary<Guid, ViewModel>> Editors
        {
            get { return _editors; }
            set
            {
                _editors = value;
                OnPropertyChanged("Editors");
            }
        }

        /// <summary>
        /// Gets or sets the ID of the currently selected <see cref="Instruments"/>.
        /// </summary>       
        public Guid SelectedInstrumentId
        {
            get { return _selectedInstrumentId; }
            set
            {
                _selectedInstrumentId = value;
                OnPropertyChanged("SelectedInstrumentId");
            }
        }

        /// <summary>
        /// Gets or sets the currently active <see cref="ViewModel"/>.
        /// </summary>
        public ViewModel Screen
        {
            get
            {
                return _screen;
            }
            set
            {
                _screen = value;
                OnPropertyChanged("Screen");
            }
        }

        /// <summary>
        /// Gets or Sets the collection of <see cref="ViewSelectorViewModel"/>.
        /// </summary>
        public ObservableCollection<ViewSelectorViewModel> ViewSelectors
        {
            get
            {
                return _viewSelectors;
            }
            set
            {
                _viewSelectors = value;
                OnPropertyChanged("ViewSelectors");
            }
        }

        /// <summary>
        /// Gets or sets The key of type <see cref="ViewModel"/> that is associated with the currently selected
        /// <see cref="Instruments"/>.
        /// </summary>
        public string SelectedView
        {
            get { return _selectedView; }
            set
            {
                _selectedView = value;
                OnPropertyChanged("SelectedView");
            }
        }

        /// <summary>
        /// Gets or sets the command to play the current instrument.
        /// </summary>
        public ICommand PlayCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to stop playback.
        /// </summary>
        public ICommand StopCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to open the Input/Output dialog.
        /// </summary>
        public ICommand IoCommand { get; set; }

        /// <summary>
        /// Creates a new <see cref="ProjectViewModel"/>.
        /// </summary>
        /// <param name="events">Prism Event Aggregator</param>
        public ProjectViewModel(IEventAggregator events) : base(events)
        {
            // Set event callbacks
            events
                .GetEvent<StartPlaybackEvent>()
                .Subscribe(StartPlayback);
            // StopPlaybackEvent is handled only through this subscription, since StopCommand is
            // never assigned here.
            events
                .GetEvent<StopPlaybackEvent>()
                .Subscribe(StopPlayback);

            // Create commands
            PlayCommand = new DelegateCommand(StartPlayback);
            IoCommand = new DelegateCommand(OpenIoDialog);

            // New instrument event
            events
                .GetEvent<InstrumentCreatedEvent>()
                .Subscribe(NewInstrument);

            // Instrument By Id request
            events
                .GetEvent<InstrumentRequestByIdEvent>()
                .Provide(GetInstrumentById);

            // Display instrument request
            events
                .GetEvent<InstrumentSelectedEvent>()
                .Subscribe(SelectInstrument);

            // A View is selected
            events
                .GetEvent<ViewSelectedEvent>()
                .Subscribe(SelectView);

            // Setup available views
            ViewSelectorViewModel instrumentEditor = App.ViewModels.CreateNew<ViewSelectorViewModel>();
            instrumentEditor.ViewName = "Instrument";
            instrumentEditor.ViewKey = "InstrumentEditorViewModel";
            ViewSelectors.Add(instrumentEditor);

            // Each view key gets its own inner dictionary keyed by instrument ID, which
            // NewInstrument and Load fill for all three keys together.
            Editors.Add(
                "InstrumentEditorViewModel",
                new Dictionary<Guid, ViewModel>());

            ViewSelectorViewModel track = App.ViewModels.CreateNew<ViewSelectorViewModel>();
            track.ViewName = "Track";
            track.ViewKey = "TrackEditorViewModel";
            ViewSelectors.Add(track);

            Editors.Add(
                "TrackEditorViewModel",
                new Dictionary<Guid, ViewModel>());

            ViewSelectorViewModel waveform = App.ViewModels.CreateNew<ViewSelectorViewModel>();
            waveform.ViewName = "Waveform";
            waveform.ViewKey = "WaveformViewModel";
            ViewSelectors.Add(waveform);

            Editors.Add(
                "WaveformViewModel",
                new Dictionary<Guid, ViewModel>());

            // Instantiate Instruments
            Instruments = App.ViewModels.CreateNew<InstrumentsViewModel>();

            // Lists an instrument that the list did not add itself, such as one loaded with a project.
            NewInstrumentEvent = id =>
            {
                if (Instruments.Instruments.All(instrument => instrument.Id != id))
                {
                    var selector = App.ViewModels.CreateNew<InstrumentSelectorViewModel>();
                    selector.Id = id;
                    Instruments.Instruments.Add(selector);
                }
            };

            // Playback module
            playbackModule = new PlaybackModule();

            // Default Time signature
            _signature = new TimeSignature
            {
                SampleRate = 44100,
                Numerator = 8,
                Denomenator = NoteType.Quarter,
                BeatsPerMinute = 260,
            };
        }

        /// <summary>
        /// Gets an <see cref="IInstrument"/> from the currently active <see cref="InstrumentEditorViewModel"/>.
        /// </summary>
        /// <param name="id">The id of the requested <see cref="IInstrument"/>.</param>
        /// <returns>An <see cref="IInstrument"/> assosiated with <paramref name="id"/> from the SelectedInstrument</returns>
        private IInstrument GetInstrumentById(Guid id)
        {
            // Editors[SelectedView] throws KeyNotFoundException for an unknown view; the
            // null-conditional only covers a key stored with a null value.
            if (Editors[SelectedView]?.ContainsKey(id) == false)
            {
                return null;
            }

            // The ID is checked against the selected view but read from the instrument editors,
            // which holds because NewInstrument and Load add an ID to all three dictionaries.
            return ((InstrumentEditorViewModel)Editors["InstrumentEditorViewModel"][id]).Save();
        }

        /// <summary>
        /// Event that is triggered when a new <see cref="Instruments"/> is created from this view model.
        /// </summary>
        public Action<Guid> NewInstrumentEvent { get; set; }

        /// <summary>
        /// Creates a new <see cref="InstrumentEditorViewModel"/> and appends it to <see cref="Instruments"/>
        /// </summary>
        /// <param name="id">Unique identifier of the <see cref="InstrumentEditorViewModel"/>.</param>
        private void NewInstrument(Guid id)
        {
            // A fresh aggregator per instrument keeps its three editors on a private channel, so
            // change events of one instrument never reach another's editors.
            EventAggregator aggregator = new EventAggregator();

            aggregator
                .GetEvent<RequestTimeSigOnChannel>()
                .Provide(() =>
                {
                    // The lambda reads the field on each request, so editors see a signature
                    // replaced later by Load, not the one current at creation.
                    return this._signature;
                });

            // Set before the editors exist so that subscribers of NewInstrumentEvent and the final
            // SelectInstrument already see the new ID.
            SelectedInstrumentId = id;

            var editor = App.ViewModels.CreateNew<InstrumentEditorViewModel>();
            editor.Id = id;
            editor.AudioSynchronizationChannel = aggregator;
            Editors["InstrumentEditorViewModel"][id] = editor;

            var trackEditor = App.ViewModels.CreateNew<TrackEditorViewModel>();
            trackEditor.Id = id;
            trackEditor.AudioSynchronizationChannel = aggregator;
            Editors["TrackEditorViewModel"][id] = trackEditor;
            
            var waveformEditor = App.ViewModels.CreateNew<WaveformViewModel>();
            waveformEditor.Id = id;
            waveformEditor.AudioSynchronizationChannel = aggregator;
            Editors["WaveformViewModel"][id] = waveformEditor;

            // Raised only after all three editors are registered, so a handler can look up any of
            // them by this ID.
            NewInstrumentEvent?.Invoke(id);
            SelectInstrument(id);
        }

        /// <summary>
        /// Displays the <see cref="InstrumentEditorViewModel"/> corresponding to the argument ID on screen.
        /// </summary>
        /// <param name="id">The ID of the <see cref="InstrumentEditorViewModel"/> to show.</param>
        private void SelectInstrument(Guid id)
        {
            // An unknown SelectedView leaves both the selection and the screen unchanged.
            if (Editors.ContainsKey(SelectedView))
            {
                SelectedInstrumentId = id;
                
                // The ID is recorded even when the current view has no editor for it, in which
                // case the previous screen stays shown.
                if (Editors[SelectedView].ContainsKey(id))
                {
                    Screen = Editors[SelectedView][id];
                }
            }
        }

        private void SelectView(string view)
        {
            if (Editors.ContainsKey(view))
            {
                // The view switch is refused when the selected instrument has no editor of that
                // kind, e.g. before any instrument exists.
                if (Editors[view].ContainsKey(SelectedInstrumentId))
                {
                    SelectedView = view;
                    Screen = Editors[SelectedView][SelectedInstrumentId];
                }
            }
        }

        /// <summary>
        /// Plays the buffer associated with the <see cref="SelectedInstrumentId"/>.
        /// </summary>
        private void StartPlayback()
        {
            // Acts as a toggle, so the play command also stops a running playback.
            if (playbackModule.IsPlaying)
            {
                playbackModule.Stop();
                return;
            }
            
            // Throws KeyNotFoundException when SelectedInstrumentId has no waveform editor, e.g.
            // Guid.Empty before any instrument is created.
            WaveformViewModel view = (WaveformViewModel)Editors["WaveformViewModel"][SelectedInstrumentId];
            playbackModule.Play(view.Buffer);
        }

        private void StopPlayback()
        {
            playbackModule.Stop();
        }

        /// <summary>
        /// Opens an I/O dialog for selecting files to open, save or export.
        /// </summary>
        private void OpenIoDialog()
        {
            new Interface.Views.FileDialog.FileDialog().ShowDialog();
        }

        /// <summary>
        /// Loads the properties of a <see cref="IProject"/> 
        /// </summary>
        /// <param name="source">An <see cref="IProject"/> data source.</param>
        public void Load(IProject source)
        {
            // Replaced before the loop so every loaded instrument's channel hands out the
            // project's own signature.
            _signature = source.TimeSignature;
            // A new dictionary drops every editor of the previous project; the three keys must be
            // re-added before the loop indexes them.
            Editors = new Dictionary<string, IDictionary<Guid, ViewModel>>();
            Editors.Add("InstrumentEditorViewModel", new Dictionary<Guid, ViewModel>());
            Editors.Add("TrackEditorViewModel", new Dictionary<Guid, ViewModel>());
            Editors.Add("WaveformViewModel", new Dictionary<Guid, ViewModel>());
            // The list is refilled with the loaded instruments through NewInstrumentEvent below.
            Instruments.Instruments.Clear();

            foreach (var instrument in source.Instruments)
            {
                EventAggregator aggregator = new EventAggregator();

                aggregator
                    .GetEvent<RequestTimeSigOnChannel>()
                    .Provide(() =>
                    {
                        return this._signature;
                    });

                var editor = App.ViewModels.CreateNew<InstrumentEditorViewModel>();
                // Load sets editor.Id from the instrument, which the later Editors entries rely
                // on.
                editor.Load(instrument);
                // The channel is set after Load so the SelectedNode reset inside Load publishes
                // nothing yet.
                editor.AudioSynchronizationChannel = aggregator;
                editor.UpdateGraph();

                var trackEditor = App.ViewModels.CreateNew<TrackEditorViewModel>();
                // Single throws when the project holds no track, or more than one, with this
                // instrument's ID.
                trackEditor.Load(source.Tracks.Single(t => t.Id == instrument.Id));
                trackEditor.AudioSynchronizationChannel = aggregator;

                var waveform = App.ViewModels.CreateNew<WaveformViewModel>();
                waveform.Id = instrument.Id;
                waveform.AudioSynchronizationChannel = aggregator;

                Editors["InstrumentEditorViewModel"][editor.Id] = editor;
                Editors["TrackEditorViewModel"][editor.Id] = trackEditor;
                Editors["WaveformViewModel"][instrument.Id] = waveform;

                NewInstrumentEvent?.Invoke(instrument.Id);
                
                // Published once all three editors share the channel, so the waveform and track
                // editors receive the loaded instrument.
                aggregator
                    .GetEvent<InstrumentChangedEvent>()
                    .Publish(editor.Save());

                // Inside the loop, so the last loaded instrument ends up selected; an empty
                // project leaves the selection unchanged.
                SelectInstrument(instrument.Id);
            }
        }

        /// <summary>
        /// Saves the properties of the ViewModel to a <see cref="IProject"/>.
        /// </summary>
        /// <returns>A <see cref="IProject"/> model containing the state of the ViewModel.</returns>
        public IProject Save()
        {
            // Save every instrument in all our editor view models.
            return new Project
            {
                TimeSignature = _signature,
                Tracks = Editors["TrackEditorViewModel"]
                    .Values.Select(v => ((TrackEditorViewModel)v).Save()).ToList(),
                Instruments = Editors["InstrumentEditorViewModel"]
                    .Values.Select(v => ((InstrumentEditorViewModel)v).Save()).ToList(),
            };
        }
    }
}
