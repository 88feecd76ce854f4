/*
 * Describes one data row by its source item and row handle. It raises a notification only on a
 * real change, and its internal setters keep updates inside the grid assembly.
 */
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;

namespace DevExpress.Maui.DataGrid {
    public class RowData : NotificationObject {
        object item;
        int rowHandle;
        public object Item {
            get => item;
            internal set {
                // Compares references, so an equal but distinct item object still counts as a
                // change.
                if(item == value)
                    return;
                item = value;
                OnPropertyChanged(nameof(Item));
            }
        }
        public int RowHandle {
            get => rowHandle;
            internal set {
                if(rowHandle == value)
                    return;
                rowHandle = value;
                OnPropertyChanged(nameof(RowHandle));
            }
        }
    }
}
