/*
 * Applies a single-column sorting policy to the grid columns. When a sort order or sort index
 * changes, every other ungrouped column loses its sort settings and the data is grouped and sorted
 * again. Grouped columns keep their own order.
 */
namespace DevExpress.Maui.DataGrid.Internal {
	using System.Collections.Generic;
	using DevExpress.Maui.Core;
	using DevExpress.Maui.Core.Internal;
	class SingleSortingColumnManager : SortingColumnManager {
		public SingleSortingColumnManager(IDataGridDataProvider dataProvider) : base(dataProvider) { }
		GridColumn FindSortedColumn() {
			if(Columns == null)
				return null;
			GridColumn column = null;
			foreach(GridColumn c in Columns) {
				if(c.SortIndex == -1)
					continue;
				// The lowest SortIndex other than -1 wins, and with <= the last of equal indexes
				// wins. For example, indexes 3, 1, 1 pick the third column. Grouped columns take
				// part here.
				if(column == null || (column != null && c.SortIndex <= column.SortIndex))
					column = c;
			}
			// A column that has an index but no order becomes ascending.
			if(column != null && column.SortOrder == DataSortOrder.None)
				column.SortOrder = DataSortOrder.Ascending;
			return column;
		}
		void UpdateSortSettings(GridColumn sortedColumn) {
			if(Columns == null)
				return;
			// The guard stops nested calls from re-entering while columns are rewritten, and
			// GroupAndSortData sends nothing during the pass. Passing null clears the sort
			// settings of every ungrouped column.
			if(!IsProcessing) {
				IsProcessing = true;
				foreach(GridColumn column in Columns) {
					if(column.IsGrouped)
						continue;
					if(column != sortedColumn) {
						column.SortIndex = -1;
						column.SortOrder = DataSortOrder.None;
					} else
						column.SortIndex = 1;
				}
				IsProcessing = false;
			}
		}
		protected override IList<GridColumn> GetSortColumns() {
			if(Columns == null)
				return null;
			// Only the first ungrouped column in collection order with an order counts. Null means
			// there is nothing to sort.
			foreach(GridColumn column in Columns) {
				if(column.SortOrder != DataSortOrder.None && !column.IsGrouped)
					return new List<GridColumn> { column };
			}
			return null;
		}
		/// <summary>
		/// A column that stops sorting leaves no sorted column; a grouped column's order does not
		/// touch the sorted column.
		/// </summary>
		protected override void SortOrderChanged(GridColumn sender, DataSortOrder sortOrder) {
			if(!sender.IsGrouped)
				UpdateSortSettings(sortOrder == DataSortOrder.None ? null : sender);
			GroupAndSortData();
		}
		/// <summary>
		/// Any index change recomputes the single sorted column from all indexes.
		/// </summary>
		protected override void SortIndexChanged(GridColumn sender, int sortIndex) {
			UpdateSortSettings(FindSortedColumn());
			GroupAndSortData();
		}
		protected override void PrepareSorting(GridColumn addedColumn) {
			// A newly added column that already has an order takes over sorting. Otherwise the
			// sorted column is recomputed from the indexes.
			if(addedColumn != null && addedColumn.SortOrder != DataSortOrder.None) {
				UpdateSortSettings(addedColumn);
				return;
			}
			UpdateSortSettings(FindSortedColumn());
		}
	}
}
