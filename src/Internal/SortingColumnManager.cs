/*
 * Base class that keeps grid columns' sorting and grouping settings consistent and pushes them to
 * a data provider. It listens to the columns collection and to each column's property changes. On
 * a relevant change it fills in field type info, lets the subclass adjust sort settings, leaves at
 * most one grouped column, and then asks the provider to group and sort by the subclass's sort
 * columns. IsProcessing is shared with subclasses to suppress re-entry while settings are
 * rewritten. Create picks the subclass from the sort mode.
 */
namespace DevExpress.Maui.DataGrid.Internal {
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Linq;
	using DevExpress.Data;
	using DevExpress.Maui.Core;
	using DevExpress.Maui.Core.Internal;
	using DevExpress.Maui.Core.Internal.IDataGrid;
	abstract class SortingColumnManager : IDisposable {
		readonly IDataGridDataProvider dataProvider;
		GridColumnCollection columns;
		protected GridColumnCollection Columns {
			get => columns;
			private set {
				// Assigning the same collection again keeps the existing subscriptions. Otherwise
				// the old collection is detached before the swap, so its events stop reaching this
				// manager.
				if(columns == value) return;
				UnsubscribeColumnsEvents();
				columns = value;
				SubscribeColumnsEvents();
			}
		}
		/// <summary>
		/// True while a pass rewrites column settings. During a pass, grouping preparation and the
		/// IsGrouped handler skip, and GroupAndSortData sends nothing.
		/// </summary>
		protected bool IsProcessing { get; set; }
		public GridColumn GroupColumn { get; private set; }
		public SortingColumnManager(IDataGridDataProvider dataProvider) {
			this.dataProvider = dataProvider;
			IsProcessing = false;
		}
		/// <summary>
		/// Only columns without an unbound type take their type and read-only flag from the
		/// provider. A field the provider does not know leaves both values unchanged.
		/// </summary>
		void SetColumnPropertyAccessor(GridColumn column) {
			if(column.UnboundType != UnboundDataType.Default)
				return;
			var columnInfo = dataProvider.GetDataColumnInfo(column.FieldName);
			if(columnInfo == null)
				return;
			column.FieldType = columnInfo.GetDataType();
			column.FieldIsReadOnly = columnInfo.ReadOnly;
		}
		/// <summary>
		/// Reads the field directly, so it is called only after Columns has been checked for null.
		/// </summary>
		GridColumn GetFirstGroupColumn() {
			foreach(GridColumn column in columns) {
				if(column.IsGrouped)
					return column;
			}
			return null;
		}
		void PrepareGrouping(GridColumn column) {
			if(IsProcessing)
				return;
			IsProcessing = true;
			// Keeps a single grouped column: the passed column if it is grouped, otherwise the
			// first grouped column in collection order. For example, with A and B grouped and B
			// added, B stays grouped and A is ungrouped through SetValueCore.
			GroupColumn = column != null && column.IsGrouped ? column : null;
			if(Columns != null) {
				if(GroupColumn == null)
					GroupColumn = GetFirstGroupColumn();
				foreach(GridColumn c in Columns) {
					if(c != GroupColumn)
						c.SetValueCore(GridColumn.IsGroupedProperty, false);
				}
			}
			IsProcessing = false;
		}
		internal void ProcessGroupAndSort(GridColumn addedColumn, bool canProcess) {
			if(addedColumn != null)
				SetColumnPropertyAccessor(addedColumn);
			PrepareSorting(addedColumn);
			PrepareGrouping(addedColumn);
			// With canProcess false, the settings are prepared but the provider is not asked to
			// group and sort.
			if(canProcess)
				GroupAndSortData();
		}
		void OnColumnPropertyChanged(object sender, PropertyChangedEventArgs e) {
			GridColumn column = sender as GridColumn;
			switch(e.PropertyName) {
				case "SortOrder": SortOrderChanged(column, column.SortOrder); break;
				case "SortIndex": SortIndexChanged(column, column.SortIndex); break;
				case "FieldName":
				case "DisplayMember":
				case "ValueMember":
					SetColumnPropertyAccessor(column);
					GroupAndSortData(); break;
				case "IsGrouped":
				case "GroupInterval":
					// IsGrouped changes made by PrepareGrouping itself arrive here during its pass
					// and are ignored.
					if(IsProcessing)
						return;
					PrepareGrouping(column);
					GroupAndSortData();
					break;
				case "SortMode":
				case "IsVisible":
					GroupAndSortData();
					break;
			}
		}
		void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			// The provider's layout updates are locked for the whole pass and unlocked after it.
			dataProvider.LockLayoutUpdate();
			switch(e.Action) {
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Replace:
				case NotifyCollectionChangedAction.Move:
					// Only the first new item is used. A Move passes the moved column, and a
					// Replace passes the replacing one.
					ProcessGroupAndSort((GridColumn)e.NewItems[0], true);
					break;
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Reset:
					// Removals and resets have no added column, so grouping falls back to the
					// first grouped column left.
					ProcessGroupAndSort(null, true);
					break;
			}
			dataProvider.UnlockLayoutUpdate();
		}
		internal void SubscribeColumnsEvents() {
			if(Columns == null)
				return;
			Columns.CollectionChanged += OnColumnsCollectionChanged;
			Columns.ColumnPropertyChanged += OnColumnPropertyChanged;
		}
		internal void UnsubscribeColumnsEvents() {
			if(Columns == null)
				return;
			Columns.CollectionChanged -= OnColumnsCollectionChanged;
			Columns.ColumnPropertyChanged -= OnColumnPropertyChanged;
		}
		/// <summary>
		/// Disposing only detaches the column events.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if(disposing)
				UnsubscribeColumnsEvents();
		}
		public void GroupAndSortData() {
			// GetSortColumns may return null, and that value is passed to the provider unchanged.
			if(!IsProcessing)
				dataProvider.GroupAndSortData(GetSortColumns());
		}
		/// <summary>
		/// Every column gets its field info refreshed, and then one pass runs with no added column.
		/// </summary>
		public void SetColumnsCollection(GridColumnCollection columns, bool canProcess) {
			Columns = columns;
			if(Columns != null) {
				foreach(GridColumn c in Columns)
					SetColumnPropertyAccessor(c);
			}
			ProcessGroupAndSort(null, canProcess);
		}
		protected abstract void SortOrderChanged(GridColumn sender, DataSortOrder sortOrder);
		protected abstract void SortIndexChanged(GridColumn sender, int sortIndex);
		protected abstract IList<GridColumn> GetSortColumns();
		protected abstract void PrepareSorting(GridColumn addedColumn);
		public void Dispose() {
			Dispose(true);
		}
		public static SortingColumnManager Create(GridColumnCollection columns, IDataGridDataProvider dataProvider, GridSortMode sortMode, bool canProcess) {
			SortingColumnManager result;
			if(sortMode == GridSortMode.Single)
				result = new SingleSortingColumnManager(dataProvider);
			else
				result = new MultipleSortingColumnManager(dataProvider);
			// The columns are attached at creation, and canProcess decides whether the data is
			// grouped and sorted right away.
			result.SetColumnsCollection(columns, canProcess);
			return result;
		}
	}
}
