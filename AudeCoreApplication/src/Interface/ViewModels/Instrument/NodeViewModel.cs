namespace Aude.CoreApplication.Interface.ViewModels.Instrument
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using Framework.Metadata;
    using Framework.Models.Implementations;
    using Framework.Models.Interfaces;
    using Interface.Interfaces;
    using Prism.Events;

    /// <summary>
    /// ViewModel the state of an <see cref="INode"/>.
    /// </summary>
    public class NodeViewModel : ViewModel, IPersistable<INode>
    {
        private INode _node;
        private bool _isSelected;
        private string _name;
        private NodeViewModel _parent;
        private InstrumentEditorViewModel _editor;
        private ObservableCollection<EditablePropertyViewModel> _propertiesCollection;

        private float _left;
        private float _top;

        /// <summary>
        /// Gets or sets the underlying <see cref="INode"/> model.
        /// </summary>
        public INode Node
        {
            get { return _node; }
            set
            {
                _node = value;
                OnPropertyChanged("Node");
            }
        }

        /// <summary>
        /// Gets or Sets a value indicating whether the model's <see cref="INode"/> is currently selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value;
                
                // Set SelectedNode to this node on the parent InstrumentEditorViewModel.
                if (value && this.Editor is object)
                {
                    this.Editor.SelectedNode = this;
                }
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Gets or sets the name of the model's Node.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets the parent <see cref="INode"/>.
        /// </summary>
        public NodeViewModel Parent
        {
            get
            {
                return _parent;
            }

            set
            {
                // Don't need to do anything if they remain the same.
                if (_parent == value)
                {
                    return;
                }

                // This node isn't a child of the parent anymore.
                _parent?.Children.Remove(this);
                
                // Unless it's a new parent, this node is a child.
                value?.Children.Add(this);

                // Change the parent.
                _parent = value;
                
                // Redraw the graph.
                Editor?.UpdateGraph();
                // Every reparent publishes an instrument change, including each step of a Load or
                // Remove.
                Editor?.PublishInstrumentChange();
                OnPropertyChanged("Parent");
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="InstrumentEditorViewModel"/> associated with this model.
        /// </summary>
        public InstrumentEditorViewModel Editor
        {
            get
            {
                return _editor;
            }

            set
            {
                _editor = value;
                // Setting Editor attaches the node to the nearest eligible node automatically, so
                // Left and Top should be set first.
                Parent = NearestNode();
            }
        }

        /// <summary>
        /// Gets or sets a collection view models representing the editable properties of a node.
        /// </summary>
        public ObservableCollection<EditablePropertyViewModel> PropertiesCollection
        {
            get
            {
                return _propertiesCollection;
            }

            set
            {
                _propertiesCollection = value;
                this.OnPropertyChanged("PropertiesCollection");
            }
        }

        /// <summary>
        /// Gets or sets the horizontal position of the node graph.
        /// </summary>
        public float Left
        {
            get { return _left; }
            set
            {
                _left = value;
                this.OnPropertyChanged("Left");
                // Each move redraws all lines of the editor.
                Editor?.UpdateGraph();
            }
        }

        /// <summary>
        /// Gets or sets the vertical Position of the node graph.
        /// </summary>
        public float Top
        {
            get { return _top;}
            set
            {
                _top = value;
                this.OnPropertyChanged("Top");
                Editor?.UpdateGraph();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the NodeViewModel is anchored to the Editor - Can not be removed.
        /// </summary>
        public bool Anchored { get; set; }

        /// <summary>
        /// Gets the nearest node in the Editors' collection of  Nodes.
        /// </summary>
        /// <returns>The Closest node to this one.</returns>
        public NodeViewModel NearestNode()
        {
            if (Anchored)
            {
                // Anchored nodes are never given a parent automatically.
                return null;
            }

            NodeViewModel closestNode = null;

            // Only nodes closer than 350 units qualify; e.g. a node 300 units right and 200 down
            // is about 361 away and is not picked.
            double distance = 350;
            foreach (NodeViewModel node in Editor.Nodes)
            {
                
                // Descendants are excluded so attaching cannot create a cycle in the tree.
                if (node != this && !HasChild(node))
                {
                    float dx = node.Left - Left;
                    float dy = node.Top - Top;
                    double dist = Math.Sqrt(dx*dx + dy*dy);
                    if (dist < distance)
                    {
                        distance = dist;
                        closestNode = node;
                    }
                }
            }

            return closestNode;
        }

        /// <summary>
        /// Check if a node is related to this node as a parent to child.
        /// </summary>
        /// <param name="node">Target node to check against.</param>
        /// <returns>True if the target is a descendant of this node</returns>
        private bool HasChild(NodeViewModel node)
        {
            // Walks the whole subtree recursively, so cost grows with its size.
            if (!Children.Any())
            {
                return false;
            }

            // Check the direct children first.
            if (Children.Contains(node))
            {
                return true;
            }

            foreach (NodeViewModel child in Children)
            {
                if (child.HasChild(node))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets or sets a collection of child nodes.
        /// </summary>
        public IList<NodeViewModel> Children { get; set; } = new List<NodeViewModel>();

        /// <summary>
        /// Creats a new <see cref="NodeViewModel"/>.
        /// </summary>
        /// <param name="events">Prism Event Aggregator.</param>
        public NodeViewModel(IEventAggregator events) :base(events)
        {
        }

        /// <summary>
        /// Loads the state of a <see cref="INode"/> model into the ViewModel
        /// </summary>
        /// <param name="source">The <see cref="INode"/> Model data source.</param>
        public void Load(INode source)
        {
            Left = (float)source.VisualX;
            Top = (float)source.VisualY;
            // Works on a copy so edits here do not change the loaded model.
            Node = source.DeepCopy();
            Name = source.GetType().GetCustomAttribute<NameAttribute>()?.Name ?? source.GetType().Name;
            // Root status comes from the node's type, so a reloaded root stays anchored.
            Anchored = source is InstrumentEditorViewModel.RootNode;
        }

        /// <summary>
        /// Save the state of this ViewModel to a <see cref="INode"/> model.
        /// </summary>
        /// <returns>A <see cref="INode"/> model from the state of this ViewModel.</returns>
        public INode Save()
        {
            // Set all children.
            Node.Children = new List<INode>();
            foreach (NodeViewModel child in this.Children)
            {
                if (child == this)
                {
                    continue;
                }

                // Each child's Parent is linked back to this Node.
                var childNode = child.Save();
                if (childNode != null)
                {
                    childNode.Parent = Node;
                }
            }

            // Set visual X/Y
            Node.VisualX = this.Left;
            Node.VisualY = this.Top;

            return Node;
        }
    }
}
