namespace Aude.Framework.Models.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// A high-level interface which represents a project
    /// </summary>
    public interface IProject
    {
        /// <summary>
        /// Gets or sets all tracks within the project
        /// </summary>
        IList<ITrack> Tracks { get; set; }

        /// <summary>
        /// Gets or sets all instruments within the project
        /// </summary>
        IList<IInstrument> Instruments { get; set; }

        /// <summary>
        /// One time signature is shared by all tracks. InstrumentReader takes it to convert beats
        /// to samples.
        /// </summary>
        ITimeSignature TimeSignature { get; set; }
        
    }
}
