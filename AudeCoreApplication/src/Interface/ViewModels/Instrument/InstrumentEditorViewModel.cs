namespace Aude.CoreApplication.Interface.ViewModels.Instrument
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using Framework.Metadata;
    using Framework.Models.Implementations;
    using Framework.Models.Interfaces;
    using Interface.Interfaces;
    using Interface.ViewModels.Track;
    using Prism.Commands;
    using Prism.Events;
    using Events;

    /// <summary>
    /// A ViewModel that manages the state of an <see cref="IInstrument"/>.
    /// </summary>
    public class InstrumentEditorViewModel : ViewModel, IPersistable<IInstrument>, IAudioPipelineElement
    {
        private Guid _id;
        private ObservableCollection<string> _availableNodes = new ObservableCollection<string>();
        private ObservableCollection<NodeViewModel> _nodes = new ObservableCollection<NodeViewModel>();
        private NodeViewModel _selectedNode;
        private PropertiesPanelViewModel _properties;
        private ObservableCollection<NodePairViewModel> _lines = new ObservableCollection<NodePairViewModel>();
        private TrackEditorViewModel _track;

        /// <summary>
        /// Starting offsets, both inside the range 0 down to -1800 plus the limit that the Left and
        /// Top setters accept.
        /// </summary>
        private float _left = -300;
        private float _top = -300;

        private IEventAggregator _audioSynchronizationAggregator;

        private Action<IInstrument> _instrumentChanged;

        /// <summary>
        /// Gets or sets the <see cref="IInstrument"/>'s unique identifier.
        /// </summary>
        public Guid Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Gets or sets a collection of nodes that can be created for this instrument.
        /// </summary>
        public ObservableCollection<string> AvailableNodes
        {
            get { return _availableNodes; }
            set
            {
                _availableNodes = value;
                OnPropertyChanged("AvailableNodes");
            }
        }
        
        /// <summary>
        /// Gets or sets the collection of currently active <see cref="NodeViewModel"/>.
        /// </summary>
        public ObservableCollection<NodeViewModel> Nodes
        {
            get { return _nodes; }
            set
            {
                _nodes = value;
                OnPropertyChanged("Nodes");
                AudioSynchronizationChannel?.GetEvent<InstrumentChangedEvent>().Publish(this.Save());
            }
        }

        /// <summary>
        /// Gets or sets the currently selected <see cref="NodeViewModel"/>
        /// </summary>
        public NodeViewModel SelectedNode
        {
            get
            {
                return _selectedNode;
            }
            set
            {
                if (_selectedNode != null)
                {
                    _selectedNode.IsSelected = false;
                }

                _selectedNode = value;

                if (value != null)
                {
                    DrawWaveform?.Invoke(value.Save());
                    Properties = App.ViewModels.CreateNew<PropertiesPanelViewModel>();
                    Properties.LoadProperties(value);
                }

                OnPropertyChanged("SelectedNode");
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="Aude.CoreApplication.Interface.ViewModels.Instrument.PropertiesPanelViewModel"/>.
        /// </summary>
        public PropertiesPanelViewModel Properties
        {
            get { return _properties; }
            set
            {
                _properties = value;
                OnPropertyChanged("Properties");
            }
        }

        /// <summary>
        /// Gets or sets a collection of lines connecting <see cref="NodeViewModel"/>.
        /// </summary>
        public ObservableCollection<NodePairViewModel> Lines
        {
            get
            {
                return _lines;
            }

            set
            {
                _lines = value;
                OnPropertyChanged("Lines");
            }
        }

        /// <summary>
        /// Gets or Sets an event handler to inform a parent view of this instrument being changed.
        /// </summary>
        public Action<IInstrument> InstrumentChanged
        {
            get { return _instrumentChanged; }
            set
            {
                _instrumentChanged = value;
                OnPropertyChanged("InstrumentChanged");
            }
        }

        /// <summary>
        /// Function to recreate and draw a waveform from an <see cref="INode"/> leaf node
        /// </summary>
        public Action<INode> DrawWaveform { get; set; }

        /// <summary>
        /// Gets or sets the horizontal offset to center the node graph.
        /// </summary>
        public float Left
        {
            get { return _left; }
            set
            {
                // Out-of-range values are ignored, not clamped; e.g. with widthLimit 600 only
                // -1200 to 0 is accepted.
                if (value > 0 || value < -1800 + widthLimit )
                {
                    return;
                }

                _left = value;
                OnPropertyChanged("Left");
            }
        }

        /// <summary>
        /// Gets or sets the vertical offset to center the Node graph.
        /// </summary>
        public float Top
        {
            get { return _top; }
            set
            {
                if (value > 0 || value < -1800 + heightLimit)
                {
                    return;
                }

                _top = value;
                OnPropertyChanged("Top");
            }
        }
        
        /// <summary>
        /// Set outside this class; a larger limit narrows how far the graph can be panned.
        /// </summary>
        internal float widthLimit;
        internal float heightLimit;

        /// <summary>
        /// Updates the collection of <see cref="Lines"/> from the Collection of <see cref="Nodes"/>.
        /// </summary>
        private IEnumerable<NodePairViewModel> generateLinesEnumerable()
        {
            // A node is pushed to Nodes at most once, so the set here skips nothing; each node
            // with a parent yields one line to that parent.
            var visited = new HashSet<NodeViewModel>();
            foreach (NodeViewModel node in Nodes)
            {
                if (!visited.Contains(node) && node.Parent != null)
                {
                    visited.Add(node);
                    var line = App.ViewModels.CreateNew<NodePairViewModel>();
                    line.Item1 = node;
                    line.Item2 = node.Parent;
                    yield return line;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Select Command.
        /// </summary>
        public ICommand SelectCommand { get; set; }

        /// <summary>
        /// Gets or sets the StartPlayback Command.
        /// </summary>
        public ICommand StartPlaybackCommand { get; set; }

        /// <summary>
        /// Kept separately so CenterOnRoot can reach the root, and Load replaces it with the loaded
        /// root.
        /// </summary>
        private NodeViewModel _rootNode;

        /// <summary>
        /// Creats a new <see cref="InstrumentEditorViewModel"/>.
        /// </summary>
        /// <param name="events">Prism Event Aggregator.</param>
        public InstrumentEditorViewModel(IEventAggregator events) : base(events)
        {

            // Load up the nodes in Aude.CoreNodeLibrary.
            this.AddAssembly(typeof(Aude.CoreNodeLibrary.SinewaveNode).Assembly);

            // Create a Root node at a fixed position.
            _rootNode = App.ViewModels.CreateNew<NodeViewModel>();
            _rootNode.Name = "Root";
            _rootNode.Node = new RootNode();
            _rootNode.Editor = this;
            // Before Editor is set, so the Editor setter's NearestNode call sees an anchored node
            // and gives the root no parent.
            _rootNode.Left = 900;
            _rootNode.Top = 900;
            // Anchored is still false when Editor is set above, so NearestNode scans Nodes, which
            // is empty here, and the root stays parentless.
            _rootNode.Anchored = true;
            Nodes.Add(_rootNode);

            this.StartPlaybackCommand = new DelegateCommand(() => 
            {
                events.GetEvent<StartPlaybackEvent>().Publish();
            });
        }

        internal IDictionary<string, Type> nodeTypes = new Dictionary<string, Type>();

        /// <summary>
        /// Adds a new assembly of <see cref="INode"/>'s to the core of Aude.
        /// </summary>
        /// <param name="assembly">Assembly containing classes that implement <see cref="INode"/></param>
        public void AddAssembly(Assembly assembly)
        {
            // Only direct subclasses of Node are registered; deeper subclasses are skipped.
            foreach (Type type in from type in assembly.GetTypes()
                where type.BaseType == typeof(Node)
                select type)
            {
                // The NameAttribute name, when present, is both the displayed name and the key in
                // nodeTypes.
                string name = type.GetCustomAttributes<NameAttribute>().FirstOrDefault()?.Name ?? type.Name;
                
                this.AvailableNodes.Add(name);
                // Dictionary.Add throws on a duplicate name, so two node types with the same
                // display name cannot both be loaded.
                this.nodeTypes.Add(name, type);
            }
        }

        /// <summary>
        /// Event Handler called to remove a node and reconnect its descendants to its parent.
        /// </summary>
        /// <param name="node">Node that's parent will reconnect its descendants.</param>
        public void Remove(NodeViewModel node)
        {
            // The anchored root can never be removed, so every instrument keeps a root.
            if (node.Anchored)
            {
                return;
            }

            // Descendants of node, reassign to node.Parent
            foreach (NodeViewModel child in node.Children.ToList())
            {
                child.Parent = node.Parent;
            }
            
            // Detaching before removal also drops the node from its parent's Children, so Save no
            // longer serializes it.
            node.Parent = null;

            Nodes.Remove(node);
            UpdateGraph();
            PublishInstrumentChange();
        }

        /// <summary>
        /// Loads an <see cref="IInstrument"/> into the model.
        /// </summary>
        /// <param name="source">An <see cref="Framework.Models.Interfaces.IInstrument"/>. model to load.</param>
        public void Load(IInstrument source)
        {
            // Copy the unique ID from the instrument, this helps us keep track of instruments over multiple views.
            this.Id = source.Id;

            // Clear the nodes in this instrument and set SelectedNode to null.
            // It's important to clear the list before loading the Nodes from the source.
            Nodes.Clear();
            // Clears the selection so no removed node stays selected; the old selection is only
            // flagged unselected.
            SelectedNode = null;

            // Load all the nodes from the model.
            _rootNode = LoadNodes(source.Root);

            // Add it back, since we cleared out all the nodes above.
            this.Nodes.Add(_rootNode);
        }

        /// <summary>
        /// Loads an <see cref="INode"/> into a <see cref="NodeViewModel"/>.
        /// </summary>
        /// <param name="node">The <see cref="INode"/> that acts as a data source for <see cref="NodeViewModel"/>.
        /// </param>
        /// <returns>A <see cref="NodeViewModel"/> with properties that match the members of <see cref="INode"/>.
        /// </returns>
        private NodeViewModel LoadNodes(INode node)
        {
            NodeViewModel model = App.ViewModels.CreateNew<NodeViewModel>();
            // Editor is set before Load, so NearestNode runs on default coordinates; the loop
            // below then sets the real parent.
            model.Editor = this;
            model.Load(node);

            foreach (var newNode in node.Children.Select(LoadNodes))
            {
                // Parent is set only after the whole subtree is built, so the loaded hierarchy is
                // kept regardless of distances.
                newNode.Parent = model;
                this.Nodes.Add(newNode);
            }

            return model;
        }

        /// <summary>
        /// Updates graphical rendering of lines from the collection of <see cref="NodeViewModel"/> in <see cref="InstrumentEditorView"/>.
        /// </summary>
        public void UpdateGraph()
        {
            // Rebuilt from scratch on every call, and it runs on each node move, reparent and
            // removal.
            Lines.Clear();
            
            foreach (var line in generateLinesEnumerable())
            {
                Lines.Add(line);
            }
        }

        /// <summary>
        /// Publish an instrument Change event.
        /// </summary>
        public void PublishInstrumentChange()
        {
            // A waveform is redrawn only when a node is selected; the instrument change is
            // published either way.
            if(SelectedNode != null)
            {
                var node = SelectedNode.Save();
                
                // Our current node is the one you are waveforming
                DrawWaveform?.Invoke(node);
            }
            

            // Publish the change with only the root.
            AudioSynchronizationChannel?.GetEvent<InstrumentChangedEvent>().Publish(this.Save());
        }

        /// <summary>
        /// Saves the state of this ViewModel to a <see cref="IInstrument"/> model.
        /// </summary>
        /// <returns>A <see cref="IInstrument"/> model from the state of this ViewModel.</returns>
        public IInstrument Save()
        {
            // Ignore nonroot nodes, they are children of the Root node and will be serialized anyway.
            // Proceed to serialize the root node.
            // Instrument only needs a root node and an unique identifier.
            return new Instrument
            {
                Root = this.Nodes.Single(node => node.Node is RootNode).Save().DeepCopy(),
                Id = this.Id,
            };
        }

        /// <summary>
        /// Gets or sets the PrismEventAggregator associated with this instrument.
        /// We can't use the usual DI here, since this.EventChannel is already taken by an InteractionRequest.
        /// </summary>
        public IEventAggregator AudioSynchronizationChannel
        {
            get { return this._audioSynchronizationAggregator; }
            // Setting a channel registers Save as its instrument provider, and a null value
            // throws, so this must be a real aggregator.
            set
            {
                this._audioSynchronizationAggregator = value;
                _audioSynchronizationAggregator.GetEvent<RequestInstrumentOnChannel>().Provide(this.Save);
            }
        }
        
        /// <summary>
        /// The offsets pass through the Left and Top range checks, so with the root at 900 the view
        /// moves to -450 only when -450 is within range.
        /// </summary>
        public void CenterOnRoot()
        {
            Left = -this._rootNode.Left / 2f;
            Top = -this._rootNode.Top / 2f;
        }
        
        /// <summary>
        /// A root node of an instrument.
        /// </summary>
        public class RootNode : Node
        {
            /// <summary>
            /// Returns a deep copy of a node
            /// </summary>
            /// <returns>A deep copy of a node</returns>
            public override INode DeepCopy()
            {
                return this.CopyBase(new RootNode());
            }
        }
    }
}
