/*
 * Holds the grid's events and the entry points the native view calls for gestures, in-place
 * editing, row drag and drop, pull-to-refresh and load-more, and the provider interfaces through
 * which the native grid reads values, texts and group data and writes edited values back. Native
 * calls pass visible indices, which are turned into row handles with GetRowHandleByVisibleIndex
 * before any grid logic runs. The editing state, IsEditing, EditRowHandle, EditColumn, EditItem
 * and currentEditRowViewModel, is set together in OpenEditorCore and cleared together in
 * ResetEditState. SetCellValueFromView writes validation errors into the current in-place view
 * model and GetCellError reads them back for the native view.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid {
    public partial class DataGridView {
        #region events
        public event EventHandler PullToRefresh;
        public event EventHandler LoadMore;
        public event EventHandler<AutoGeneratingColumnEventArgs> AutoGeneratingColumn;
        public event EventHandler<CustomFilterEventArgs> CustomFilter;
        public event EventHandler<CustomSortEventArgs> CustomSort;
        public event EventHandler<CustomGroupEventArgs> CustomGroup;
        public event EventHandler<CustomUnboundDataEventArgs> CustomUnboundData;
        public event EventHandler<CustomGroupDisplayTextEventArgs> CustomGroupDisplayText;
        public event EventHandler<CustomCellDisplayTextEventArgs> CustomCellDisplayText;
        internal event EventHandler<CustomizeCellEventArgs> CustomizeCell;
        public event EventHandler<CustomSummaryEventArgs> CustomSummary;
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<DataGridGestureEventArgs> Tap;
        public event EventHandler<DataGridGestureEventArgs> TapConfirmed;
        public event EventHandler<DataGridGestureEventArgs> DoubleTap;
        public event EventHandler<DataGridGestureEventArgs> LongPress;
        public event EventHandler<CancelRowEventArgs> GroupCollapsing;
        public event EventHandler<RowEventArgs> GroupCollapsed;
        public event EventHandler<CancelRowEventArgs> GroupExpanding;
        public event EventHandler<RowEventArgs> GroupExpanded;
        public event EventHandler<DragRowEventArgs> DragRow;
        public event EventHandler<DropRowEventArgs> DragRowOver;
        public event EventHandler<DropRowEventArgs> DropRow;
        public event EventHandler<CompleteRowDragDropEventArgs> CompleteRowDragDrop;
        public event EventHandler<SwipeItemShowingEventArgs> SwipeItemShowing;
        public event EventHandler<ValidateCellEventArgs> ValidateCell;
        public event EventHandler<ValidationErrorEventArgs> ValidationError;
        public event EventHandler<EditorShowingEventArgs> EditorShowing;
        /// <summary>
        /// The native view asks for custom cell appearance only while a handler is attached, so it
        /// is told on every subscription change.
        /// </summary>
        public event EventHandler<CustomCellAppearanceEventArgs> CustomCellAppearance {
            add {
                customCellAppearance += value;
                // With no GridView nothing is sent, but the subscription is still kept in
                // customCellAppearance.
                GridView?.UpdateShouldRequestCustomCellAppearance(ShouldRaiseCustomCellAppearance);
            }
            remove {
                customCellAppearance -= value;
                GridView?.UpdateShouldRequestCustomCellAppearance(ShouldRaiseCustomCellAppearance);
            }
        }
        /// <summary>
        /// True while at least one handler is subscribed; removing the last one makes it false
        /// again.
        /// </summary>
        internal bool ShouldRaiseCustomCellAppearance => customCellAppearance != null;
        #endregion

        #region fields
        EventHandler<CustomCellAppearanceEventArgs> customCellAppearance;
#pragma warning disable CS0612, CS0618
        EventHandler<GridColumnDataEventArgs> customUnboundColumnData;
        EventHandler<CustomizeCellDisplayTextEventArgs> customizeCellDisplayText;
        EventHandler<ShowingEditorEventArgs> showingEditor;
#pragma warning restore CS0612, CS0618
        bool useCustomUnboundColumnData, useCustomizeCellDisplayText, useShowingEditor;

        /// <summary>
        /// Argument objects kept per grid. The properties below create each one on first use and
        /// return that same instance on every later call.
        /// </summary>
        CustomFilterEventArgs customFilterEventArgs;
        SelectionChangedEventArgs selectionChangedEventArgs;
        DataGridGestureEventArgs dataGridGestureEventArgs;
        CancelRowEventArgs cancelRowEventArgs;
        RowEventArgs rowEventArgs;
        DragRowEventArgs dragRowEventArgs;
        DropRowEventArgs dropRowEventArgs;
        CompleteRowDragDropEventArgs completeRowDragDropEventArgs;
        CustomSummaryEventArgs customSummaryEventArgs;
        SwipeItemShowingEventArgs swipeItemShowingEventArgs;
        ValidateCellEventArgs validateCellEventArgs;
        ValidationErrorEventArgs validationErrorEventArgs;
        EditorShowingEventArgs editorShowingEventArgs;
        CustomCellAppearanceEventArgs customCellAppearanceEventArgs;

        CustomFilterEventArgs CustomFilterEventArgs => customFilterEventArgs ??= new CustomFilterEventArgs();
        SelectionChangedEventArgs SelectionChangedEventArgs => selectionChangedEventArgs ??= new SelectionChangedEventArgs();
        DataGridGestureEventArgs DataGridGestureEventArgs => dataGridGestureEventArgs ??= new DataGridGestureEventArgs();
        CancelRowEventArgs CancelRowEventArgs => cancelRowEventArgs ??= new CancelRowEventArgs();
        RowEventArgs RowEventArgs => rowEventArgs ??= new RowEventArgs();
        DragRowEventArgs DragRowEventArgs => dragRowEventArgs ??= new DragRowEventArgs();
        DropRowEventArgs DropRowEventArgs => dropRowEventArgs ??= new DropRowEventArgs();
        CompleteRowDragDropEventArgs CompleteRowDragDropEventArgs => completeRowDragDropEventArgs ??= new CompleteRowDragDropEventArgs();
        CustomSummaryEventArgs CustomSummaryEventArgs => customSummaryEventArgs ??= new CustomSummaryEventArgs();

        /// <summary>
        /// Replaced as a whole by UpdateSelectionStrategy, which passes it the grid, the current
        /// SelectionMode and RaiseSelectionChanged as the callback.
        /// </summary>
        SelectionStrategy selectionStrategy;
        /// <summary>
        /// The view model of the open in-place editor, or null. SetCellValueFromView and
        /// GetCellError use it only when its RowHandle matches the row being asked about.
        /// </summary>
        EditRowViewModel currentEditRowViewModel;
        /// <summary>
        /// While true, CanDragRow refuses every new drag.
        /// </summary>
        bool areRowsMoving;
        #endregion

        #region selection
        /// <summary>
        /// The data provider does not exist yet when the constructor builds the first strategy, so
        /// only a later replacement re-applies the current selection.
        /// </summary>
        void UpdateSelectionStrategy() {
            // RaiseSelectionChanged is handed over as a delegate, so the strategy raises
            // SelectionChanged itself.
            selectionStrategy = SelectionStrategy.Create(this, SelectionMode, RaiseSelectionChanged);
            if(data != null)
                selectionStrategy.ResetSelection();
        }
        /// <summary>
        /// Selects the first data row (group rows are skipped) unless something is already
        /// selected.
        /// </summary>
        void SetInitialSelection() {
            // Nothing happens when initial selection is off, selection is disabled, or any row is
            // already selected, that is SelectedRowHandle is anything other than InvalidRowHandle.
            if(!AllowInitiallySelectedRow || SelectionMode == SelectionMode.None || SelectedRowHandle != InvalidRowHandle)
                return;
            // Walks the rows top down. For visible rows [group Alice, Alice row, group Bob, Bob
            // row] it selects the row at visible index 1. With no rows, or only group rows,
            // nothing is selected.
            for(int i = 0; i < VisibleRowCount; i++) {
                int rowHandle = GetRowHandleByVisibleIndex(i);
                if(!IsGroupRow(rowHandle)) {
                    SelectedRowHandle = rowHandle;
                    return;
                }
            }
        }
        #endregion

        #region editing
        /// <summary>
        /// A programmatic call opens the editor whatever EditorShowMode is; the gestures apply
        /// EditorShowMode before they get here. Auto-filter cells ignore the read-only rules, data
        /// cells need a visible data row and a writable grid and column.
        /// </summary>
        void OpenEditorCore(int rowHandle, string fieldName) {
            // A null or empty field name and a name with no column both end the call without
            // opening anything.
            var column = string.IsNullOrEmpty(fieldName) ? null : Columns[fieldName];
            if(column == null || GridView == null)
                return;
            // A column that is not visible has no cell on screen (index -1), so no editor opens
            // for it.
            int columnIndex = GetVisibleColumnIndex(column);
            if(columnIndex < 0)
                return;
            // Tapping the cell already in edit does nothing. Another open editor is closed with
            // its changes first; if its value is refused, that editor stays open and the new one
            // is not opened.
            if(IsEditing) {
                if(EditRowHandle == rowHandle && EditColumn == column)
                    return;
                if(!CloseEditorCore(true))
                    return;
            }
            // The auto-filter row needs only the row to be shown and the column to allow
            // auto-filtering. A data cell is refused on a read-only grid or column, on a group
            // row, or on a row that is not visible (visible index below zero).
            if(rowHandle == AutoFilterRowHandle) {
                if(!ShowAutoFilterRow || !column.AllowAutoFilter)
                    return;
            } else if(IsReadOnly || column.ActualIsReadOnly || IsGroupRow(rowHandle) || GetRowVisibleIndex(rowHandle) < 0)
                return;
            // An EditorShowing handler can cancel, and then no state changes at all.
            if(!RaiseEditorShowing(rowHandle, fieldName))
                return;
            // The view model is created as the in-place one before the state is set, so a value
            // validated while the editor is open finds it through currentEditRowViewModel.
            var viewModel = GetEditRowViewModel(new CellIndex(rowHandle, fieldName), true);
            // The state is set before the native call; if the native view cannot open the editor,
            // ResetEditState undoes all of it, so IsEditing never stays true without an editor.
            EditRowHandle = rowHandle;
            EditColumn = column;
            EditItem = viewModel.Item;
            IsEditing = true;
            // The native view places the editor by visible row index and visible column index, so
            // the handle is turned back into a visible index here.
            if(!GridView.OpenInplaceEditor(viewModel, GetRowVisibleIndex(rowHandle), columnIndex))
                ResetEditState();
        }
        /// <summary>
        /// The native view submits the editor value through ICellDataProvider.SetValue, which
        /// validates and writes it; a refused value keeps the editor open and returns false.
        /// </summary>
        bool CloseEditorCore(bool applyChanges) {
            // Closing when nothing is open counts as success, which lets callers chain it before
            // opening another editor.
            if(!IsEditing)
                return true;
            // Without a GridView there is no native editor to ask, and the state is simply reset.
            if(GridView != null && !GridView.CloseInplaceEditor(applyChanges))
                return false;
            ResetEditState();
            return true;
        }
        void ResetEditState() {
            // The in-place view model is dropped first, so from here on GetCellError returns null
            // for every cell.
            currentEditRowViewModel = null;
            IsEditing = false;
            EditItem = null;
            EditColumn = null;
            // InvalidRowHandle (int.MinValue) marks that no row is in edit.
            EditRowHandle = InvalidRowHandle;
        }
        /// <summary>
        /// Values holds every column's current value; the fill is not counted as a change. An
        /// in-place view model becomes the grid's current one, the edit form keeps its own.
        /// </summary>
        internal EditRowViewModel GetEditRowViewModel(CellIndex cellIndex, bool inplace) {
            // The view model is tied to the row by handle and by item, so it still points at the
            // same item if visible indices change later.
            var viewModel = new EditRowViewModel(this) { CellIndex = cellIndex, RowHandle = cellIndex.RowHandle, Item = GetRowItem(cellIndex.RowHandle) };
            foreach(var column in Columns) {
                // Columns without a FieldName get no entry. Two columns with the same FieldName
                // write the same key, and the value read for the later one is kept.
                if(!string.IsNullOrEmpty(column.FieldName))
                    viewModel.Values[column.FieldName] = GetCellValue(cellIndex.RowHandle, column.FieldName);
            }
            // Emptied after the fill so ApplyEditorResults writes back only the fields edited
            // afterwards.
            viewModel.ChangedValues.Clear();
            if(inplace)
                currentEditRowViewModel = viewModel;
            return viewModel;
        }
        /// <summary>
        /// Writes the values an edit form changed back to its row, refreshing the view once.
        /// </summary>
        internal void ApplyEditorResults(EditRowViewModel viewModel) {
            // BeginUpdate and EndUpdate wrap the writes in try/finally, so a failing write still
            // ends the update and the view is refreshed once for all changed fields.
            BeginUpdate();
            try {
                foreach(var fieldName in viewModel.ChangedValues)
                    SetCellValueCore(viewModel.RowHandle, fieldName, viewModel.Values[fieldName]);
                // Cleared after the writes, so applying the same view model a second time writes
                // nothing.
                viewModel.ChangedValues.Clear();
            } finally {
                EndUpdate();
            }
        }
        /// <summary>
        /// A value from a view: auto-filter cells set the column filter, data cells go through
        /// ValidateCell and are written only when valid. Any error is kept for the open editor and
        /// reported once through ValidationError.
        /// </summary>
        string SetCellValueFromView(string fieldName, int visibleIndex, object value) {
            // The native view speaks in visible indices, so the row handle is looked up first; the
            // auto-filter row has its own handle.
            int rowHandle = GetRowHandleByVisibleIndex(visibleIndex);
            if(rowHandle == AutoFilterRowHandle) {
                // A field with no column is ignored. A filter value never fails, so null (no
                // error) is returned.
                Columns[fieldName]?.ApplyAutoFilterValue(value, true);
                return null;
            }
            // ValidateCell runs before anything is written; only a value with no error reaches
            // SetCellValueCore, whose own error message is checked the same way.
            string error = RaiseValidateCell(value, fieldName, rowHandle);
            if(string.IsNullOrEmpty(error))
                error = SetCellValueCore(rowHandle, fieldName, value);
            // An empty message is turned into null, so callers and the stored errors use null
            // alone to mean valid.
            if(string.IsNullOrEmpty(error))
                error = null;
            // Only the in-place view model of the same row records the result; storing null clears
            // an error the field had from an earlier attempt. An edit form's own view model is not
            // touched here.
            if(currentEditRowViewModel != null && currentEditRowViewModel.RowHandle == rowHandle)
                currentEditRowViewModel.Errors[fieldName] = error;
            if(error != null)
                validationErrorLocker.DoLockedActionIfNotLocked(() => RaiseValidationError(error));
            return error;
        }
        /// <summary>
        /// Errors exist only for the row of the open in-place editor; every other cell reports
        /// null.
        /// </summary>
        string GetCellError(string fieldName, int visibleIndex) {
            var viewModel = currentEditRowViewModel;
            if(viewModel == null || viewModel.RowHandle != GetRowHandleByVisibleIndex(visibleIndex))
                return null;
            string error = viewModel.GetError(fieldName);
            // An empty message is reported as null, the same as no error.
            return string.IsNullOrEmpty(error) ? null : error;
        }
        #endregion

        #region gestures
        int GetGestureRowHandle(int rowVisibleIndex, DataGridElement element) {
            // Headers, summaries and other elements that are not rows get InvalidRowHandle, so
            // handlers never see a real row for them.
            if(element != DataGridElement.Row && element != DataGridElement.GroupRow)
                return InvalidRowHandle;
            return GetRowHandleByVisibleIndex(rowVisibleIndex);
        }
        /// <summary>
        /// Tap is raised first. A header tap toggles the sort order, a group row tap expands or
        /// collapses the group, an auto-filter cell opens its editor, and a data row tap selects
        /// the row, runs RowTapCommand and opens the editor as EditorShowMode says.
        /// </summary>
        internal void ElementTap(int rowVisibleIndex, int columnIndex, DataGridElement element) {
            // Tap is raised before sorting, grouping, selection or editing change anything, so
            // handlers see the state as it was at the tap.
            int rowHandle = GetGestureRowHandle(rowVisibleIndex, element);
            var column = GetColumnByVisibleIndex(columnIndex);
            RaiseTap(rowHandle, column?.FieldName, element);
            switch(element) {
                case DataGridElement.ColumnHeader:
                    // None and Descending both become Ascending; Ascending becomes Descending.
                    // Neither the grid nor the column may forbid sorting.
                    if(AllowSort && column != null && column.AllowSort)
                        column.SortOrder = column.SortOrder == DataSortOrder.Ascending ? DataSortOrder.Descending : DataSortOrder.Ascending;
                    break;
                case DataGridElement.GroupRow:
                    // A tap that is not on a real group row, or with collapsing disabled, only
                    // raises Tap.
                    if(!AllowGroupCollapse || !IsGroupRow(rowHandle))
                        break;
                    if(IsGroupCollapsed(rowHandle))
                        ExpandGroupRow(rowHandle);
                    else
                        CollapseGroupRow(rowHandle);
                    break;
                case DataGridElement.Row:
                    // A tap on the auto-filter row opens its editor whatever EditorShowMode is and
                    // never changes the selection or runs RowTapCommand.
                    if(rowHandle == AutoFilterRowHandle) {
                        OpenEditorCore(rowHandle, column?.FieldName);
                        break;
                    }
                    // If an editor is open on another cell and its value is refused, the tap stops
                    // here: no selection, no command, no new editor.
                    if(IsEditing && (EditRowHandle != rowHandle || EditColumn != column) && !CloseEditorCore(true))
                        break;
                    // Read before the selection moves, so in TapSelectedRow mode the first tap
                    // only selects a row and a second tap on it opens the editor.
                    bool wasSelected = SelectedRowHandle == rowHandle;
                    if(SelectionMode != SelectionMode.None)
                        SelectedRowHandle = rowHandle;
                    var command = RowTapCommand;
                    if(command != null) {
                        // A new argument object, not the cached DataGridGestureEventArgs, is built
                        // for the command.
                        var args = new DataGridGestureEventArgs();
                        args.Set(this, rowHandle, column?.FieldName, element);
                        if(command.CanExecute(args))
                            command.Execute(args);
                    }
                    // In DoubleTap mode a single tap only selects; the editor is opened by
                    // ElementDoubleTap.
                    if(EditorShowMode == EditorShowMode.Tap || (EditorShowMode == EditorShowMode.TapSelectedRow && wasSelected))
                        OpenEditorCore(rowHandle, column?.FieldName);
                    break;
            }
        }
        internal void ElementTapConfirmed(int rowVisibleIndex, int columnIndex, DataGridElement element) {
            RaiseTapConfirmed(GetGestureRowHandle(rowVisibleIndex, element), GetColumnByVisibleIndex(columnIndex)?.FieldName, element);
        }
        internal void ElementDoubleTap(int rowVisibleIndex, int columnIndex, DataGridElement element) {
            int rowHandle = GetGestureRowHandle(rowVisibleIndex, element);
            string fieldName = GetColumnByVisibleIndex(columnIndex)?.FieldName;
            RaiseDoubleTap(rowHandle, fieldName, element);
            // A double tap opens an editor only on data rows and only in DoubleTap mode; the
            // auto-filter row is never opened this way.
            if(element == DataGridElement.Row && rowHandle != AutoFilterRowHandle && EditorShowMode == EditorShowMode.DoubleTap)
                OpenEditorCore(rowHandle, fieldName);
        }
        internal void ElementLongPress(int rowVisibleIndex, int columnIndex, DataGridElement element) {
            RaiseLongPress(GetGestureRowHandle(rowVisibleIndex, element), GetColumnByVisibleIndex(columnIndex)?.FieldName, element);
        }
        #endregion

        #region drag and drop
        internal bool CanDragRow(int visibleIndex) {
            int rowHandle = GetRowHandleByVisibleIndex(visibleIndex);
            // Negative handles, such as InvalidRowHandle and the auto-filter row, cannot be
            // dragged, and neither can group rows. Only when every check passes are DragRow
            // handlers asked, and they can still refuse.
            if(!AllowDragDropRows || areRowsMoving || rowHandle < 0 || IsGroupRow(rowHandle) || !IsSourceMovable())
                return false;
            return RaiseDragRow(rowHandle);
        }
        internal bool CanDropRow(int sourceVisibleIndex, int targetVisibleIndex) {
            int fromRowHandle = GetRowHandleByVisibleIndex(sourceVisibleIndex);
            int toRowHandle = GetRowHandleByVisibleIndex(targetVisibleIndex);
            // Both ends must be data rows that CanDropRowCore accepts; DragRowOver handlers have
            // the last word.
            if(IsGroupRow(fromRowHandle) || IsGroupRow(toRowHandle) || !CanDropRowCore(fromRowHandle, toRowHandle))
                return false;
            return RaiseDragRowOver(fromRowHandle, toRowHandle);
        }
        /// <summary>
        /// A drop that DropRow handlers accept moves the item; CompleteRowDragDrop follows once the
        /// move is done.
        /// </summary>
        internal void Drop(int sourceVisibleIndex, int targetVisibleIndex) {
            int fromRowHandle = GetRowHandleByVisibleIndex(sourceVisibleIndex);
            int toRowHandle = GetRowHandleByVisibleIndex(targetVisibleIndex);
            // A DropRow handler can cancel the drop, and then nothing moves and
            // CompleteRowDragDrop is not raised.
            if(!RaiseDropRow(fromRowHandle, toRowHandle))
                return;
            // The callback raises CompleteRowDragDrop with the same handles that were dropped.
            MoveRow(fromRowHandle, toRowHandle, () => RaiseCompleteRowDragDrop(fromRowHandle, toRowHandle));
        }
        /// <summary>
        /// Rows move only inside a modifiable list source. Sorted or grouped data needs
        /// AllowDragDropSortedRows, since the order shown there is not the source order.
        /// </summary>
        bool CanDropRowCore(int fromRowHandle, int toRowHandle) {
            // Negative handles, a disabled feature or a source that cannot be moved refuse the
            // drop.
            if(!AllowDragDropRows || fromRowHandle < 0 || toRowHandle < 0 || !IsSourceMovable())
                return false;
            // One sorted column or any grouping is enough to refuse the drop, unless
            // AllowDragDropSortedRows is set.
            if(!AllowDragDropSortedRows && (IsGrouped || Columns.Any(c => c.SortOrder != DataSortOrder.None)))
                return false;
            return true;
        }
        /// <summary>
        /// A List&lt;T&gt; passes; an array is fixed size and a read-only collection is read only,
        /// so neither can be reordered.
        /// </summary>
        bool IsSourceMovable() => ItemsSource is IList list && !list.IsReadOnly && !list.IsFixedSize;
        /// <summary>
        /// The dragged item takes the target row's place in the source list, in one data update so
        /// that the selection follows it. A source that does not report its changes is refreshed by hand.
        /// </summary>
        void MoveRowCore(int fromVisibleIndex, int toVisibleIndex) {
            var list = (IList)ItemsSource;
            // Visible index, then row handle, then position in ItemsSource, so the move works on
            // the source order and not on what is shown.
            int fromSourceIndex = GetRowSourceIndex(GetRowHandleByVisibleIndex(fromVisibleIndex));
            int toSourceIndex = GetRowSourceIndex(GetRowHandleByVisibleIndex(toVisibleIndex));
            // A row without a source index, or a drop on itself, changes nothing.
            if(fromSourceIndex < 0 || toSourceIndex < 0 || fromSourceIndex == toSourceIndex)
                return;
            // Removing before inserting decides where the item lands. In [A, B, C, D], moving A
            // (0) onto C (2) gives [B, C, A, D], after C; moving D (3) onto B (1) gives [A, D, B,
            // C], before B.
            var item = list[fromSourceIndex];
            // The removal and the insert are wrapped in one update, so the grid never handles the
            // state with the item taken out.
            data.BeginUpdate();
            list.RemoveAt(fromSourceIndex);
            list.Insert(toSourceIndex, item);
            // A source that raises no change events would not tell the data layer about the move,
            // so the data is refreshed here.
            if(!(list is INotifyCollectionChanged))
                RefreshData();
            data.EndUpdate();
        }
        #endregion

        /// <summary>
        /// Pairs the swipe item with the data item of the row at that visible index.
        /// </summary>
        internal SwipeItemData GetSwipeItemModel(int rowIndex, SwipeItem swipeItem) => new SwipeItemData(swipeItem, GetRowItem(GetRowHandleByVisibleIndex(rowIndex)));

        #region pull to refresh and load more
        /// <summary>
        /// IsRefreshing stays true until the app sets it back to false, which ends the native
        /// indicator.
        /// </summary>
        internal void StartPullToRefresh() {
            // Set before the event and the command, so handlers see true and can set it back to
            // false when their work is done.
            IsRefreshing = true;
            RaisePullToRefresh();
            var command = PullToRefreshCommand;
            if(command != null && command.CanExecute(null))
                command.Execute(null);
        }
        internal void StartLoadMore() {
            // Load-more shares IsRefreshing with pull-to-refresh, so the app ends both the same
            // way.
            IsRefreshing = true;
            RaiseLoadMore();
            var command = LoadMoreCommand;
            if(command != null && command.CanExecute(null))
                command.Execute(null);
        }
        /// <summary>
        /// With no command the gesture is always allowed; otherwise the command's CanExecute(null)
        /// decides.
        /// </summary>
        internal bool CanPullToRefreshExecute() => PullToRefreshCommand?.CanExecute(null) ?? true;
        internal bool CanLoadMoreExecute() => LoadMoreCommand?.CanExecute(null) ?? true;
        #endregion

        #region IDataGrid
        /// <summary>
        /// These explicit members only forward to the grid's own implementations.
        /// </summary>
        bool IDataGrid.RaiseCustomRowFilter(int sourceIndex, object item, bool visible) => RaiseCustomRowFilter(sourceIndex, item, visible);
        int? IDataGrid.RaiseCustomColumnSort(GridColumn column, int sourceIndex1, int sourceIndex2, object value1, object value2) => RaiseCustomColumnSort(column, sourceIndex1, sourceIndex2, value1, value2);
        bool? IDataGrid.RaiseCustomColumnGroup(GridColumn column, int sourceIndex1, int sourceIndex2, object value1, object value2) => RaiseCustomColumnGroup(column, sourceIndex1, sourceIndex2, value1, value2);
        object IDataGrid.RaiseGetCustomUnboundColumnData(string fieldName, int sourceIndex, object value) => RaiseGetCustomUnboundColumnData(fieldName, sourceIndex, value);
        void IDataGrid.RaiseSetCustomUnboundColumnData(string fieldName, int sourceIndex, object value) => RaiseSetCustomUnboundColumnData(fieldName, sourceIndex, value);
        void IDataGrid.RaiseCustomSummary(DevExpress.Data.CustomSummaryEventArgs e) => RaiseCustomSummary(e);
        void IDataGrid.UpdateRowsInNative() => UpdateRowsInNative();
        void IDataGrid.CloseEditorOnUpdateRows() => CloseEditorOnUpdateRows();
        /// <summary>
        /// Forwards to the current strategy, so a strategy replaced by UpdateSelectionStrategy is
        /// the one reset.
        /// </summary>
        void IDataGrid.ResetSelection() => selectionStrategy.ResetSelection();
        void IDataGrid.OnDataControllerCloseEditing() => OnDataControllerCloseEditing();
        #endregion

        #region IGridDataProvider
        /// <summary>
        /// The provider interfaces all take visible indices and turn them into row handles before
        /// reading or writing.
        /// </summary>
        object IGridDataProvider.GetCellValue(string fieldName, int rowIndex) => GetCellValue(GetRowHandleByVisibleIndex(rowIndex), fieldName);
        string IGridDataProvider.GetCellDisplayText(string fieldName, int visibleIndex) => GetCellDisplayText(GetRowHandleByVisibleIndex(visibleIndex), fieldName);
        Type IGridDataProvider.GetColumnType(string fieldName) {
            // A field with no column reports object. A nullable type is unwrapped, so an int?
            // column reports int.
            var type = Columns[fieldName]?.GetColumnDataType() ?? typeof(object);
            return Nullable.GetUnderlyingType(type) ?? type;
        }
        string IGridDataProvider.GetDisplayText(object value, string fieldName, int rowIndex) => GetCellDisplayText(value, GetRowHandleByVisibleIndex(rowIndex), fieldName);
        /// <summary>
        /// Null for a row that is not a group row; otherwise the given object (or a new one) is
        /// refilled with the group's caption, value, text, summaries and state.
        /// </summary>
        GroupRowData IGridDataProvider.GetGroupRowData(int rowIndex, GroupRowData groupRowData) {
            int rowHandle = GetRowHandleByVisibleIndex(rowIndex);
            var column = GroupColumn;
            // No GroupColumn means the grid is not grouped, so every row answers null.
            if(column == null || !IsGroupRow(rowHandle))
                return null;
            string text = GetGroupDisplayText(rowHandle, out object value);
            var summaries = data.GetGroupSummaries(rowHandle);
            // The object the view passes in is reused and refilled; a new one is made only when it
            // passes null.
            groupRowData ??= new GroupRowData(this);
            groupRowData.Set(rowHandle, column.ActualCaption, value, text, GridLocalizer.GetString(GridStringId.GroupCaptionDisplayFormat),
                GetGroupSummariesDisplayText(rowHandle, summaries), IsGroupCollapsed(rowHandle), summaries, column.ActualGroupInterval);
            return groupRowData;
        }
        /// <summary>
        /// A visible index with no column gives an empty array.
        /// </summary>
        string[] IGridDataProvider.GetTotalSummary(int columnVisibleIndex) => GetTotalSummariesCollection(GetColumnByVisibleIndex(columnVisibleIndex)).ToArray();
        bool IGridDataProvider.IsGroupRow(int rowIndex) => IsGroupRow(GetRowHandleByVisibleIndex(rowIndex));
        /// <summary>
        /// Both provider interfaces send edited values through SetCellValueFromView, so validation
        /// and error storage are the same for grid cells and templated cells.
        /// </summary>
        string IGridDataProvider.SetCellValue(string fieldName, int rowIndex, object value) => SetCellValueFromView(fieldName, rowIndex, value);
        string IGridDataProvider.GetCellErrorText(string fieldName, int visibleIndex) => GetCellError(fieldName, visibleIndex);
        #endregion

        #region ICellDataProvider
        string ICellDataProvider.SetValue(string fieldName, int visibleIndex, object value) => SetCellValueFromView(fieldName, visibleIndex, value);
        object ICellDataProvider.GetValue(string fieldName, int visibleIndex) => GetCellValue(GetRowHandleByVisibleIndex(visibleIndex), fieldName);
        string ICellDataProvider.GetError(string fieldName, int visibleIndex) => GetCellError(fieldName, visibleIndex);
        #endregion
    }
}
