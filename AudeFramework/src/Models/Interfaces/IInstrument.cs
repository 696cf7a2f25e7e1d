namespace Aude.Framework.Models.Interfaces
{
    using System;
    using Aude.Framework.Enums;

    /// <summary>
    /// A musical instrument
    /// </summary>
    public interface IInstrument : ICopiable<IInstrument>
    {
        /// <summary>
        /// Gets or sets the instrument's id
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the root node for the instrument
        /// </summary>
        INode Root { get; set; }

    }
}
