/*
 * A base class for raising PropertyChanged for a named property. Nothing is raised while no
 * handler is attached.
 */
using System.ComponentModel;

namespace TELVAREN.WPF.Controls.Composition
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
