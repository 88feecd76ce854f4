using DevExpress.Maui.DataGrid.Internal;

namespace DevExpress.Maui.DataGrid {
    /// <summary>
    /// Binding context of a templated cell. The grid fills it; a template that edits Value marks it
    /// changed, so that only edited cells are written back.
    /// </summary>
    public class CellData : NotificationObject {
        CellIndex index;
        object item;
        object value;
        string displayText;
        bool isSelected;

        public CellIndex Index {
            get => index;
            internal set => SetProperty(ref index, value, nameof(Index));
        }
        public object Item {
            get => item;
            internal set => SetProperty(ref item, value, nameof(Item));
        }
        public object Value {
            get => value;
            set {
                if(SetProperty(ref this.value, value, nameof(Value)))
                    IsValueChanged = true;
            }
        }
        public string DisplayText {
            get => displayText;
            internal set => SetProperty(ref displayText, value, nameof(DisplayText));
        }
        public bool IsSelected {
            get => isSelected;
            internal set => SetProperty(ref isSelected, value, nameof(IsSelected));
        }
        /// <summary>
        /// True once Value changed since the grid last cleared it.
        /// </summary>
        internal bool IsValueChanged { get; set; }
    }
}
