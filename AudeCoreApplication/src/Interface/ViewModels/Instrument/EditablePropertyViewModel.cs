namespace Aude.CoreApplication.Interface.ViewModels.Instrument
{
    using System;
    using Prism.Events;

    /// <summary>
    /// A view model representing a property with a label + a text box bound to the specified property.
    /// </summary>
    public class EditablePropertyViewModel : ViewModel
    {
        /// <summary>
        /// Text shown as the label next to the edit box.
        /// </summary>
        private string _name;

        /// <summary>
        /// Gets or sets the displayed name of the property.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                this.OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Creates a new <see cref="EditablePropertyViewModel"/>.
        /// </summary>
        /// <param name="events">Prism Event Aggregator.</param>
        public EditablePropertyViewModel(IEventAggregator events) : base(events)
        {
        }
    }

    /// <summary>
    /// A view model representing a property with a label + a text box bound to the specified property.
    /// </summary>
    /// <typeparam name="T">The type of the property.</typeparam>
    public class EditablePropertyViewModel<T> : EditablePropertyViewModel
    {
        /// <summary>
        /// Holds the text exactly as last typed, even when it could not be converted.
        /// </summary>
        private string _value;
        private bool _lastSetSuccess = true;
        /// <summary>
        /// Forces the first read to come from Get, which also fills _value for later reads.
        /// </summary>
        private bool _firstGet = true;

        /// <summary>
        /// Gets or sets the value of the property.
        /// </summary>
        public string Value
        {
            get
            {
                if (_firstGet)
                {
                    _firstGet = false;
                    // Only the first read consults Get; later changes of the target property are
                    // not reflected.
                    return _value = ConvertFrom(Get());
                }

                return _value;
            }

            set
            {
                // Stored before conversion so an invalid entry stays visible for correction
                // instead of being reverted.
                _value = value;
                T convertedValue = ConvertTo(value, out _lastSetSuccess);
                
                // A failed conversion neither updates the target nor raises a change, so the bound
                // text keeps the user's input.
                if (_lastSetSuccess)
                {
                    Set(convertedValue);
                    OnPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Gets or sets the function to set value of the target property
        /// </summary>
        public Action<T> Set { get; set; }

        /// <summary>
        /// Gets or sets the function to get the value of the target property
        /// </summary>
        public Func<T> Get { get; set; }

        /// <summary>
        /// Gets or sets the function to convert the target value to the BindableValue
        /// </summary>
        public Func<T, string> ConvertFrom { get; set; } = value => value.ToString();

        /// <summary>
        /// A func that extracts a value of T out of a string with the assistance of an out value to let the WPF
        /// know if it was successful.
        /// </summary>
        /// <typeparam name="TData">The type of the Data to extract.</typeparam>
        /// <typeparam name="TSuccess">The type of the success indicator bool.</typeparam>
        /// <typeparam name="TResult">The type of the return type.(T)</typeparam>
        /// <param name="data">The data to extract from.</param>
        /// <param name="success">Was the conversion successful?</param>
        /// <returns>A typical type bound to the view model.</returns>
        public delegate TResult ConvertDelegate<TData, TSuccess, TResult>(TData data, out TSuccess success);

        /// <summary>
        /// Gets or sets the function to convert the Bindable value to the target value
        /// </summary>
        public ConvertDelegate<string, bool, T> ConvertTo { get; set; }

        /// <summary>
        /// Creates a new <see cref="EditablePropertyViewModel{T}"/>.
        /// </summary>
        /// <param name="events">Prism Event Aggregator.</param>
        public EditablePropertyViewModel(IEventAggregator events) : base(events)
        {
        }
    }
}
