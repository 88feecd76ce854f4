// Stand-in for the vendor's native Android grid view (…Android.Grid.GridControl): keeps what the project hands it, reads rows, editors and summaries back through the project's providers as the native grid binds them, and sends user gestures through the project's IGridAction.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using DevExpress.Android.Grid.Models;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Android.Grid.Providers;

namespace DevExpress.Android.Grid {
	/// <summary>
	/// Inherits a plain View here, so the header, cell, summary and editor views it asks the
	/// providers for are only kept in properties. They are never attached or drawn, while a native
	/// grid shows them on screen.
	/// </summary>
	public class GridControl : View {
		public const int FilterRowIndex = -2147483647;
		int focusedRowIndex = -1;
		IEditViewProvider editViewProvider;
		IPickerDataProvider pickerDataProvider;
		public GridControl(Context context) : base(context) {
		}
		public GridControlModel Model { get; private set; }
		public IGridAction Action { get; private set; }
		public GridColumnModel[] Columns { get; private set; } = new GridColumnModel[0];
		public SwipeButtonModel[] SwipeButtons { get; private set; } = new SwipeButtonModel[0];
		public bool IsPullToRefreshEnabled { get; private set; }
		public bool IsLoadMoreEnabled { get; private set; }
		public bool IsRefreshing { get; private set; }
		public bool ShouldRequestCustomCellStyle { get; private set; }
		public bool IsCascadeUpdateEnabled { get; private set; }
		public bool IsHorizontalVirtualizationEnabled { get; private set; }
		public bool IsFilterRowVisible { get; private set; }
		public bool ShowFilterIcon { get; private set; }
		public Dictionary<int, Java.Lang.Boolean> ColumnShowFilterIcon { get; } = new Dictionary<int, Java.Lang.Boolean>();
		public int FilterRowHeight { get; private set; }
		public int FilterIconColor { get; private set; }
		public bool ReduceHeightToContent { get; private set; }
		public int MaximumHeight { get; set; }
		public int MaximumWidth { get; set; }
		public int ScrolledRowIndex { get; private set; } = -1;
		public int ScrolledColumnIndex { get; private set; } = -1;

		// What the grid read back through the providers: one entry per row (a group row holds its text and summary), per column, per total summary.
		public IReadOnlyList<string> Headers { get; private set; } = new string[0];
		public IReadOnlyList<View> HeaderViews { get; private set; } = new View[0];
		public IReadOnlyList<string[]> Rows { get; private set; } = new string[0][];
		public IReadOnlyList<GroupInfo> Groups { get; private set; } = new GroupInfo[0];
		public IReadOnlyList<View[]> RowViews { get; private set; } = new View[0][];
		public IReadOnlyList<AppearanceBase[]> CustomAppearances { get; private set; } = new AppearanceBase[0][];
		public IReadOnlyList<string> TotalSummaries { get; private set; } = new string[0];
		public IReadOnlyList<View> TotalSummaryViews { get; private set; } = new View[0];
		public View EditorView { get; private set; }
		public int EditingRowIndex { get; private set; } = -1;
		public int EditingColumnIndex { get; private set; } = -1;
		public string EditorErrorText { get; private set; }
		public IReadOnlyList<string> PickerItems { get; private set; }
		public int PickerItemIndex { get; set; } = -1;
		public View DragPreview { get; private set; }
		public IReadOnlyList<View> SwipeButtonViews { get; private set; } = new View[0];

		public int FocusedRowIndex {
			get { return focusedRowIndex; }
			set {
				focusedRowIndex = value;
				for(int row = 0; row < RowViews.Count; row++)
					for(int column = 0; column < RowViews[row].Length; column++)
						if(RowViews[row][column] != null && Groups[row] == null)
							Action?.SelectionChanged(RowViews[row][column], row, column);
			}
		}
		public void SetGridAction(IGridAction action) {
			Action = action;
		}
		public void SetGridControlModel(GridControlModel model) {
			Model = model;
			Columns = model.Columns;
			SwipeButtons = model.SwipeButtons;
			IsPullToRefreshEnabled = model.IsPullToRefreshEnabled;
			IsLoadMoreEnabled = model.IsLoadMoreEnabled;
			IsCascadeUpdateEnabled = model.IsCascadeUpdateEnabled;
			IsHorizontalVirtualizationEnabled = model.IsHorizontalVirtualizationEnabled;
			ReadHeaders();
			UpdateRows();
			PopulateTotalSummary();
		}
		public void UpdateColumnsLayout(GridControlModel model) {
			SetGridControlModel(model);
		}
		public void UpdateHeaderView(GridColumnModel[] columns) {
			Columns = columns;
			ReadHeaders();
		}
		public void SetSwipeButtons(SwipeButtonModel[] swipeButtons) {
			SwipeButtons = swipeButtons;
		}
		public void SetPullToRefreshEnabled(bool value) => IsPullToRefreshEnabled = value;
		public void SetLoadMoreEnabled(bool value) => IsLoadMoreEnabled = value;
		public void SetRefreshing(bool value) => IsRefreshing = value;
		public void SetCascadeUpdateEnabled(bool value) => IsCascadeUpdateEnabled = value;
		public void SetHorizontalVirtualizationEnabled(bool value) => IsHorizontalVirtualizationEnabled = value;
		public void SetFilterRowVisible(bool value) => IsFilterRowVisible = value;
		public void SetShowFilterIcon(bool value) => ShowFilterIcon = value;
		public void SetShowFilterIcon(Java.Lang.Boolean value, int columnIndex) => ColumnShowFilterIcon[columnIndex] = value;
		public void SetFilterRowHeight(int value) => FilterRowHeight = value;
		public void SetFilterIconColor(int value) => FilterIconColor = value;
		public void SetReduceHeightToContent(bool value) => ReduceHeightToContent = value;
		/// <summary>
		/// Only records the index and nothing scrolls; the native grid scrolls to that row.
		/// </summary>
		public void ScrollToRow(int index) => ScrolledRowIndex = index;
		public void ScrollToColumn(int index) => ScrolledColumnIndex = index;
		public void SetUpdateShouldRequestCustomCellStyle(bool value) {
			if(ShouldRequestCustomCellStyle == value)
				return;
			ShouldRequestCustomCellStyle = value;
			UpdateRows();
		}

		void ReadHeaders() {
			Headers = Columns.Select(c => c.Caption).ToArray();
			HeaderViews = Columns.Select((c, i) => Model?.ColumnHeaderViewProvider?.GetColumnHeaderView(Context, i)).ToArray();
		}
		public void UpdateRows() {
			if(Model == null)
				return;
			int count = Model.DataProvider.RowCount;
			var rows = new string[count][];
			var groups = new GroupInfo[count];
			var views = new View[count][];
			var appearances = new AppearanceBase[count][];
			for(int i = 0; i < count; i++)
				ReadRow(i, rows, groups, views, appearances);
			Rows = rows;
			Groups = groups;
			RowViews = views;
			CustomAppearances = appearances;
		}
		public void UpdateRow(int visibleIndex) {
			if(Model == null || visibleIndex < 0 || visibleIndex >= Rows.Count)
				return;
			var rows = Rows.ToArray();
			var groups = Groups.ToArray();
			var views = RowViews.ToArray();
			var appearances = CustomAppearances.ToArray();
			ReadRow(visibleIndex, rows, groups, views, appearances);
			Rows = rows;
			Groups = groups;
			RowViews = views;
			CustomAppearances = appearances;
		}
		void ReadRow(int i, string[][] rows, GroupInfo[] groups, View[][] views, AppearanceBase[][] appearances) {
			var data = Model.DataProvider;
			if(data.IsGroupRow(i)) {
				var info = data.GetGroupInfo(i);
				groups[i] = info;
				rows[i] = new[] { info?.GroupText, info?.Summary };
				views[i] = new[] { GetGroupView(Model.GroupRowViewProvider, i), GetGroupView(Model.GroupRowValueViewProvider, i), GetGroupView(Model.GroupRowSummaryViewProvider, i) };
				return;
			}
			rows[i] = Columns.Select(c => data.GetDisplayText(c.FieldName, i)).ToArray();
			appearances[i] = Columns.Select(c => ShouldRequestCustomCellStyle ? c.CustomAppearanceProvider?.GetCustomAppearance(i) : null).ToArray();
			views[i] = Columns.Select((c, column) => {
				var viewProvider = (c as TemplateColumnModel)?.ViewProvider;
				if(viewProvider == null)
					return null;
				var view = viewProvider.RequestView(Context, i);
				viewProvider.UpdateAppearance(view, c, appearances[i][column], i);
				viewProvider.UpdateContent(view, data, c.FieldName, i);
				return view;
			}).ToArray();
		}
		View GetGroupView(IGroupRowValueViewProvider provider, int row) => provider != null && provider.CanUpdate(row) ? provider.GetView(Context, row) : null;
		View GetGroupView(IGroupRowViewProvider provider, int row) => provider != null && provider.CanUpdate(row) ? provider.GetView(Context, row) : null;
		public void UpdateTotalSummary() => PopulateTotalSummary();
		public void PopulateTotalSummary() {
			if(Model == null)
				return;
			TotalSummaries = Columns.Select((c, i) => Model.DataProvider.GetTotalSummary(i)).ToArray();
			TotalSummaryViews = Columns.Select((c, i) => Model.TotalSummaryViewProvider != null && Model.TotalSummaryViewProvider.CanGet(i) ? Model.TotalSummaryViewProvider.GetTotalSummaryView(Context, i) : null).ToArray();
		}
		public void NotifyItemMoved(int fromIndex, int toIndex, Java.Lang.IRunnable completion) {
			completion?.Run();
		}

		public bool OpenInplaceEditor(int rowVisibleIndex, int columnIndex) {
			if(columnIndex < 0 || columnIndex >= Columns.Length)
				return false;
			var column = Columns[columnIndex];
			pickerDataProvider = (column as PickerColumnModel)?.PickerDataProvider;
			editViewProvider = column.EditViewProvider;
			if(pickerDataProvider != null) {
				PickerItems = Enumerable.Range(0, pickerDataProvider.GetItemCount(rowVisibleIndex)).Select(i => pickerDataProvider.GetText(i, rowVisibleIndex)).ToArray();
				PickerItemIndex = pickerDataProvider.GetItemIndex(rowVisibleIndex);
			} else if(editViewProvider != null) {
				EditorView = editViewProvider.GetEditableView(Context, rowVisibleIndex);
				editViewProvider.SetRequestUpdateRunnable(new Java.Lang.Runnable(() => UpdateRow(rowVisibleIndex)), rowVisibleIndex);
				editViewProvider.UpdateContent(rowVisibleIndex);
				editViewProvider.Open(false, rowVisibleIndex);
			} else
				return false;
			EditingRowIndex = rowVisibleIndex;
			EditingColumnIndex = columnIndex;
			EditorErrorText = null;
			return true;
		}
		public bool CloseInplaceEditor(bool applyChanges) {
			if(EditingColumnIndex < 0)
				return false;
			if(applyChanges) {
				EditorErrorText = pickerDataProvider != null
					? (PickerItemIndex >= 0 ? pickerDataProvider.SetItemIndex(PickerItemIndex, EditingRowIndex) : null)
					: editViewProvider.SubmitEditValue(EditorView, EditingRowIndex);
				if(EditorErrorText != null)
					return false;
			}
			int row = EditingRowIndex;
			EditorView = null;
			PickerItems = null;
			PickerItemIndex = -1;
			editViewProvider = null;
			pickerDataProvider = null;
			EditingRowIndex = EditingColumnIndex = -1;
			UpdateRow(row);
			return true;
		}

		// User gestures, sent through the project's action as the native grid sends them.
		public void Tap(GridElement element, int rowVisibleIndex, int columnIndex) {
			Action.CellTap(element, rowVisibleIndex, columnIndex);
			Action.CellTapConfirmed(element, rowVisibleIndex, columnIndex);
		}
		public void DoubleTap(GridElement element, int rowVisibleIndex, int columnIndex) {
			Action.CellTap(element, rowVisibleIndex, columnIndex);
			Action.CellDoubleTap(element, rowVisibleIndex, columnIndex);
		}
		public void LongPress(GridElement element, int rowVisibleIndex, int columnIndex) {
			Action.CellLongPress(element, rowVisibleIndex, columnIndex);
		}
		public bool EndEditing(bool applyChanges) {
			return Action.CloseEditor(applyChanges);
		}
		public bool DragAndDrop(int sourceIndex, int targetIndex) {
			if(!Action.CanDragRow(sourceIndex))
				return false;
			DragPreview = Model.DragPreviewTemplateProvider?.GetDragPreview(Context, sourceIndex);
			if(!Action.CanDropRow(sourceIndex, targetIndex))
				return false;
			Action.DropRow(sourceIndex, targetIndex);
			return true;
		}
		// Returns the indexes, among the buttons of that side, of those the project lets show.
		public int[] Swipe(bool leading, int rowVisibleIndex) {
			var buttons = GetSwipeButtons(leading);
			var shown = Enumerable.Range(0, buttons.Length).Where(i => Action.SwipeButtonShowing(leading, rowVisibleIndex, i)).ToArray();
			SwipeButtonViews = shown.Select(i => buttons[i].ViewProvider?.GetView(Context, rowVisibleIndex)).ToArray();
			return shown;
		}
		public void TapSwipeButton(bool leading, int rowVisibleIndex, int buttonIndex) {
			GetSwipeButtons(leading)[buttonIndex].Action.OnTap(rowVisibleIndex);
		}
		SwipeButtonModel[] GetSwipeButtons(bool leading) {
			var location = leading ? SwipeButtonModel.Location.Start : SwipeButtonModel.Location.End;
			return SwipeButtons.Where(b => b.ButtonLocation == location).ToArray();
		}
		public bool PullToRefresh() {
			if(!IsPullToRefreshEnabled || !Action.CanPullToRefresh())
				return false;
			IsRefreshing = true;
			Action.PullTeRefresh();
			return true;
		}
		public bool LoadMore() {
			if(!IsLoadMoreEnabled || !Action.CanLoadMore())
				return false;
			IsRefreshing = true;
			Action.LoadMore();
			return true;
		}
	}
}
