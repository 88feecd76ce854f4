namespace DevExpress.Maui.DataGrid.Internal {
	using System.Collections.Generic;
	using System.Linq;
	using DevExpress.Maui.Core;
	using DevExpress.Maui.Core.Internal;
	/// <summary>
	/// Several sorted columns, ordered by SortIndex. A sorted column always has an index, and the
	/// indexes of the non-grouped sorted columns are kept as 0, 1, 2, ...
	/// </summary>
	class MultipleSortingColumnManager : SortingColumnManager {
		public MultipleSortingColumnManager(IDataGridDataProvider dataProvider) : base(dataProvider) { }
		List<GridColumn> GetSortedColumns() {
			if(Columns == null)
				return new List<GridColumn>();
			return Columns.Where(c => !c.IsGrouped && c.SortOrder != DataSortOrder.None)
				.OrderBy(c => c.SortIndex < 0 ? int.MaxValue : c.SortIndex).ToList();
		}
		/// <summary>
		/// Writes indexes 0..n-1 in the given order; columns without a sort order lose their index.
		/// </summary>
		void ApplySortIndexes(List<GridColumn> sorted) {
			if(Columns == null || IsProcessing)
				return;
			IsProcessing = true;
			foreach(GridColumn column in Columns) {
				if(column.IsGrouped)
					continue;
				int index = sorted.IndexOf(column);
				if(index < 0) {
					column.SortIndex = -1;
					column.SortOrder = DataSortOrder.None;
				} else
					column.SortIndex = index;
			}
			IsProcessing = false;
		}
		protected override IList<GridColumn> GetSortColumns() {
			var sorted = GetSortedColumns();
			return sorted.Count == 0 ? null : sorted;
		}
		/// <summary>
		/// A column that starts sorting goes last; one that stops sorting leaves the others' order.
		/// </summary>
		protected override void SortOrderChanged(GridColumn sender, DataSortOrder sortOrder) {
			if(IsProcessing)
				return;
			var sorted = GetSortedColumns();
			if(sender.SortOrder != DataSortOrder.None && sender.SortIndex < 0) {
				sorted.Remove(sender);
				sorted.Add(sender);
			}
			ApplySortIndexes(sorted);
			GroupAndSortData();
		}
		/// <summary>
		/// A new index moves the column to that place (Ascending if it had no order); -1 stops its
		/// sorting.
		/// </summary>
		protected override void SortIndexChanged(GridColumn sender, int sortIndex) {
			if(IsProcessing)
				return;
			if(sender.IsGrouped) {
				GroupAndSortData();
				return;
			}
			if(sortIndex >= 0 && sender.SortOrder == DataSortOrder.None) {
				IsProcessing = true;
				sender.SortOrder = DataSortOrder.Ascending;
				IsProcessing = false;
			}
			var sorted = GetSortedColumns();
			sorted.Remove(sender);
			if(sortIndex >= 0)
				sorted.Insert(System.Math.Min(sortIndex, sorted.Count), sender);
			ApplySortIndexes(sorted);
			GroupAndSortData();
		}
		/// <summary>
		/// Columns with an index but no order sort ascending; the rest keep their relative order.
		/// An added column that has an index keeps it (XAML adds columns one by one before the
		/// grid is initialized); the pass over all columns numbers them again.
		/// </summary>
		protected override void PrepareSorting(GridColumn addedColumn) {
			if(Columns == null || IsProcessing)
				return;
			IsProcessing = true;
			foreach(GridColumn column in Columns) {
				if(column.SortIndex >= 0 && column.SortOrder == DataSortOrder.None)
					column.SortOrder = DataSortOrder.Ascending;
			}
			IsProcessing = false;
			if(addedColumn == null || addedColumn.SortIndex < 0)
				ApplySortIndexes(GetSortedColumns());
		}
	}
}
