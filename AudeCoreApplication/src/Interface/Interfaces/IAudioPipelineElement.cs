/*
 * Marks a view model that joins an audio pipeline through a shared event aggregator.
 */
using Prism.Events;

namespace Aude.CoreApplication.Interface.Interfaces
{
    public interface IAudioPipelineElement
    {
        IEventAggregator AudioSynchronizationChannel { get; set; }
    }
}
