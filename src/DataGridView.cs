/*
 * Raises the grid's events through private helpers. When no handler is attached, each helper
 * returns a neutral default. Otherwise it fills a reused argument object, invokes the handlers,
 * reads back the outcome and usually clears the object. Argument objects are either created lazily
 * once per grid or owned by each column, so the same instance is shared across raises. Clearing in
 * finally keeps row data from one raise out of the next, even when a handler throws. The second
 * partial section keeps obsolete members working by forwarding them to their replacements, and
 * adapts three legacy events through a bridging handler attached on first subscription.
 */
using System;
using System.ComponentModel;
using DevExpress.Maui.Controls;
using DevExpress.Maui.Controls.Internal;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid {
    public partial class DataGridView : View, IDataGrid, IAppearanceOwner, IGridDataProvider, ICellDataProvider {
        /// <summary>
        /// Hidden from IntelliSense and marked obsolete. It reads and writes its own bindable
        /// property, FixedColumnSeparatorWidthProperty, through GetValue and SetValue.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use FixedColumnSeparatorThickness instead.")]
        public double FixedColumnSeparatorWidth {
            get { return (double)GetValue(FixedColumnSeparatorWidthProperty); }
            set { SetValue(FixedColumnSeparatorWidthProperty, value); }
        }
        /// <summary>
        /// A plain auto-property with no bindable backing, so setting it raises no property-change
        /// notification.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This property is not used anymore. The view is now updated asynchronously through Dispatcher. So, you can safely remove this property from your code.")]
        public bool IsUpdateLocked { get; set; }

        /// <summary>
        /// Obsolete with error set to true, so compiled references fail to build; a caller that
        /// reaches it by reflection or binding gets NotSupportedException.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use VisibleRowCount instead.", true)]
        public int RowCount { get { throw new NotSupportedException(); } }
        /// <summary>
        /// A pure pass-through to AutoExpandAllGroups, so both names always read and write the same
        /// value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use AutoExpandAllGroups instead.")]
        public bool GroupsInitiallyExpanded { get { return AutoExpandAllGroups; } set { AutoExpandAllGroups = value; } }

        #region data
        /// <summary>
        /// Created on first access and then reused for every SwipeItemShowing raise;
        /// RaiseSwipeItemShowing clears it after each use.
        /// </summary>
        SwipeItemShowingEventArgs SwipeItemShowingEventArgs => swipeItemShowingEventArgs ?? (swipeItemShowingEventArgs = new SwipeItemShowingEventArgs());
        /// <summary>
        /// ValidateCell arguments are cleared after each raise, whereas the ValidationError
        /// arguments below are only Set here and so keep the last error text.
        /// </summary>
        ValidateCellEventArgs ValidateCellEventArgs => validateCellEventArgs ?? (validateCellEventArgs = new ValidateCellEventArgs());
        ValidationErrorEventArgs ValidationErrorEventArgs => validationErrorEventArgs ?? (validationErrorEventArgs = new ValidationErrorEventArgs());

        #region Filter&Sort
        /// <summary>
        /// The same lazy, reused pattern for EditorShowing, cleared by RaiseEditorShowing in
        /// finally.
        /// </summary>
        EditorShowingEventArgs EditorShowingEventArgs => editorShowingEventArgs ?? (editorShowingEventArgs = new EditorShowingEventArgs());
        #endregion Filter&Sort
        #endregion data

        #region events
        /// <summary>
        /// The null check makes a raise with no subscribers a no-op; pull-to-refresh carries no
        /// data, hence EventArgs.Empty.
        /// </summary>
        private void RaisePullToRefresh() {
            if(PullToRefresh != null)
                PullToRefresh(this, EventArgs.Empty);
        }
        private void RaiseLoadMore() {
            if(LoadMore != null)
                LoadMore(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true when the generated column should be kept, either because no handler is
        /// attached or because handlers left Cancel false. Unlike most raisers, it allocates fresh
        /// arguments for each column.
        /// </summary>
        private bool RaiseAutoGeneratingColumn(GridColumn gridColumn) {
            if(AutoGeneratingColumn != null) {
                AutoGeneratingColumnEventArgs e = new AutoGeneratingColumnEventArgs(gridColumn);
                AutoGeneratingColumn(this, e);
                return !e.Cancel;
            }
            return true;
        }
        /// <summary>
        /// With no handler, the incoming visibility passes through unchanged. Otherwise handlers
        /// may overwrite Visible: for example, an item at source index 3 arriving with visible true
        /// and set to Visible false makes this return false. The shared arguments are cleared even
        /// if a handler throws.
        /// </summary>
        private bool RaiseCustomRowFilter(int sourceIndex, object item, bool visible) {
            if(CustomFilter == null) return visible;
            try {
                CustomFilterEventArgs.Set(sourceIndex, item, visible);
                CustomFilter(this, CustomFilterEventArgs);
                return CustomFilterEventArgs.Visible;
            }
            finally {
                CustomFilterEventArgs.Clear();
            }
        }
        /// <summary>
        /// Null signals that no CustomSort handler is attached. Otherwise it returns e.Result as
        /// the handlers left it. It uses the arguments owned by the column, so comparisons on
        /// different columns never share one instance.
        /// </summary>
        private int? RaiseCustomColumnSort(GridColumn column, int sourceIndex1, int sourceIndex2, object value1, object value2) {
            if(CustomSort == null) return null;
            var e = column.CustomSortEventArgs;
            try {
                e.Set(sourceIndex1, sourceIndex2, value1, value2);
                CustomSort(this, e);
                return e.Result;
            }
            finally {
                e.Clear();
            }
        }
        /// <summary>
        /// Mirrors the sort raiser: null when no CustomGroup handler is attached, otherwise the
        /// handlers' GroupsEqual verdict for the two source rows.
        /// </summary>
        private bool? RaiseCustomColumnGroup(GridColumn column, int sourceIndex1, int sourceIndex2, object value1, object value2) {
            if(CustomGroup == null) return null;
            var e = column.CustomGroupEventArgs;
            try {
                e.Set(sourceIndex1, sourceIndex2, value1, value2);
                CustomGroup(this, e);
                return e.GroupsEqual;
            }
            finally {
                e.Clear();
            }
        }
        /// <summary>
        /// The read path for unbound data, raised with the last Set argument true. The incoming
        /// value is returned unchanged when no handler is attached or the field name matches no
        /// column. The row item is looked up from the source index before handlers run.
        /// </summary>
        private object RaiseGetCustomUnboundColumnData(string fieldName, int sourceIndex, object value) {
            if(CustomUnboundData == null) return value;
            var column = Columns[fieldName];
            if(column == null) return value;
            var e = column.CustomUnboundDataEventArgs;
            try {
                e.Set(sourceIndex, GetRowItemBySourceIndex(sourceIndex), value, true);
                CustomUnboundData(this, e);
                return e.Value;
            }
            finally {
                e.Clear();
            }
        }
        /// <summary>
        /// The write counterpart: the last Set argument is false and handlers receive the value to
        /// store, so nothing is read back.
        /// </summary>
        private void RaiseSetCustomUnboundColumnData(string fieldName, int sourceIndex, object value) {
            if(CustomUnboundData == null) return;
            var column = Columns[fieldName];
            if(column == null) return;
            var e = column.CustomUnboundDataEventArgs;
            try {
                e.Set(sourceIndex, GetRowItemBySourceIndex(sourceIndex), value, false);
                CustomUnboundData(this, e);
            }
            finally {
                e.Clear();
            }
        }
        /// <summary>
        /// Returns the default group text untouched when no handler is attached; otherwise it
        /// returns whatever DisplayText handlers left, using the column's own argument instance.
        /// </summary>
        private string RaiseCustomGroupDisplayText(GridColumn column, int rowHandle, object value, string displayText) {
            if(CustomGroupDisplayText == null) return displayText;
            var e = column.CustomGroupDisplayTextEventArgs;
            try {
                e.Set(rowHandle, value, displayText);
                CustomGroupDisplayText(this, e);
                return e.DisplayText;
            }
            finally {
                e.Clear();
            }
        }
        /// <summary>
        /// The same shape as the group-text raiser but for ordinary cells, using the column's
        /// CustomCellDisplayTextEventArgs.
        /// </summary>
        private string RaiseCustomCellDisplayText(GridColumn column, int rowHandle, object value, string displayText) {
            if(CustomCellDisplayText == null) return displayText;
            var e = column.CustomCellDisplayTextEventArgs;
            try {
                e.Set(rowHandle, value, displayText);
                CustomCellDisplayText(this, e);
                return e.DisplayText;
            } finally {
                e.Clear();
            }
        }
        /// <summary>
        /// The caller builds and owns the arguments, so nothing is set or cleared here.
        /// </summary>
        private void RaiseCustomizeCell(CustomizeCellEventArgs args) {
            if(CustomizeCell != null)
                CustomizeCell(this, args);
        }
        /// <summary>
        /// Handlers are invoked at every summary-process stage. The shared arguments are populated
        /// only at Start and cleared only at Finalize, so the stages in between see the state bound
        /// at Start.
        /// </summary>
        private void RaiseCustomSummary(DevExpress.Data.CustomSummaryEventArgs e) {
            if(CustomSummary == null) return;
            if(e.SummaryProcess == DevExpress.Data.CustomSummaryProcess.Start) CustomSummaryEventArgs.Set(e);
            CustomSummary(this, CustomSummaryEventArgs);
            if(e.SummaryProcess == DevExpress.Data.CustomSummaryProcess.Finalize) CustomSummaryEventArgs.Clear();
        }
        /// <summary>
        /// Snapshots SelectedRowHandle and SelectedItem at the moment of raising.
        /// </summary>
        private void RaiseSelectionChanged() {
            if(SelectionChanged == null) return;
            try {
                SelectionChangedEventArgs.Set(SelectedRowHandle, SelectedItem);
                SelectionChanged(this, SelectionChangedEventArgs);
            }
            finally {
                SelectionChangedEventArgs.Clear();
            }
        }
        /// <summary>
        /// Tap, TapConfirmed, DoubleTap and LongPress all share one DataGridGestureEventArgs
        /// instance, cleared after each raise, so a handler must not keep the object beyond its
        /// call.
        /// </summary>
        private void RaiseTap(int rowHandle, string fieldName, DataGridElement element) {
            if(Tap == null) return;
            try {
                DataGridGestureEventArgs.Set(this, rowHandle, fieldName, element);
                Tap(this, DataGridGestureEventArgs);
            }
            finally {
                DataGridGestureEventArgs.Clear();
            }
        }
        private void RaiseTapConfirmed(int rowHandle, string fieldName, DataGridElement element) {
            if(TapConfirmed == null) return;
            try {
                DataGridGestureEventArgs.Set(this, rowHandle, fieldName, element);
                TapConfirmed(this, DataGridGestureEventArgs);
            }
            finally {
                DataGridGestureEventArgs.Clear();
            }
        }
        private void RaiseDoubleTap(int rowHandle, string fieldName, DataGridElement element) {
            if(DoubleTap == null) return;
            try {
                DataGridGestureEventArgs.Set(this, rowHandle, fieldName, element);
                DoubleTap(this, DataGridGestureEventArgs);
            }
            finally {
                DataGridGestureEventArgs.Clear();
            }
        }
        private void RaiseLongPress(int rowHandle, string fieldName, DataGridElement element) {
            if(LongPress == null) return;
            try {
                DataGridGestureEventArgs.Set(this, rowHandle, fieldName, element);
                LongPress(this, DataGridGestureEventArgs);
            }
            finally {
                DataGridGestureEventArgs.Clear();
            }
        }
        /// <summary>
        /// Returns true to let the group collapse unless a handler sets Cancel. CancelRowEventArgs
        /// is shared with GroupExpanding and is re-Set with the row handle on each raise rather
        /// than cleared.
        /// </summary>
        private bool RaiseGroupCollapsing(int rowHandle) {
            if(GroupCollapsing == null) return true;
            CancelRowEventArgs.Set(rowHandle);
            GroupCollapsing(this, CancelRowEventArgs);
            return !CancelRowEventArgs.Cancel;
        }
        /// <summary>
        /// RowEventArgs is shared with GroupExpanded and is only re-Set, never cleared here.
        /// </summary>
        private void RaiseGroupCollapsed(int rowHandle) {
            if(GroupCollapsed == null) return;
            RowEventArgs.Set(rowHandle);
            GroupCollapsed(this, RowEventArgs);
        }
        private bool RaiseGroupExpanding(int rowHandle) {
            if(GroupExpanding == null) return true;
            CancelRowEventArgs.Set(rowHandle);
            GroupExpanding(this, CancelRowEventArgs);
            return !CancelRowEventArgs.Cancel;
        }
        private void RaiseGroupExpanded(int rowHandle) {
            if(GroupExpanded == null) return;
            RowEventArgs.Set(rowHandle);
            GroupExpanded(this, RowEventArgs);
        }

        /// <summary>
        /// Returns true to allow dragging the row unless a handler cancels; the arguments are
        /// cleared after every raise.
        /// </summary>
        private bool RaiseDragRow(int rowHandle) {
            if(DragRow == null) return true;
            try {
                DragRowEventArgs.Set(this, rowHandle);
                DragRow(this, DragRowEventArgs);
                return !DragRowEventArgs.Cancel;
            } finally {
                DragRowEventArgs.Clear();
            }
        }
        /// <summary>
        /// DragRowOver and DropRow share DropRowEventArgs, which carries both the source and target
        /// row handles.
        /// </summary>
        private bool RaiseDragRowOver(int fromRowHandle, int toRowHandle) {
            if(DragRowOver == null) return true;
            try {
                DropRowEventArgs.Set(this, fromRowHandle, toRowHandle);
                DragRowOver(this, DropRowEventArgs);
                return !DropRowEventArgs.Cancel;
            } finally {
                DropRowEventArgs.Clear();
            }
        }
        private bool RaiseDropRow(int fromRowHandle, int toRowHandle) {
            if(DropRow == null) return true;
            try {
                DropRowEventArgs.Set(this, fromRowHandle, toRowHandle);
                DropRow(this, DropRowEventArgs);
                return !DropRowEventArgs.Cancel;
            } finally {
                DropRowEventArgs.Clear();
            }
        }
        /// <summary>
        /// A notification only, so no result is read back before clearing.
        /// </summary>
        private void RaiseCompleteRowDragDrop(int fromRowHandle, int toRowHandle) {
            if(CompleteRowDragDrop == null) return;
            try {
                CompleteRowDragDropEventArgs.Set(this, fromRowHandle, toRowHandle);
                CompleteRowDragDrop(this, CompleteRowDragDropEventArgs);
            } finally {
                CompleteRowDragDropEventArgs.Clear();
            }
        }
        /// <summary>
        /// Internal rather than private so other grid code can ask whether a swipe item may be
        /// shown. The flag tells handlers which side's item it is; the result is true unless a
        /// handler cancels.
        /// </summary>
        internal bool RaiseSwipeItemShowing(SwipeItem swipeItem, int rowHandle, object item, bool isStartSwipeItem) {
            if(SwipeItemShowing == null) return true;
            try {
                SwipeItemShowingEventArgs.Set(swipeItem, rowHandle, item, isStartSwipeItem);
                SwipeItemShowing(this, SwipeItemShowingEventArgs);
                return !SwipeItemShowingEventArgs.Cancel;
            } finally {
                SwipeItemShowingEventArgs.Clear();
            }
        }
        /// <summary>
        /// Passes handlers the proposed value together with the cell's current value and row item.
        /// It returns the handlers' ErrorContent, or null when no handler is attached.
        /// </summary>
        private string RaiseValidateCell(object value, string fieldName, int rowHandle) {
            if(ValidateCell == null) return null;
            try {
                ValidateCellEventArgs.Set(value, GetCellValue(rowHandle, fieldName), GetRowItem(rowHandle), fieldName, rowHandle);
                ValidateCell(this, ValidateCellEventArgs);
                return ValidateCellEventArgs.ErrorContent;
            } finally {
                ValidateCellEventArgs.Clear();
            }
        }
        /// <summary>
        /// The arguments are not cleared, so they retain the last error message.
        /// </summary>
        private void RaiseValidationError(string errorContent) {
            if(ValidationError == null) return;
            ValidationErrorEventArgs.Set(errorContent);
            ValidationError(this, ValidationErrorEventArgs);
        }
        #region Filter&Sort
        /// <summary>
        /// Fetches the row item up front and returns true to open the editor unless a handler sets
        /// Cancel.
        /// </summary>
        private bool RaiseEditorShowing(int rowHandle, string fieldName) {
            if(EditorShowing == null) return true;
            try {
                EditorShowingEventArgs.Set(rowHandle, fieldName, GetRowItem(rowHandle));
                EditorShowing.Invoke(this, EditorShowingEventArgs);
                return !EditorShowingEventArgs.Cancel;
            } finally {
                EditorShowingEventArgs.Clear();
            }
        }
        #endregion Filter&Sort
        #endregion

        #region customize
        /// <summary>
        /// Created on first use and reused for every cell-appearance raise.
        /// </summary>
        CustomCellAppearanceEventArgs CustomCellAppearanceEventArgs => customCellAppearanceEventArgs ?? (customCellAppearanceEventArgs = new CustomCellAppearanceEventArgs());
        /// <summary>
        /// Maps a visible column index to its column, then delegates to the overload below.
        /// </summary>
        internal CustomCellAppearanceEventArgs RaiseCustomCellAppearance(int rowVisibleIndex, int columnIndex) {
            var column = GetColumnByVisibleIndex(columnIndex);
            return RaiseCustomCellAppearance(rowVisibleIndex, column);
        }
        /// <summary>
        /// Maps the visible row index to a handle and flags selection by comparing it with
        /// SelectedRowHandle; for example, visible index 5 mapping to handle 7 with
        /// SelectedRowHandle 7 passes true. The row item goes in as a lambda, so it is fetched only
        /// if a handler reads it.
        /// </summary>
        internal CustomCellAppearanceEventArgs RaiseCustomCellAppearance(int rowVisibleIndex, GridColumn column) {
            try {
                int rowHandle = GetRowHandleByVisibleIndex(rowVisibleIndex);
                CustomCellAppearanceEventArgs.Set(column.ActualAppearance, rowHandle, column, rowHandle == SelectedRowHandle, () => GetRowItem(rowHandle));
                customCellAppearance?.Invoke(this, CustomCellAppearanceEventArgs);
            }
            finally { CustomCellAppearanceEventArgs.Clear(); }
            return CustomCellAppearanceEventArgs;
        }
        #endregion customize
    }
}
namespace DevExpress.Maui.DataGrid {
    public partial class DataGridView {
        #region old API support
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use CustomUnboundData instead.")]
        public event EventHandler<GridColumnDataEventArgs> CustomUnboundColumnData {
            // The flag ensures exactly one adapter is attached to CustomUnboundData, however many
            // legacy handlers are added. Each raise builds legacy arguments with the source index
            // converted to a row handle, runs the legacy handlers and copies Value back.
            add {
                if(!useCustomUnboundColumnData) {
                    useCustomUnboundColumnData = true;
                    CustomUnboundData += (s, e) => {
                        var gridColumnDataEventArgs = new GridColumnDataEventArgs(e.Column, e.Item, GetRowHandle(e.SourceIndex), e.Value, e.IsGetData);
                        customUnboundColumnData?.Invoke(s, gridColumnDataEventArgs);
                        e.Value = gridColumnDataEventArgs.Value;
                    };
                }
                customUnboundColumnData += value;
            }
            // Removes only the legacy handler; the adapter stays attached and uses a
            // null-conditional invoke, so it does nothing once no legacy handlers remain.
            remove { customUnboundColumnData -= value; }
        }

        /// <summary>
        /// Forwards unchanged to GetGroupDisplayText.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use GetGroupDisplayText instead.")]
        public string GetGroupDisplayValue(int groupRowHandle) {
            return GetGroupDisplayText(groupRowHandle);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use CustomCellDisplayText instead.")]
        public event EventHandler<CustomizeCellDisplayTextEventArgs> CustomizeCellDisplayText {
            // The same one-time adapter pattern over CustomCellDisplayText. Legacy arguments
            // identify the cell by a CellIndex of row handle and field name, and only DisplayText
            // is copied back.
            add {
                if(!useCustomizeCellDisplayText) {
                    useCustomizeCellDisplayText = true;
                    CustomCellDisplayText += (s, e) => {
                        var customizeCellDisplayTextEventArgs = new CustomizeCellDisplayTextEventArgs() { DisplayText = e.DisplayText, Value = e.Value, Index = new CellIndex(e.RowHandle, e.Column.FieldName) };
                        customizeCellDisplayText?.Invoke(s, customizeCellDisplayTextEventArgs);
                        e.DisplayText = customizeCellDisplayTextEventArgs.DisplayText;
                    };
                }
                customizeCellDisplayText += value;
            }
            remove { customizeCellDisplayText -= value; }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use CustomSummary instead.")]
        public event EventHandler<CustomSummaryEventArgs> CalculateCustomSummary {
            // No adapter is needed: legacy handlers are attached directly to CustomSummary and
            // removed from it.
            add { CustomSummary += value; }
            remove { CustomSummary -= value; }
        }
        /// <summary>
        /// This and the following obsolete methods only forward to their renamed replacements,
        /// passing the arguments through unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use GetRowItem instead.")]
        public object GetItem(int itemHandle) {
            return GetRowItem(itemHandle);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use GetRowItemBySourceIndex instead.")]
        public object GetItemBySourceIndex(int sourceItemIndex) {
            return GetRowItemBySourceIndex(sourceItemIndex);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use GetRowVisibleIndex instead.")]
        public int GetVisibleIndexByRowHandle(int rowHandle) {
            return GetRowVisibleIndex(rowHandle);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use GetRowSourceIndex instead.")]
        public int GetSourceRowIndex(int rowHandle) {
            return GetRowSourceIndex(rowHandle);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use FindRowHandle instead.")]
        public int FindRowByValue(string fieldName, object value) {
            return FindRowHandle(fieldName, value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use FindRowHandle instead.")]
        public int FindRowByItem(object item) {
            return FindRowHandle(item);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use FindRowHandle instead.")]
        public int FindRow(Predicate<object> predicate) {
            return FindRowHandle(predicate);
        }
        /// <summary>
        /// The optional completion callback, null by default, is passed straight through to
        /// MoveRow.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use MoveRow instead.")]
        public void MoveItem(int fromRowHandle, int toRowHandle, Action completion = null) {
            MoveRow(fromRowHandle, toRowHandle, completion);
        }

        #region Filter&Sort
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use EditorShowing instead.")]
        public event EventHandler<ShowingEditorEventArgs> ShowingEditor {
            // The same one-time adapter pattern over EditorShowing; the legacy arguments' Cancel
            // is copied back and overwrites e.Cancel.
            add {
                if(!useShowingEditor) {
                    useShowingEditor = true;
                    EditorShowing += (s, e) => {
                        var showingEditorEventArgs = new ShowingEditorEventArgs(e.RowHandle, e.FieldName, e.Item);
                        showingEditor?.Invoke(s, showingEditorEventArgs);
                        e.Cancel = showingEditorEventArgs.Cancel;
                    };
                }
                showingEditor += value;
            }
            remove { showingEditor -= value; }
        }
        #endregion Filter&Sort
        #endregion old API support
    }
}
