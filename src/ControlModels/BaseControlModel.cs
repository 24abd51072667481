/*
 * Gives control models change notification: subclasses call OnPropertyChanged with a property's
 * name so bound views refresh.
 */
using System.ComponentModel;

namespace QuasaNex.Mobile.ControlModels
{
    public class BaseControlModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
