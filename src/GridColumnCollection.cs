/*
 * Keeps grid columns in an observable collection and answers lookups by field name through a cache
 * that is filled lazily. A name missing from the cache is found by a linear scan, and the hit is
 * cached. The whole cache is cleared on any collection change and whenever a column's FieldName
 * changes, so renamed or removed columns drop out of it. Adding a column hooks its
 * AfterPropertyChanged and removing one unhooks it, and every such change is forwarded as
 * ColumnPropertyChanged.
 */
using DevExpress.Maui.Core.Internal;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;

namespace DevExpress.Maui.DataGrid {
    public class GridColumnCollection : DXObservableCollection<GridColumn> {
        readonly Dictionary<string, GridColumn> fieldNameMap;

        internal GridColumnCollection() {
            fieldNameMap = new Dictionary<string, GridColumn>();
            ItemAdding += OnItemAdding;
            ItemRemoving += OnItemRemoving;
        }

        public GridColumn this[string fieldName] 
            => GetColumnByFieldName(fieldName);

        public event PropertyChangedEventHandler ColumnPropertyChanged;

        /// <summary>
        /// Returns null for a null or empty name, an empty collection, or no match. With duplicate
        /// field names the first column in order wins and is cached. A miss caches nothing, so
        /// repeated misses rescan.
        /// </summary>
        public GridColumn GetColumnByFieldName(string fieldName) {
            if(string.IsNullOrEmpty(fieldName) || Count == 0) {
                return null;
            }
            if(!fieldNameMap.TryGetValue(fieldName, out GridColumn column)) {
                foreach(var gridColumn in this) {
                    if(gridColumn.FieldName == fieldName) {
                        fieldNameMap.Add(fieldName, gridColumn);
                        return gridColumn;
                    }
                }
            }
            return column;
        }
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
            base.OnCollectionChanged(e);
            // Clearing the cache here keeps removed columns from being returned by
            // GetColumnByFieldName.
            ResetColumnsByFieldsNameMap();
        }
        void OnItemAdding(object sender, GridColumn e) 
            => e.AfterPropertyChanged += OnColumnPropertyChanged;

        void OnItemRemoving(object sender, GridColumn e) 
            => e.AfterPropertyChanged -= OnColumnPropertyChanged;

        void OnColumnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // The cache is dropped before forwarding, so handlers that look up by field name
            // already see the new name.
            if(e.PropertyName == GridColumn.FieldNameProperty.PropertyName) {
                ResetColumnsByFieldsNameMap();
            }
            ColumnPropertyChanged?.Invoke(sender, e);
        }
        void ResetColumnsByFieldsNameMap() => fieldNameMap.Clear();
    }
}
