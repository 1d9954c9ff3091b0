using System.ComponentModel;

namespace FeatureGenerics
{
    /// <summary>
    /// Base of the view models that WPF views bind to: tells the view which property changed.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
