/*
 * Builds the editable-property list for a node. It takes the model from NodeViewModel.Save and
 * reflects over its public instance properties marked with EditablePropertyAttribute. Each float
 * or int property gets a typed view model: ConvertTo parses and range-checks text, Set writes
 * through a delegate bound to that model object and then asks the node's editor to publish an
 * instrument change, and Get reads the value back. Properties of other types are skipped, and
 * LoadProperties appends to the list without clearing it.
 */
using Aude.Framework.Metadata;
using Aude.Framework.Models.Interfaces;
using Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace Aude.CoreApplication.Interface.ViewModels.Instrument
{
    public class PropertiesPanelViewModel : ViewModel
    {
        private ObservableCollection<EditablePropertyViewModel> _editableProperties = new ObservableCollection<EditablePropertyViewModel>();
        public ObservableCollection<EditablePropertyViewModel> EditableProperties
        {
            get { return _editableProperties; }
            set
            {
                _editableProperties = value;
                OnPropertyChanged(nameof(EditableProperties));
            }
        }

        public PropertiesPanelViewModel(IEventAggregator events) : base(events)
        { }

        public void LoadProperties(NodeViewModel nodeVm)
        {
            INode node = nodeVm.Save();

            foreach(var prop in node.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetCustomAttribute<EditablePropertyAttribute>() != null))
            {
                Type pt = prop.PropertyType;
                EditablePropertyViewModel vm = null;

                if (pt == typeof(float))
                {
                    // A float property without EditableScalarAttribute leaves attribute null, so
                    // ConvertTo throws when it is called.
                    var attribute = prop.GetCustomAttribute<EditableScalarAttribute>();
                    var create = App.ViewModels.CreateNew<EditablePropertyViewModel<float>>();
                    create.ConvertTo = (string value, out bool success) =>
                    {
                        float toSet;
                        var parse = float.TryParse(value, out toSet);

                        // Both bounds are inclusive. Example: with Min 0 and Max 1, "1.5" parses
                        // but success is false, and "abc" gives 0 with success false. The parsed
                        // value is returned either way, so the caller must check success.
                        success = parse && (toSet >= attribute.Min && toSet <= attribute.Max);
                        return toSet;
                    };

                    // The delegate is bound to this node object and needs a public setter. Without
                    // one, GetSetMethod returns null and this line throws.
                    var setter = (Action<float>)prop.GetSetMethod().CreateDelegate(typeof(Action<float>), node);
                    create.Set = val =>
                    {
                        setter(val);
                        // With no Editor, the value is still written but no change is published.
                        nodeVm.Editor?.PublishInstrumentChange();
                    };

                    create.Get = (Func<float>)prop.GetGetMethod().CreateDelegate(typeof(Func<float>), node);

                    vm = create;
                }
                else if (pt == typeof(int))
                {
                    // int properties use EditableQuantifierAttribute with the same inclusive range
                    // check.
                    var attribute = prop.GetCustomAttribute<EditableQuantifierAttribute>();
                    var create = App.ViewModels.CreateNew<EditablePropertyViewModel<int>>();
                    create.ConvertTo = (string value, out bool success) =>
                    {
                        int toSet;
                        var parse = int.TryParse(value, out toSet);

                        success = parse && (toSet >= attribute.Min && toSet <= attribute.Max);
                        return toSet;
                    };

                    var setter = (Action<int>)prop.GetSetMethod().CreateDelegate(typeof(Action<int>), node);
                    create.Set = val =>
                    {
                        setter(val);
                        nodeVm.Editor?.PublishInstrumentChange();
                    };

                    create.Get = (Func<int>)prop.GetGetMethod().CreateDelegate(typeof(Func<int>), node);

                    vm = create;
                }
                else
                    continue;

                vm.Name = prop.Name;
                EditableProperties.Add(vm);
            }
        }
    }
}
