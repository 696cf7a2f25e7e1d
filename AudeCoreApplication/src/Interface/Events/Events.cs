/*
 * Declares the Prism event types that view models exchange through event aggregators. PubSubEvent
 * types carry notifications with payloads such as ids, notes, beats or projects, and any number of
 * subscribers can receive them. RequestEvent types ask a question instead, and the single function
 * registered with Provide answers it synchronously and returns the answer to the publisher.
 */
using Aude.CoreApplication.Interface.Events.Extensions;
using Aude.CoreApplication.Interface.ViewModels;
using Aude.Framework.Models.Interfaces;
using Prism.Events;
using System;
using System.Collections.Generic;

namespace Aude.CoreApplication.Interface.Events
{
    public class ApplicationShutdownEvent : PubSubEvent { }

    public class BeatsChangedEvent : PubSubEvent<IEnumerable<ulong>> { }

    public class InstrumentChangedEvent : PubSubEvent<IInstrument> { }

    public class InstrumentRequestByIdEvent : RequestEvent<Guid, IInstrument>{}

    public class InstrumentSelectedEvent : PubSubEvent<Guid> { }

    public class InstrumentCreatedEvent : PubSubEvent<Guid> { }

    public class InstrumentRemovedEvent : PubSubEvent<Guid> { }

    /// <summary>
    /// Carries both the old and the new note, so a receiver can find the stored note by its old
    /// value before replacing it.
    /// </summary>
    public class NoteChangedEvent : PubSubEvent<ValueChangedPayload<Framework.Models.Interfaces.INote>> { }

    public class NoteRemovedEvent : PubSubEvent<INote> { }

    public class NoteAddedEvent : PubSubEvent<Framework.Models.Interfaces.INote> { }

    public class LoadProjectEvent : PubSubEvent<IProject> { }

    public class NewProjectEvent : PubSubEvent { }

    public class NewProjectIfNoneEvent : PubSubEvent { }

    public class RequestProject : RequestEvent<ProjectViewModel> { }

    public class RequestInstrumentOnChannel : RequestEvent<Framework.Models.Interfaces.IInstrument> { }

    /// <summary>
    /// Published on an audio synchronization aggregator rather than the application one, so each
    /// pipeline answers with its own time signature and track.
    /// </summary>
    public class RequestTimeSigOnChannel : RequestEvent<Framework.Models.Interfaces.ITimeSignature> { }

    public class RequestTrackOnChannel : RequestEvent<Framework.Models.Interfaces.ITrack> { }

    public class RequestTrackBufferOnChannel : RequestEvent<Aude.Playback.TrackBuffer> { }

    public class StartPlaybackEvent : PubSubEvent { }

    public class StopPlaybackEvent : PubSubEvent { }

    public class ViewSelectedEvent : PubSubEvent<string> { }
}
