/*
 * Keeps a TrackBuffer for one instrument up to date. An InstrumentChangedEvent on the audio
 * channel makes it ask that channel for the time signature and track, build a new buffer over an
 * InstrumentReader, and subscribe to BeatsChangedEvent so that later edits re-queue only the
 * changed beats. AudioSynchronizationChannel must be set before any change arrives, and the
 * channel must provide both requests.
 */
using Aude.CoreApplication.Interface.Events;
using Aude.CoreApplication.Interface.Interfaces;
using Aude.Framework.Models.Interfaces;
using Aude.Playback;
using Microsoft.Win32;
using Prism.Events;
using System;
using System.Collections.Generic;

namespace Aude.CoreApplication.Interface.ViewModels.Playback
{
    public class WaveformViewModel : ViewModel, IAudioPipelineElement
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

        private Aude.Playback.TrackBuffer _buffer;
        public Aude.Playback.TrackBuffer Buffer
        {
            get
            {
                return _buffer;
            }
            private set
            {
                // The old shutdown subscription is removed, so only one disposal handler stays
                // registered.
                if(_buffer != null)
                {
                    if(_appShutdownToken != null)
                        events.GetEvent<ApplicationShutdownEvent>().Unsubscribe(_appShutdownToken);
                    _buffer.Dispose();
                }

                // The lambda reads _buffer when the event fires, so it disposes whichever buffer
                // is current at shutdown.
                _appShutdownToken = events.GetEvent<ApplicationShutdownEvent>().Subscribe(() => _buffer.Dispose());
                _buffer = value;
            }
        }

        public WaveformViewModel(IEventAggregator events) : base(events)
        {
            
        }

        private SubscriptionToken _appShutdownToken;
        private SubscriptionToken _bufferSubscriptionToken;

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

                _audioSynchronizationAggregator.GetEvent<InstrumentChangedEvent>().Subscribe(instrumentChange);
            }
        }

        private void instrumentChange(IInstrument instrument)
        {
            ITimeSignature timeSignature = AudioSynchronizationChannel.GetEvent<RequestTimeSigOnChannel>().Publish();
            ITrack track = AudioSynchronizationChannel.GetEvent<RequestTrackOnChannel>().Publish();

            // The old beats subscription is dropped before the buffer is replaced and disposed, so
            // changes stop reaching the old buffer.
            if (_bufferSubscriptionToken != null)
                AudioSynchronizationChannel.GetEvent<BeatsChangedEvent>().Unsubscribe(_bufferSubscriptionToken);
            Buffer = new Aude.Playback.TrackBuffer(new Aude.Framework.Player.InstrumentReader(track, instrument, timeSignature));
            _bufferSubscriptionToken = AudioSynchronizationChannel.GetEvent<BeatsChangedEvent>().Subscribe(queueChangedBeats, false);
        }

        private void queueChangedBeats(IEnumerable<ulong> beats)
        {
            // Beats that arrive before the first instrument change are dropped.
            if (Buffer == null) return;

            foreach (var beat in beats)
                Buffer.Queue(beat);
        }
    }
}
