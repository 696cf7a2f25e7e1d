using Aude.CoreApplication.Interface.Events;
using Aude.CoreApplication.Interface.Interfaces;
using Aude.Framework.Extensions;
using Aude.Framework.Models;
using Aude.Framework.Models.Implementations;
using Aude.Framework.Models.Interfaces;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Aude.CoreApplication.Interface.ViewModels.Track
{
    public class TrackEditorViewModel : ViewModel, IPersistable<ITrack>, IAudioPipelineElement
    {
        private Guid _id;
        public Guid Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        private double _scroll;

        public double Scroll
        {
            get { return _scroll; }
            set
            {
                // Horizontal scroll is kept within -4000..30. Values outside that range are
                // ignored, not clamped.
                if (value <= 30 && value >= -4000)
                {
                    _scroll = value;
                    OnPropertyChanged(nameof(Scroll));
                }
            }
        }

        /// <summary>
        /// -528 is the starting vertical offset of the piano roll. The setter keeps the value
        /// within -1378..30.
        /// </summary>
        private double _verticalScroll = -528;

        public double VerticalScroll
        {
            get { return _verticalScroll; }
            set
            {
                if (value <= 30 && value >= -1378)
                {
                    _verticalScroll = value;
                    OnPropertyChanged(nameof(VerticalScroll));
                }
            }
        }

        private ObservableCollection<NoteViewModel> _notes = new ObservableCollection<NoteViewModel>();
        public ObservableCollection<NoteViewModel> Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                _notes = value;
                OnPropertyChanged(nameof(Notes));
            }
        }

        public TrackEditorViewModel(IEventAggregator events) : base(events)
        {
            //Add an EventAggregator instance to each child so that they can Publish and Subscribe
            //  without needing access to this object directly
            TrackEventChannel = new EventAggregator();
            TrackEventChannel.GetEvent<NoteAddedEvent>().Subscribe(note =>
            {
                // Track is the model that RequestTrackOnChannel hands to the audio pipeline, so it
                // must follow every note edit.
                Track.AddNotes(note);
                AudioSynchronizationChannel?.GetEvent<BeatsChangedEvent>().Publish(note.GetBeats());
            });
            TrackEventChannel.GetEvent<NoteRemovedEvent>().Subscribe(note =>
            {
                // Equal notes at the same spot are one note in Track, so it stays there while
                // another equal note is still shown.
                var noteToRemove = Notes.First(n => n.Save().Equals(note));
                Notes.Remove(noteToRemove);

                if (!Notes.Any(n => n.Save().Equals(note)))
                {
                    Track.RemoveNotes(note);
                }
                AudioSynchronizationChannel?.GetEvent<BeatsChangedEvent>().Publish(note.GetBeats());
            });
            TrackEventChannel.GetEvent<NoteChangedEvent>().Subscribe(pair =>
            {
                Track.UpdateNote(pair.OldValue, pair.NewValue);
                // A note that moves off another equal note leaves that one in Track.
                if (Notes.Any(n => n.Save().Equals(pair.OldValue)))
                {
                    Track.AddNotes(pair.OldValue);
                }
                // Both the old and new beats are queued, so the vacated beats and the newly
                // covered beats are both re-rendered.
                AudioSynchronizationChannel?.GetEvent<BeatsChangedEvent>().Publish(pair.OldValue.GetBeats().Union(pair.NewValue.GetBeats()));
            });

            // Seeds Track with the empty note list, so the handlers above have a model to change.
            Track = Save();
        }

        public void AddNote(Point position)
        {
            // Each beat column is 20 px wide. For example, X=130 with Scroll=-70 gives (130+70)/20
            // = beat 10.
            var viewportBeat = (int)(position.X - Scroll) / 20;
            // Each pitch row is 16 px tall, counted down from 88. For example, Y=0 with
            // VerticalScroll=-528 gives 88-33 = pitch 55.
            var pitch = (Framework.Enums.Pitch)(88 - (int)(position.Y - VerticalScroll) / 16);
            
            var note = App.ViewModels.CreateNew<NoteViewModel>();
            note.Parent = this;
            // TrackEventChannel is still null here, so the Beat and Pitch setters publish no
            // change events for this new note.
            note.Beat = viewportBeat;
            note.Pitch = pitch;
            Notes.Add(note);

            //Publish the add event AFTER the note has been added so as to not break
            //  the event chain that subscribes to EventAggregator events on the child note
            note.TrackEventChannel = TrackEventChannel;
            TrackEventChannel?.GetEvent<NoteAddedEvent>().Publish(note.Save());
        }

        /// <summary>
        /// The loaded notes get the channel before note.Load, so Load's setter calls publish
        /// NoteChangedEvent into Track. Track is then rebuilt from the loaded notes.
        /// </summary>
        public void Load(ITrack source)
        {
            Id = source.Id;
            Notes.Clear();

            foreach (var n in source.Notes)
            {
                var note = App.ViewModels.CreateNew<NoteViewModel>();
                note.Parent = this;
                note.TrackEventChannel = TrackEventChannel;
                note.Load(n);
                Notes.Add(note);
            }

            Track = Save();
        }

        public ITrack Save()
        {
            ITrack toReturn = new Framework.Models.Implementations.Track();
            toReturn.Notes = Notes.Select(noteVm => noteVm.Save()).ToList();
            toReturn.Id = this.Id;
            return toReturn;
        }

        private ITrack Track;
        private IEventAggregator _audioSynchronizationAggregator;
        public IEventAggregator AudioSynchronizationChannel
        {
            get
            {
                return _audioSynchronizationAggregator;
            }
            set
            {
                _audioSynchronizationAggregator = value;

                // Registers this editor as the provider of the current track. A null channel would
                // throw here.
                _audioSynchronizationAggregator.GetEvent<RequestTrackOnChannel>().Provide(() => Track);
            }
        }

        private IEventAggregator TrackEventChannel;
    }
}
