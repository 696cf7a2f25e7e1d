namespace Aude.Framework.Models.Implementations
{
    using System.Collections.Generic;
    using Aude.Framework.Models.Interfaces;

    /// <summary>
    /// An implementation of IProject
    /// </summary>
    public class Project : IProject
    {
        /// <inheritdoc/>
        public IList<ITrack> Tracks { get; set; }

        /// <inheritdoc/>
        public IList<IInstrument> Instruments { get; set; }

        /// <inheritdoc/>
        public ITimeSignature TimeSignature { get; set; }
    }
}
