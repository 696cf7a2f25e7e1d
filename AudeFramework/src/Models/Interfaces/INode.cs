namespace Aude.Framework.Models.Interfaces
{
    using System.Collections.Generic;
    using Aude.Framework.Enums;

    /// <summary>
    /// A node within an instrument tree
    /// </summary>
    public interface INode : ICopiable<INode>
    {
        /// <summary>
        /// Gets or sets the node's parent
        /// </summary>
        INode Parent { get; set; }

        /// <summary>
        /// Gets or sets the node's children
        /// </summary>
        IReadOnlyList<INode> Children { get; set; }

        /// <summary>
        /// Gets or sets the node's X value for visual representation purposes
        /// </summary>
        double VisualX { get; set; }

        /// <summary>
        /// Gets or sets the node's Y value for visual representation purposes
        /// </summary>
        double VisualY { get; set; }

        /// <summary>
        /// Adds a child node
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        INode Add(params INode[] nodes);

        /// <summary>
        /// Removes a child node
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        INode Remove(INode node);

        /// <summary>
        /// Invokes the node to produce a data sample
        /// </summary>
        /// <param name="note"></param>
        /// <param name="time"></param>
        /// <param name="sample"></param>
        /// <returns></returns>
        float Invoke(IReadOnlyNote note, ITimeSignature time, ulong sample);
    }
}
