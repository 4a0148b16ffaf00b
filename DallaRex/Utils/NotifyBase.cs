/*
 * Implements INotifyPropertyChanged: OnPropertyChanged raises the event under the caller's member
 * name, and SetProperty stores a new value only when it differs.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DallaRex.Utils
{
    class NotifyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public static bool SetProperty<T>(ref T current, T value, [CallerMemberName] string propertyName = null)
        {
            // Equals treats two nulls as equal, so null to null returns false.
            if (Equals(current, value)) return false;

            current = value;
            
            return true;
        }
    }
}
