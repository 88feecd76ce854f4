using System.Collections.Generic;
using System.ComponentModel;

namespace DevExpress.Maui.DataGrid.Internal {
    /// <summary>
    /// Base of the grid's binding contexts (row, group row, cell and swipe item data).
    /// </summary>
    public abstract class NotificationObject : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Stores the value and notifies only when it differs from the stored one.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, string propertyName) {
            if(EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
