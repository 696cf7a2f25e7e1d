// Stands in for Prism's BindableBase (Prism.Mvvm), which the package registry does not serve:
// only the members Aude calls.
namespace Prism.Mvvm
{
    using System.ComponentModel;

    /// <summary>
    /// A base for view models that raise <see cref="INotifyPropertyChanged.PropertyChanged"/>.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        /// <inheritdoc/>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
