/*
 * Holds one note's beat, pitch and duration for the track editor and derives its position and size
 * on the canvas from them. Each setter snapshots the note with Save, applies the change and raises
 * property changes for the value and its derived geometry. It then publishes a NoteChangedEvent
 * with the old and new snapshots on TrackEventChannel; with no channel, changes stay local.
 * RemoveNoteCommand publishes the current snapshot as a NoteRemovedEvent.
 */
using Aude.CoreApplication.Interface.Events;
using Aude.CoreApplication.Interface.Events.Extensions;
using Aude.CoreApplication.Interface.Interfaces;
using Aude.Framework.Enums;
using Aude.Framework.Models.Implementations;
using Aude.Framework.Models.Interfaces;
using Prism.Commands;
using Prism.Events;
using System.Windows.Input;

namespace Aude.CoreApplication.Interface.ViewModels.Track
{
    public class NoteViewModel : ViewModel, IPersistable<INote>
    {
        public IEventAggregator TrackEventChannel { get; set; }

        private int _beat;
        public int Beat
        {
            get
            {
                return _beat;
            }
            set
            {
                // The snapshot must come before the field changes, or the old note would equal the
                // new one.
                var oldNote = Save();
                _beat = value;
                OnPropertyChanged(nameof(Beat));
                OnPropertyChanged(nameof(Left));

                publishNoteChanged(oldNote);
            }
        }

        private Pitch _pitch;
        public Pitch Pitch
        {
            get
            {
                return _pitch;
            }
            set
            {
                var oldNote = Save();
                _pitch = value;
                OnPropertyChanged(nameof(Pitch));
                OnPropertyChanged(nameof(Top));

                publishNoteChanged(oldNote);
            }
        }

        /// <summary>
        /// New notes take the duration last set on any note, starting at 8.
        /// </summary>
        private int _duration = _lastSetDuration;
        private static int _lastSetDuration = 8;
        public int Duration
        {
            get
            {
                return _duration;
            }
            set
            {
                var oldNote = Save();
                _duration = value;
                _lastSetDuration = value;
                OnPropertyChanged(nameof(Duration));
                OnPropertyChanged(nameof(Width));

                publishNoteChanged(oldNote);
            }
        }

        public double Width
        {
            get
            {
                // 20 pixels per beat minus a 3-pixel gap; for example, duration 8 gives 157.
                return Duration * 20 - 3;
            }
        }

        public double Left
        {
            get
            {
                // For example, Beat 4 gives Left 80.
                return Beat * 20;
            }
        }

        public double Top
        {
            get
            {
                // Higher pitch values sit higher on the canvas; for example, pitch value 40 gives
                // 1408 - 640 = 768, and 88 gives 0.
                return 1408 - ((int)Pitch) * 16;
            }
        }

        public TrackEditorViewModel Parent {get; set;}

        public ICommand RemoveNoteCommand { get; set; }

        
        public NoteViewModel(IEventAggregator events) : base(events)
        {
            RemoveNoteCommand = new DelegateCommand(() =>
            {
                TrackEventChannel?.GetEvent<NoteRemovedEvent>().Publish(Save());
            });
        }

        private void publishNoteChanged(INote oldNote)
        {
            TrackEventChannel?.GetEvent<NoteChangedEvent>().Publish(new ValueChangedPayload<INote>(oldNote, Save()));
        }

        /// <summary>
        /// Each assignment goes through its setter, so with a channel set, Load publishes three
        /// NoteChangedEvents in the order beat, duration, pitch.
        /// </summary>
        public void Load(INote source)
        {
            Beat = (int)source.Start;
            Duration = (int)source.Duration;
            Pitch = source.Pitch;
        }

        /// <summary>
        /// Builds a new Note on each call, so snapshots never share state with this view model.
        /// </summary>
        public INote Save()
        {
            INote toReturn = new Note();
            toReturn.Duration = (ulong)Duration;
            toReturn.Pitch = this.Pitch;
            toReturn.Start = (ulong)Beat;
            return toReturn;
        }
    }
}
