namespace DevExpress.Maui.DataGrid.Internal {
	using System;
	/// <summary>
	/// Keeps the grid's SelectedRowHandle and SelectedItem in step; the grid calls it from their
	/// property-changed callbacks and after a new data source is bound or its items change
	/// (ResetSelection, also to be called after the strategy is replaced).
	/// </summary>
	abstract class SelectionStrategy {
		protected readonly DataGridView grid;
		protected readonly Action raiseSelectionChanged;
		bool isUpdating;
		protected SelectionStrategy(DataGridView grid, Action raiseSelectionChanged) {
			this.grid = grid;
			this.raiseSelectionChanged = raiseSelectionChanged;
		}
		public static SelectionStrategy Create(DataGridView grid, SelectionMode mode, Action raiseSelectionChanged) {
			if(mode == SelectionMode.None)
				return new NoneSelectionStrategy(grid, raiseSelectionChanged);
			return new SingleSelectionStrategy(grid, raiseSelectionChanged);
		}
		public void OnSelectedRowHandleChanged(int rowHandle) {
			if(!isUpdating)
				OnRowHandleChanged(rowHandle);
		}
		public void OnSelectedItemChanged(object item) {
			if(!isUpdating)
				OnItemChanged(item);
		}
		public abstract void ResetSelection();
		protected abstract void OnRowHandleChanged(int rowHandle);
		protected abstract void OnItemChanged(object item);
		/// <summary>
		/// Writes both properties without coming back here, moves the native focus and raises
		/// SelectionChanged when the handle or the item differs from what was there before.
		/// </summary>
		protected void Select(int rowHandle, object item, int oldRowHandle, object oldItem) {
			isUpdating = true;
			try {
				grid.SelectedRowHandle = rowHandle;
				grid.SelectedItem = item;
			} finally {
				isUpdating = false;
			}
			grid.GridView?.SetFocusedRowIndex(grid.GetRowVisibleIndex(rowHandle));
			if(rowHandle != oldRowHandle || !Equals(item, oldItem))
				raiseSelectionChanged?.Invoke();
		}
	}
	/// <summary>
	/// Nothing can be selected: any value given to SelectedRowHandle or SelectedItem is taken back.
	/// </summary>
	class NoneSelectionStrategy : SelectionStrategy {
		public NoneSelectionStrategy(DataGridView grid, Action raiseSelectionChanged) : base(grid, raiseSelectionChanged) { }
		public override void ResetSelection() => Select(DataGridView.InvalidRowHandle, null, grid.SelectedRowHandle, grid.SelectedItem);
		protected override void OnRowHandleChanged(int rowHandle) => Select(DataGridView.InvalidRowHandle, null, DataGridView.InvalidRowHandle, null);
		protected override void OnItemChanged(object item) => Select(DataGridView.InvalidRowHandle, null, DataGridView.InvalidRowHandle, null);
	}
	/// <summary>
	/// One row: a new handle selects its item (null for a group row), a new item selects its row
	/// (InvalidRowHandle when the item is not in the data). After a data source change the
	/// selected item stays selected if the new data holds it.
	/// </summary>
	class SingleSelectionStrategy : SelectionStrategy {
		int rowHandle;
		object item;
		public SingleSelectionStrategy(DataGridView grid, Action raiseSelectionChanged) : base(grid, raiseSelectionChanged) {
			rowHandle = grid.SelectedRowHandle;
			item = grid.SelectedItem;
		}
		/// <summary>
		/// The selected item is looked up in the new data; without an item, a handle set before
		/// the data was bound selects the row it now points to.
		/// </summary>
		public override void ResetSelection() {
			if(grid.SelectedItem == null && grid.GetRowItem(grid.SelectedRowHandle) is object rowItem) {
				Update(grid.SelectedRowHandle, rowItem);
				return;
			}
			int handle = grid.SelectedItem == null ? DataGridView.InvalidRowHandle : grid.FindRowHandle(grid.SelectedItem);
			Update(handle, handle == DataGridView.InvalidRowHandle ? null : grid.SelectedItem);
		}
		protected override void OnRowHandleChanged(int rowHandle) => Update(rowHandle, grid.GetRowItem(rowHandle));
		protected override void OnItemChanged(object item) => Update(item == null ? DataGridView.InvalidRowHandle : grid.FindRowHandle(item), item);
		void Update(int newRowHandle, object newItem) {
			int oldRowHandle = rowHandle;
			object oldItem = item;
			rowHandle = newRowHandle;
			item = newItem;
			Select(newRowHandle, newItem, oldRowHandle, oldItem);
		}
	}
}
