/*
 * Implements the public API of the data grid view and wires it to a data provider held in `data`
 * and to a native grid view wrapped in `GridView`. The constructor subscribes to the column, swipe
 * item and summary collections so that added items get this view as parent and its binding
 * context. It then creates the appearances, the data provider and a first sorting manager.
 * `Initialize`, which runs when a parent is set, binds `ItemsSource`, sets the initial selection,
 * rebuilds the visible columns and recreates the sorting manager with `IsInitialized` set to true.
 * Most row, group and cell queries pass straight to `data`, except that the auto-filter row handle
 * is answered here.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using DevExpress.Data.Filtering;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid {
    public partial class DataGridView : View, IDataGrid, IAppearanceOwner, IGridDataProvider, ICellDataProvider {
        int selectedRowSourceIndex = -1;
        ImageSourceConverter imageSourceConverter = new ImageSourceConverter();
        Locker validationErrorLocker = new Locker();

        public GridColumnCollection Columns {
            get;
        }

        /// <summary>
        /// Starts as an empty list and is replaced by `UpdateVisibleColumns`. `CanGroupByColumn`
        /// and the auto-filter branch of `GetCellValue` read only this list, not `Columns`.
        /// </summary>
        public IReadOnlyList<GridColumn> VisibleColumns { get; private set; }

        public SummaryCollection TotalSummaries {
            get;
        }

        public SummaryCollection GroupSummaries {
            get;
        }

        public SwipeItemCollection StartSwipeItems {
            get;
        }

        public SwipeItemCollection EndSwipeItems {
            get;
        }

        /// <summary>
        /// Yields the start items first, then the end items. Both collections are created in the
        /// constructor, so after construction this is never null.
        /// </summary>
        internal IEnumerable<SwipeItem> SwipeItems => StartSwipeItems?.Concat(EndSwipeItems);

        public bool IsInitialized { get; private set; }
        public bool IsGrouped => data.IsGrouped;
        public int GroupCount => data.GroupRowCount;
        public int VisibleRowCount => data.VisibleRowCount;
        public DataGridViewActualAppearance ActualAppearance { get; }

        /// <summary>
        /// Null when there is no sorting manager. `GetGroupDisplayText` treats a null group column
        /// as "not grouped" and returns null.
        /// </summary>
        internal GridColumn GroupColumn {
            get {
                if(SortingColumnManager == null)
                    return null;
                return SortingColumnManager.GroupColumn;
            }
        }
        bool HasUnboundColumns => Columns.Any(x => x.IsUnbound);

        /// <summary>
        /// Assigning a new manager disposes the previous one, so the one recreated in `Initialize`
        /// replaces the constructor's without leaving it subscribed. Assigning the same instance
        /// again is ignored, so the manager in use is never disposed.
        /// </summary>
        SortingColumnManager SortingColumnManager {
            get {
                return sortingColumnManager;
            }
            set {
                if(sortingColumnManager == value)
                    return;
                if(sortingColumnManager != null)
                    sortingColumnManager.Dispose();
                sortingColumnManager = value;
            }
        }
        internal GridViewWrapper GridView { get; private set; }

        /// <summary>
        /// Collection handlers are attached before anything else, so items added later, including
        /// from XAML, are parented and bound. `data` must exist before
        /// `SortingColumnManager.Create` and `InitFiltering`, which are called after it. Here
        /// `IsInitialized` is still false, so the sorting manager is built for the uninitialized
        /// state.
        /// </summary>
        public DataGridView() {
            Columns = new GridColumnCollection();
            VisibleColumns = new List<GridColumn>();
            Columns.ItemAdding += OnColumnAdding;
            Columns.ItemRemoving += OnColumnRemoving;
            Columns.CollectionChanged += (s, e) => OnColumnsCollectionChanged();
            Columns.ColumnPropertyChanged += OnColumnPropertyChanged;

            StartSwipeItems = new SwipeItemCollection();
            EndSwipeItems = new SwipeItemCollection();
            StartSwipeItems.ItemAdding += OnStartSwipeItemAdding;
            StartSwipeItems.ItemRemoving += OnSwipeItemRemoving;
            StartSwipeItems.CollectionChanged += OnSwipeItemsCollectionChanged;
            EndSwipeItems.ItemAdding += OnEndSwipeItemAdding;
            EndSwipeItems.ItemRemoving += OnSwipeItemRemoving;
            EndSwipeItems.CollectionChanged += OnSwipeItemsCollectionChanged;

            TotalSummaries = new SummaryCollection();
            GroupSummaries = new SummaryCollection();
            TotalSummaries.ItemAdding += OnTotalSummaryItemAdding;
            TotalSummaries.ItemRemoving += OnTotalSummaryItemRemoving;
            TotalSummaries.CollectionChanged += OnTotalSummariesCollectionChanged;
            GroupSummaries.ItemAdding += OnGroupSummaryItemAdding;
            GroupSummaries.ItemRemoving += OnGroupSummaryItemRemoving;
            GroupSummaries.CollectionChanged += OnGroupSummariesCollectionChanged;

            ActualAppearance = new DataGridViewActualAppearance(this);
            SetValue(SwipeItemAppearanceProperty, new SwipeItemAppearance());
            SetValue(ColumnHeaderAppearanceProperty, new ColumnHeaderAppearance());
            SetValue(GroupRowAppearanceProperty, new GroupRowAppearance());
            SetValue(TotalSummaryAppearanceProperty, new TotalSummaryAppearance());
            SetValue(CellAppearanceProperty, new CellAppearance());
            UpdateSelectionStrategy();
            data = new DataGridDataProvider(this);
            data.AutoExpandAllGroups = AutoExpandAllGroups;
            SortingColumnManager = SortingColumnManager.Create(Columns, data, SortMode, IsInitialized);
            InitFiltering();
        }

        /// <summary>
        /// Passing null drops the wrapper. Most callers reach `GridView` with `?.`, so those calls
        /// do nothing while no native view is attached.
        /// </summary>
        internal void SetGridView(IGridView gridView) {
            GridView = gridView != null ? new GridViewWrapper(this, gridView) : null;
        }

        #region action
        public object GetRowItem(int rowHandle) => data.GetRow(rowHandle);
        public object GetRowItemBySourceIndex(int sourceIndex) => data.GetRowBySourceIndex(sourceIndex);
        public int GetRowHandle(int sourceIndex) {
            return data.GetRowHandle(sourceIndex);
        }
        public int GetRowSourceIndex(int rowHandle) {
            return data.GetSourceRowIndex(rowHandle);
        }
        /// <summary>
        /// When the auto-filter row is shown, its special handle maps to itself as a visible index.
        /// Every other index is resolved by the data provider.
        /// </summary>
        public int GetRowHandleByVisibleIndex(int visibleIndex) {
            if(ShowAutoFilterRow && visibleIndex == AutoFilterRowHandle)
                return AutoFilterRowHandle;
            return data.GetRowHandleByVisibleIndex(visibleIndex);
        }
        /// <summary>
        /// This is the reverse of `GetRowHandleByVisibleIndex`. The auto-filter handle is returned
        /// unchanged, so handle and visible index are equal for that row.
        /// </summary>
        public int GetRowVisibleIndex(int rowHandle) {
            if(ShowAutoFilterRow && rowHandle == AutoFilterRowHandle)
                return AutoFilterRowHandle;
            return data.GetVisibleIndexByRowHandle(rowHandle);
        }
        public int GetParentRowHandle(int rowHandle) => data.GetParentRowHandle(rowHandle);
        public int FindRowHandle(string fieldName, object value) => data.FindRowByValue(fieldName, value);
        public int FindRowHandle(object item) => data.FindRow(item);
        public int FindRowHandle(Predicate<object> predicate) => data.FindRow(predicate);

        public bool IsGroupRow(int rowHandle) => data.IsGroupRow(rowHandle);
        public bool IsGroupCollapsed(int groupRowHandle) => data.IsGroupCollapsed(groupRowHandle);
        public int GetChildRowCount(int groupRowHandle) => data.GetChildRowCount(groupRowHandle);
        public int GetChildRowHandle(int groupRowHandle, int childIndex) => data.GetChildRowHandle(groupRowHandle, childIndex);
        public object GetGroupValue(int groupRowHandle) => data.GetGroupRowValue(groupRowHandle);

        /// <summary>
        /// With events on, a false result from the expanding event cancels the call, and the method
        /// returns before the focused row is updated. Otherwise the group is expanded, the expanded
        /// event is raised, and the focused row index is recomputed because visible rows have
        /// shifted.
        /// </summary>
        public void ExpandGroupRow(int rowHandle, bool raiseEvents = true) {
            if(raiseEvents) {
                if(!(RaiseGroupExpanding(rowHandle)))
                    return;
                data.ExpandGroupRow(rowHandle);
                RaiseGroupExpanded(rowHandle);
            } else {
                data.ExpandGroupRow(rowHandle);
            }
            UpdateFocusedRowIndex();
        }
        public void CollapseGroupRow(int rowHandle, bool raiseEvents = true) {
            if(raiseEvents) {
                if(!(RaiseGroupCollapsing(rowHandle)))
                    return;
                data.CollapseGroupRow(rowHandle);
                RaiseGroupCollapsed(rowHandle);
            } else {
                data.CollapseGroupRow(rowHandle);
            }
            UpdateFocusedRowIndex();
        }
        /// <summary>
        /// `InvalidRowHandle` is passed to the events to mark an operation on all groups rather
        /// than on one group. Cancellation works as in `ExpandGroupRow`.
        /// </summary>
        public void ExpandAllGroups(bool raiseEvents = true) {
            if(raiseEvents) {
                if(!(RaiseGroupExpanding(InvalidRowHandle)))
                    return;
                data.ExpandAllGroups();
                RaiseGroupExpanded(InvalidRowHandle);
            } else {
                data.ExpandAllGroups();
            }
            UpdateFocusedRowIndex();
        }
        public void CollapseAllGroups(bool raiseEvents = true) {
            if(raiseEvents) {
                if(!(RaiseGroupCollapsing(InvalidRowHandle)))
                    return;
                data.CollapseAllGroups();
                RaiseGroupCollapsed(InvalidRowHandle);
            } else {
                data.CollapseAllGroups();
            }
            UpdateFocusedRowIndex();
        }

        public void OpenEditor(int rowHandle, string fieldName) => OpenEditorCore(rowHandle, fieldName);
        public bool CloseEditor(bool applyChanges) => CloseEditorCore(applyChanges);
        public void DeleteRow(int rowHandle) => data.DeleteRow(rowHandle);
        /// <summary>
        /// Nothing happens if the two handles are equal, a move is already running, either row is a
        /// group row, the drop is refused, or either row has no visible index (-1). In those cases
        /// `completion` is not invoked. The visible indices are captured before the native
        /// animation starts. `areRowsMoving` blocks a second move until the callback clears it.
        /// </summary>
        public void MoveRow(int fromRowHandle, int toRowHandle, Action completion = null) {
            if(fromRowHandle == toRowHandle || areRowsMoving ||
                IsGroupRow(fromRowHandle) || IsGroupRow(toRowHandle) || !CanDropRowCore(fromRowHandle, toRowHandle))
                return;
            int fromVisibleIndex = GetRowVisibleIndex(fromRowHandle);
            int toVisibleIndex = GetRowVisibleIndex(toRowHandle);
            if(fromVisibleIndex == -1 || toVisibleIndex == -1)
                return;
            areRowsMoving = true;
            // After the native move ends, the data move runs inside a native update batch, the
            // flag is cleared, and only then is `completion` invoked.
            GridView.MoveRow(fromVisibleIndex, toVisibleIndex, () => {
                GridView.BeginUpdate();
                MoveRowCore(fromVisibleIndex, toVisibleIndex);
                areRowsMoving = false;
                GridView.EndUpdate();
                completion?.Invoke();
            });
        }
        public object GetCellValue(int rowHandle, GridColumn column) => GetCellValue(rowHandle, column.FieldName);
        public object GetCellValue(int rowHandle, string fieldName) {
            // The auto-filter row has no data item. Its cells return the `AutoFilterValue` of a
            // visible column with that field name that allows auto-filtering. Hidden columns,
            // unknown field names and columns without auto-filtering give null.
            if(rowHandle == AutoFilterRowHandle) {
                var c = VisibleColumns.FirstOrDefault(it => it.FieldName == fieldName);
                if(c?.AllowAutoFilter == true)
                    return c.AutoFilterValue;
                return null;
            }
            return data.GetCellValue(rowHandle, fieldName);
        }
        public void SetCellValue(int rowHandle, GridColumn column, object value) => SetCellValue(rowHandle, column.FieldName, value);
        public void SetCellValue(int rowHandle, string fieldName, object value) => SetCellValueCore(rowHandle, fieldName, value);
        string SetCellValueCore(int rowHandle, string fieldName, object value) {
            return data.SetCellValue(rowHandle, fieldName, value);
        }
        /// <summary>
        /// The summary's position in `GroupSummaries` is the index the data provider uses. An item
        /// that is not in the collection gives -1, which is passed on as is.
        /// </summary>
        public object GetGroupSummaryValue(int groupRowHandle, GridColumnSummary summaryItem) {
            var index = GroupSummaries.IndexOf(summaryItem);
            return data.GetGroupSummaryValue(groupRowHandle, index);
        }
        /// <summary>
        /// The total summary value is stored on the summary item itself, so `data` is not queried.
        /// </summary>
        public object GetTotalSummaryValue(GridColumnSummary summaryItem) {
            return summaryItem.SummaryValue;
        }

        public string GetCellDisplayText(int rowHandle, string fieldName) => GetCellDisplayText(rowHandle, Columns[fieldName]);

        /// <summary>
        /// An unknown column gives an empty string. Otherwise the value is formatted by the
        /// column's editor rules, and the custom display text event may replace that text.
        /// </summary>
        public string GetCellDisplayText(int rowHandle, GridColumn column) {
            if(column == null)
                return string.Empty;
            object value = GetCellValue(rowHandle, column.FieldName);
            return GetCellDisplayText(value, rowHandle, column);
        }
        internal string GetCellDisplayText(object value, int rowHandle, string fieldName) => GetCellDisplayText(value, rowHandle, Columns[fieldName]);
        internal string GetCellDisplayText(object value, int rowHandle, GridColumn column) {
            if(column == null)
                return string.Empty;
            string text = EditorDisplayTextHelper.GetDisplayText(column, value);
            return RaiseCustomCellDisplayText(column, rowHandle, value, text);
        }

        public string GetGroupDisplayText(int groupRowHandle) => GetGroupDisplayText(groupRowHandle, out var _);
        /// <summary>
        /// Returns null text and a null coerced value when the grid is not grouped or the handle is
        /// not a group row. Otherwise the provider's display value and coerced value go through the
        /// custom group text event.
        /// </summary>
        internal string GetGroupDisplayText(int groupRowHandle, out object coercedGroupValue) {
            if(GroupColumn == null || !IsGroupRow(groupRowHandle)) {
                coercedGroupValue = null;
                return null;
            }
            var text = data.GetGroupDisplayValue(groupRowHandle, out coercedGroupValue);
            text = RaiseCustomGroupDisplayText(GroupColumn, groupRowHandle, coercedGroupValue, text);
            return text;
        }
        internal string GetGroupSummariesDisplayText(int groupRowHandle) {
            var summaries = data.GetGroupSummaries(groupRowHandle);
            return GetGroupSummariesDisplayText(groupRowHandle, summaries);
        }
        /// <summary>
        /// Each summary is formatted with its column's display format and caption. Summaries with a
        /// null value or an empty formatted string are skipped, and the rest are joined with "; ".
        /// For example, three summaries whose strings are "A", empty and "B" produce "A; B".
        /// </summary>
        internal string GetGroupSummariesDisplayText(int groupRowHandle, IReadOnlyList<DevExpress.Maui.Core.Internal.DataSummary> summaries) {
            var result = new StringBuilder();
            for(var i = 0; i < summaries.Count; i++) {
                var summary = summaries[i];
                var value = summary.GetSummaryValue();
                if(value == null)
                    continue;
                var format = GetDisplayFormatByFieldName(summary.FieldName);
                var name = GetCaptionByFieldName(summary.FieldName);
                var summaryStr = DisplayTextHelper.Instance.GetGroupSummaryString(format, summary.DisplayFormat, summary.FieldName, summary.Type, value, name);
                if(!string.IsNullOrEmpty(summaryStr)) {
                    if(result.Length != 0)
                        result.Append("; ");
                    result.Append(summaryStr);
                }
            }
            return result.ToString();
        }
        internal string GetTotalSummaryDisplayText(string fieldName) => GetTotalSummaryDisplayText(Columns[fieldName]);
        /// <summary>
        /// Each entry is appended through its string form, one per line, with no line break after
        /// the last one. A column with no summaries yields an empty string.
        /// </summary>
        internal string GetTotalSummaryDisplayText(GridColumn column) {
            StringBuilder result = new StringBuilder();
            var summaries = GetTotalSummariesCollection(column);
            var count = summaries.Count;
            for(var i = 0; i < count; i++) {
                result.Append(summaries[i]);
                if(i < count - 1)
                    result.AppendLine();
            }
            return result.ToString();
        }
        #endregion
        #region transaction
        /// <summary>
        /// Clears grouping by setting `IsGrouped` to false on every column, not just the grouped
        /// ones.
        /// </summary>
        public void ClearGrouping() {
            foreach(var column in Columns)
                column.SetValueCore(GridColumn.IsGroupedProperty, false);
        }
        public void ClearSorting() {
            foreach(var column in Columns)
                column.SortOrder = DataSortOrder.None;
        }
        /// <summary>
        /// A null column, or one that `CanGroupByColumn` rejects, is ignored.
        /// </summary>
        public void GroupBy(GridColumn column) {
            if(column != null && CanGroupByColumn(column))
                column.SetValueCore(GridColumn.IsGroupedProperty, true);
        }
        public void GroupBy(string fieldName) => GroupBy(Columns[fieldName]);
        /// <summary>
        /// Sets the order first, then the index. With the defaults the column becomes ascending at
        /// sort index 0.
        /// </summary>
        public void SortBy(GridColumn column, DataSortOrder sortOrder = DataSortOrder.Ascending, int sortIndex = 0) {
            if(column == null)
                return;
            column.SortOrder = sortOrder;
            column.SortIndex = sortIndex;
        }
        public void SortBy(string fieldName, DataSortOrder sortOrder = DataSortOrder.Ascending, int sortIndex = 0) {
            SortBy(Columns[fieldName], sortOrder, sortIndex);
        }
        /// <summary>
        /// Refuses to group when the column is the only visible column. Grouped columns are left
        /// out of the headers unless `ShowGroupedColumns` is true, so grouping it could leave no
        /// column shown.
        /// </summary>
        bool CanGroupByColumn(GridColumn groupingColumn) {
            if(VisibleColumns.Count == 1 && VisibleColumns[0] == groupingColumn)
                return false;
            return true;
        }

        /// <summary>
        /// Both filters are split into per-column parts. A new part replaces the existing part for
        /// the same column, and parts for other columns are kept. For example, an existing filter
        /// on A and B merged with a new one on B and C gives the old A, the new B and the new C,
        /// joined with And.
        /// </summary>
        public void MergeColumnFilters(CriteriaOperator filterCriteria) {
            var existingGridFilters = CriteriaColumnAffinityResolver.SplitByColumnsWithOptionalLegacyFallback(FilterExpression);
            var newFilters = CriteriaColumnAffinityResolver.SplitByColumnsWithOptionalLegacyFallback(filterCriteria);
            foreach(var filterPair in newFilters) {
                existingGridFilters[filterPair.Key] = filterPair.Value;
            }
            FilterExpression = CriteriaOperator.And(existingGridFilters.Values);
        }
        /// <summary>
        /// The string is parsed with `TryParse` and then merged as a criteria object.
        /// </summary>
        public void MergeColumnFilters(string filterString) => MergeColumnFilters(CriteriaOperator.TryParse(filterString));
        public void ClearFilter() {
            Filter.ClearFilter();
        }
        /// <summary>
        /// The filter is split per column, and only the part whose key equals an `OperandProperty`
        /// for this field name is removed. The remaining parts are joined again with And.
        /// </summary>
        public void ClearColumnFilter(string fieldName) {
            var existingGridFilters = CriteriaColumnAffinityResolver.SplitByColumnsWithOptionalLegacyFallback(FilterExpression);
            existingGridFilters.Remove(new OperandProperty(fieldName));
            FilterExpression = CriteriaOperator.And(existingGridFilters.Values);
        }
        public void ClearColumnFilter(GridColumn column) => ClearColumnFilter(column.FieldName);
        public void ClearColumnAutoFilter(string fieldName) => ClearColumnAutoFilter(Columns[fieldName]);
        /// <summary>
        /// If this column's auto-filter cell is being edited, the editor is closed without applying
        /// changes before the value is cleared. Otherwise the open editor could write its value
        /// back afterward.
        /// </summary>
        public void ClearColumnAutoFilter(GridColumn column) {
            if(column == null)
                return;
            if(EditRowHandle == AutoFilterRowHandle && EditColumn == column) {
                CloseEditor(false);
            }
            column.AutoFilterValue = null;
        }

        /// <summary>
        /// Converts the row handle to a visible index first, because the native view scrolls by
        /// visible position.
        /// </summary>
        public void ScrollToRow(int rowHandle) => GridView?.ScrollToRow(GetRowVisibleIndex(rowHandle));
        public void ScrollToColumn(int columnIndex) => GridView?.ScrollToColumn(columnIndex);
        public void ScrollToColumn(GridColumn gridColumn) => ScrollToColumn(GetVisibleColumnIndex(gridColumn));
        bool IsColumnVisibleInHeaders(GridColumn column) {
            return !column.IsGrouped || ShowGroupedColumns;
        }

        public void RefreshData() => data.RefreshData();
        public void RefreshRow(int rowHandle) => data.RefreshRow(rowHandle);
        /// <summary>
        /// The native view starts its batch before the data provider, and `EndUpdate` closes them
        /// in reverse order. This keeps the data provider's batch nested inside the native one.
        /// </summary>
        public void BeginUpdate() {
            GridView?.BeginUpdate();
            data.BeginUpdate();
        }
        public void EndUpdate() {
            data.EndUpdate();
            GridView?.EndUpdate();
        }
        /// <summary>
        /// Runs only once. `IsInitialized` is set first because `OnItemsSourceChanged` does nothing
        /// while it is false. The sorting manager is then recreated for the initialized state, and
        /// the setter disposes the constructor's instance.
        /// </summary>
        public void Initialize() {
            if(IsInitialized)
                return;
            IsInitialized = true;
            OnItemsSourceChanged();
            SetInitialSelection();
            UpdateVisibleColumns();
            SortingColumnManager = SortingColumnManager.Create(Columns, data, SortMode, IsInitialized);
        }

        /// <summary>
        /// Attaching the view to a parent initializes it before the base handler runs. Removal from
        /// a parent (null) does not undo initialization.
        /// </summary>
        protected override void OnParentSet() {
            if(Parent != null)
                Initialize();
            base.OnParentSet();
        }
        #endregion

        /// <summary>
        /// Children such as columns, swipe items, summaries and the advanced layout each carry
        /// their own binding context, so a change here is pushed to all of them.
        /// </summary>
        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            Columns.ForEach(x => x.BindingContext = BindingContext, false);
            StartSwipeItems.ForEach(x => x.BindingContext = BindingContext, false);
            EndSwipeItems.ForEach(x => x.BindingContext = BindingContext, false);
            TotalSummaries.ForEach(x => x.BindingContext = BindingContext, false);
            GroupSummaries.ForEach(x => x.BindingContext = BindingContext, false);
            if(AdvancedColumnLayout != null)
                AdvancedColumnLayout.BindingContext = BindingContext;
        }

        /// <summary>
        /// Size limits are forwarded to the native view, and a background color change refreshes
        /// the appearance.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            base.OnPropertyChanged(propertyName);
            if(propertyName == nameof(MaximumWidthRequest)) {
                GridView?.UpdateMaximumWidth();
            } else if(propertyName == nameof(MaximumHeightRequest)) {
                GridView?.UpdateMaximumHeight();
            } else if(propertyName == nameof(BackgroundColor))
                OnAppearancePropertyChanged();

        }

        /// <summary>
        /// Returns null when the handle has no row item.
        /// </summary>
        internal RowData GetRowData(int rowHandle) {
            var item = GetRowItem(rowHandle);
            return item == null ? null : new RowData() { Item = item, RowHandle = rowHandle };
        }

        internal void UpdateHeaders() => GridView?.UpdateHeaders();
        internal void UpdateRows() => GridView?.UpdateRows();
        internal void UpdateRow(int rowHandle) => GridView?.UpdateRow(GetRowVisibleIndex(rowHandle));
        /// <summary>
        /// The focused row index is recomputed after the native rows refresh.
        /// </summary>
        void UpdateRowsInNative() {
            GridView?.UpdateRows();
            UpdateFocusedRowIndex();
        }
        /// <summary>
        /// An editor open on the auto-filter row stays open when the data controller ends editing.
        /// Any other editor is closed and its changes are discarded.
        /// </summary>
        internal void OnDataControllerCloseEditing() {
            if(IsEditing && currentEditRowViewModel.CellIndex.RowHandle == AutoFilterRowHandle)
                return;
            CloseEditor(false);
        }
        /// <summary>
        /// Closes the editor only when the row handle being edited now points to a different item
        /// than the one the editor opened on. If the item is unchanged, or no editor is open, the
        /// editor is left alone.
        /// </summary>
        internal void CloseEditorOnUpdateRows() {
            if(currentEditRowViewModel == null || currentEditRowViewModel.Item == GetRowItem(currentEditRowViewModel.RowHandle))
                return;
            OnDataControllerCloseEditing();
        }
        void OnItemsSourceChanged() {
            if(!IsInitialized)
                return;
            BeginUpdate();
            data.SetDataSource(ItemsSource, AllowLiveDataShaping);
            selectionStrategy.ResetSelection();
            ResetAutoGeneratedColumns();
            TryAutoGenerateColumns();
            SortingColumnManager.SetColumnsCollection(Columns, IsInitialized);
            EndUpdate();
        }

        void OnAllowLiveDataShapingChanged() {
            OnItemsSourceChanged();
        }
        /// <summary>
        /// Each added column gets this view as parent, the current binding context and the grid's
        /// read-only state.
        /// </summary>
        void OnColumnAdding(object sender, GridColumn column) {
            column.Parent = this;
            column.BindingContext = BindingContext;
            column.IsParentReadOnly = IsReadOnly;
        }
        void OnColumnRemoving(object sender, GridColumn column) {
            column.Parent = null;
        }
        /// <summary>
        /// lockOnColumnsCollectionChanged lets a batch of column changes skip this rebuild of
        /// visible and unbound columns and of the columns' auto filters.
        /// </summary>
        void OnColumnsCollectionChanged() {
            if(lockOnColumnsCollectionChanged)
                return;
            // Visible columns are rebuilt before the unbound columns are updated and the filter is
            // applied again.
            UpdateVisibleColumns();
            data.UpdateUnboundColumns();
            Filter.Apply();
        }
        /// <summary>
        /// The collection an item is added to decides its location: start items get `Start`, end
        /// items get `End`.
        /// </summary>
        void OnStartSwipeItemAdding(object sender, SwipeItem x) {
            x.Parent = this;
            x.BindingContext = BindingContext;
            x.Location = SwipeButtonLocation.Start;
        }
        void OnEndSwipeItemAdding(object sender, SwipeItem x) {
            x.Parent = this;
            x.BindingContext = BindingContext;
            x.Location = SwipeButtonLocation.End;
        }
        void OnSwipeItemRemoving(object sender, SwipeItem x) {
            x.Parent = null;
        }
        /// <summary>
        /// Any change to either swipe collection refreshes the native row settings.
        /// </summary>
        void OnSwipeItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            GridView?.UpdateRowSettings();
        }
    }
}
