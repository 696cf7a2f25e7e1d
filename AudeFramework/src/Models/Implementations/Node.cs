namespace Aude.Framework.Models.Implementations
{
    using System.Collections.Generic;
    using System.Linq;
    using Aude.Framework.Enums;
    using Aude.Framework.Models.Interfaces;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// A node
    /// </summary>
    public abstract class Node : INode
    {
        /// <summary>
        /// Backing field for Children
        /// </summary>
        internal IList<INode> _children = new List<INode>();

        /// <summary>
        /// Backing field for parent
        /// </summary>
        private INode _parent = null;

        /// <summary>
        /// The node's children
        /// </summary>
        public IReadOnlyList<INode> Children
        {
            // The cast holds while the backing field is a List<INode>, which implements
            // IReadOnlyList.
            get => (IReadOnlyList<INode>)this._children;
            set
            {
                // A value assigned here must also implement IList<INode>, or the cast throws
                // InvalidCastException.
                this._children = (IList<INode>)value;
            }
        }

        /// <summary>
        /// Gets the node's visual X coordinate
        /// </summary>
        public double VisualX { get; set; }

        /// <summary>
        /// Gets the node's visual Y coordinate
        /// </summary>
        public double VisualY { get; set; }

        /// <summary>
        /// Gets the node's parent
        /// </summary>
        public INode Parent
        {
            get
            {
                return this._parent;
            }
            set
            {
                // don't allow horrible circular stuff
                for (INode parent = value; parent != null; parent = parent.Parent)
                {
                    // Setting the node itself or one of its descendants as parent is silently
                    // ignored, which keeps the tree acyclic.
                    if (parent == this) return;
                }

                // remove from the old parent
                this._parent?.Remove(this);

                // add to the new parent
                value?.Add(this);

                // Assigned after the moves. Add and Remove only touch child lists, so this field
                // is the only upward link.
                this._parent = value;
            }
        }

        /// <summary>
        /// Creates a deep copy of the node
        /// </summary>
        public abstract INode DeepCopy();

        /// <summary>
        /// Adds a child node
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        public INode Add(params INode[] nodes)
        {
            foreach (INode node in nodes)
            {
                // Duplicates are not checked; a node added twice is invoked twice and counts twice
                // in the sum.
                this._children.Add(node);
            }
            return this;
        }

        /// <summary>
        /// Removes a child node
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public INode Remove(INode node)
        {
            // Only the first occurrence is removed; a node that is not a child is ignored.
            this._children.Remove(node);
            return this;
        }

        /// <summary>
        /// Generates samples for the given note and node
        /// </summary>
        /// <param name="note"></param>
        /// <param name="sample"></param>
        /// <returns></returns>
        public virtual float Invoke(IReadOnlyNote note, ITimeSignature time, ulong sample)
        {
            // The default output is the sum of the children's outputs, so a node with no children
            // returns 0.
            return InvokeDescendants(note, time, sample);
        }

        /// <summary>
        /// Invokes all child nodes and returns the aggregate
        /// </summary>
        /// <param name="note"></param>
        /// <param name="time"></param>
        /// <param name="sample"></param>
        /// <returns></returns>
        private float InvokeDescendants(IReadOnlyNote note, ITimeSignature time, ulong sample)
        {
            return this.Children.Select(node => node.Invoke(note, time, sample)).Aggregate(0f, (aggregate, next) => aggregate + next);
        }

        /// <summary>
        /// Copies node parameters from one node to another
        /// </summary>
        /// <param name="newNode"></param>
        /// <returns></returns>
        public INode CopyBase(Node newNode)
        {
            // Children are deep-copied and attached through Parent, so each copy links back to
            // the new node.
            foreach (INode child in Children)
            {
                child.DeepCopy().Parent = newNode;
            }
            newNode.VisualX = VisualX;
            newNode.VisualY = VisualY;
            return newNode;
        }
    }
}
