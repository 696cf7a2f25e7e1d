namespace Aude.Framework.Models.Implementations
{
    using System;
    using Aude.Framework.Enums;
    using Aude.Framework.Models.Interfaces;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// An implementation of IInstrument
    /// </summary>
    public class Instrument : IInstrument
    {
        /// <summary>
        /// The instrument's name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The instrument's id
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The base node for the instrument
        /// </summary>
        public INode Root { get; set; }
        
        /// <inheritdoc/>
        public IInstrument DeepCopy()
        {
            // Root is deep-copied so edits to the copy's node tree leave this instrument
            // unchanged. Id is not set, so the copy holds Guid.Empty, and a null Root throws here.
            return new Instrument() { Name = this.Name, Root = this.Root.DeepCopy() };
        }
    }
}
