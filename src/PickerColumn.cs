using System;
using System.Collections;
using System.Linq;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid {
    /// <summary>
    /// A column whose values are picked from a list. Cells hold the items' ValueMember values and
    /// show their DisplayMember texts; without ItemsSource an enum column lists its enum values.
    /// </summary>
    public class PickerColumn : TextColumnBase {
        public static readonly BindableProperty ItemsSourceProperty = BindingUtils.Instance.CreateBindableProperty<PickerColumn, IEnumerable>(o => o.ItemsSource, null, BindingMode.OneWay,
            propertyChanged: (x, o, n) => ((PickerColumn)x).RaiseAfterPropertyChanged(nameof(ItemsSource)));
        public static readonly BindableProperty DisplayMemberProperty = BindingUtils.Instance.CreateBindableProperty<PickerColumn, string>(o => o.DisplayMember, null, BindingMode.OneWay,
            propertyChanged: (x, o, n) => ((PickerColumn)x).RaiseAfterPropertyChanged(nameof(DisplayMember)));
        public static readonly BindableProperty ValueMemberProperty = BindingUtils.Instance.CreateBindableProperty<PickerColumn, string>(o => o.ValueMember, null, BindingMode.OneWay,
            propertyChanged: (x, o, n) => ((PickerColumn)x).RaiseAfterPropertyChanged(nameof(ValueMember)));

        public IEnumerable ItemsSource {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public string DisplayMember {
            get { return (string)GetValue(DisplayMemberProperty); }
            set { SetValue(DisplayMemberProperty, value); }
        }
        public string ValueMember {
            get { return (string)GetValue(ValueMemberProperty); }
            set { SetValue(ValueMemberProperty, value); }
        }
        internal IEnumerable ActualValues {
            get {
                if(ItemsSource != null)
                    return ItemsSource;
                Type type = GetColumnDataType();
                type = Nullable.GetUnderlyingType(type) ?? type;
                return type.IsEnum ? Enum.GetValues(type) : Array.Empty<object>();
            }
        }
        protected override DataFilterCondition DefaultAutoFilterCondition { get { return DataFilterCondition.Equals; } }

        /// <summary>
        /// The value an item stands for: its ValueMember property, or the item itself.
        /// </summary>
        internal object GetActualValue(object item) {
            return GetMemberValue(item, ValueMember);
        }
        /// <summary>
        /// The DisplayMember text of the item whose value is the given one; a value that no item
        /// has shows as its own text.
        /// </summary>
        internal string GetActualDisplayText(object value) {
            foreach(object item in ActualValues) {
                if(Equals(GetActualValue(item), value))
                    return GetMemberValue(item, DisplayMember)?.ToString() ?? string.Empty;
            }
            return value?.ToString() ?? string.Empty;
        }
        static object GetMemberValue(object item, string member) {
            if(item == null || string.IsNullOrEmpty(member))
                return item;
            return item.GetType().GetProperty(member)?.GetValue(item);
        }
        internal override void Accept(IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
