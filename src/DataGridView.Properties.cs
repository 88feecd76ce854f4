/*
 * Declares the grid's bindable properties and the handlers that react to their changes. Most
 * handlers forward the new value to the native view, GridView, and do nothing when no view is
 * attached; others update the data provider, the sorting manager or the filter. Column,
 * total-summary and group-summary changes are routed by property name to the smallest refresh that
 * covers them. The file also generates columns from ItemsSource, works out the visible column
 * order, builds cell and summary models for the view, and holds GridFilter, which turns
 * FilterString, FilterExpression and the auto-filter values into the one criteria given to the
 * data provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DevExpress.Data.Filtering;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.DataGrid {
    public partial class DataGridView {
        /// <summary>
        /// Both special handles sit at the very bottom of the int range, so checks such as
        /// rowHandle &lt; 0 exclude them together with other negative handles.
        /// </summary>
        public const int InvalidRowHandle = int.MinValue;
        public const int AutoFilterRowHandle = int.MinValue + 1;

        #region properties
        public static readonly BindableProperty ItemsSourceProperty;
        public static readonly BindableProperty AllowLiveDataShapingProperty;
        public static readonly BindableProperty AutoGenerateColumnsModeProperty;
        public static readonly BindableProperty AllowSortProperty;
        public static readonly BindableProperty SortModeProperty;
        public static readonly BindableProperty AllowGroupCollapseProperty;
        public static readonly BindableProperty IsReadOnlyProperty;
        public static readonly BindableProperty EditorShowModeProperty;
        public static readonly BindableProperty AutoExpandAllGroupsProperty;
        public static readonly BindableProperty AdvancedColumnLayoutProperty;
        public static readonly BindableProperty AllowGroupProperty;
        public static readonly BindableProperty AllowDeleteRowsProperty;
        public static readonly BindableProperty AllowResizeColumnsProperty;
        public static readonly BindableProperty AllowInitiallySelectedRowProperty;
        public static readonly BindableProperty SelectionModeProperty;
        public static readonly BindableProperty SelectedRowHandleProperty;
        public static readonly BindableProperty SelectedItemProperty;
        public static readonly BindableProperty AllowCascadeUpdateProperty;
        public static readonly BindableProperty AllowCascadeTreeCreationProperty;
        public static readonly BindableProperty AllowVirtualHorizontalScrollingProperty;
        public static readonly BindableProperty IsVerticalScrollBarVisibleProperty;
        public static readonly BindableProperty IsHorizontalScrollBarVisibleProperty;
        public static readonly BindableProperty ReduceHeightToContentProperty;
        public static readonly BindableProperty RowHeightProperty;
        public static readonly BindableProperty GroupRowHeightProperty;
        public static readonly BindableProperty FullSwipeModeProperty;
        public static readonly BindableProperty ColumnHeaderHeightProperty;
        public static readonly BindableProperty IsColumnHeaderVisibleProperty;
        public static readonly BindableProperty ShowGroupedColumnsProperty;
        public static readonly BindableProperty IsPullToRefreshEnabledProperty;
        public static readonly BindableProperty IsLoadMoreEnabledProperty;
        public static readonly BindableProperty IsRefreshingProperty;
        public static readonly BindableProperty PullToRefreshCommandProperty;
        public static readonly BindableProperty LoadMoreCommandProperty;
        public static readonly BindableProperty RowTapCommandProperty;
        /// <summary>
        /// Each read-only property has a key: its private setter writes through the key, so outside
        /// code can read IsEditing, EditColumn, EditRowHandle, EditItem and ActualFilterString but
        /// cannot set them.
        /// </summary>
        static readonly BindablePropertyKey IsEditingPropertyKey;
        public static readonly BindableProperty IsEditingProperty;
        static readonly BindablePropertyKey EditColumnPropertyKey;
        public static readonly BindableProperty EditColumnProperty;
        static readonly BindablePropertyKey EditRowHandlePropertyKey;
        public static readonly BindableProperty EditRowHandleProperty;
        static readonly BindablePropertyKey EditItemPropertyKey;
        public static readonly BindableProperty EditItemProperty;
        public static readonly BindableProperty GroupRowTemplateProperty;
        public static readonly BindableProperty ColumnHeaderContentTemplateProperty;
        public static readonly BindableProperty TotalSummaryTemplateProperty;
        public static readonly BindableProperty GroupCaptionTemplateProperty;
        public static readonly BindableProperty SwipeItemTemplateProperty;
        public static readonly BindableProperty AllowDragDropRowsProperty;
        public static readonly BindableProperty AllowDragDropSortedRowsProperty;
        public static readonly BindableProperty RowDragPreviewTemplateProperty;
        public static readonly BindableProperty RowDropPreviewTemplateProperty;
        public static readonly BindableProperty FilterStringProperty;
        public static readonly BindableProperty FilterExpressionProperty;
        public static readonly BindableProperty AutoFilterRowHeightProperty;
        public static readonly BindableProperty ShowAutoFilterRowProperty;
        public static readonly BindableProperty ShowFilterIconProperty;
        static readonly BindablePropertyKey ActualFilterStringPropertyKey;
        public static readonly BindableProperty ActualFilterStringProperty;
        public static readonly BindableProperty FilterIconColorProperty;
        public static readonly BindableProperty FixedColumnSeparatorThicknessProperty;
        public static readonly BindableProperty BorderThicknessProperty;
        public static readonly BindableProperty BorderColorProperty;
        public static readonly BindableProperty VerticalLineThicknessProperty;
        public static readonly BindableProperty IndicatorColorProperty;
        public static readonly BindableProperty RowDragPreviewShadowColorProperty;
        public static readonly BindableProperty TotalSummaryHeightProperty;
        public static readonly BindableProperty TotalSummaryVisibilityProperty;
        public static readonly BindableProperty GroupSummaryTemplateProperty;
        public static readonly BindableProperty RestoreCollectionsModeProperty;
        /// <summary>
        /// Hidden from code completion through EditorBrowsableState.Never.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty FixedColumnSeparatorWidthProperty;
        public static readonly BindableProperty SwipeItemAppearanceProperty;
        public static readonly BindableProperty ColumnHeaderAppearanceProperty;
        public static readonly BindableProperty CellAppearanceProperty;
        public static readonly BindableProperty GroupRowAppearanceProperty;
        public static readonly BindableProperty TotalSummaryAppearanceProperty;
        static readonly BindableRegistrar<DataGridView> registrar;

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public bool AllowLiveDataShaping { get => (bool)GetValue(AllowLiveDataShapingProperty); set => SetValue(AllowLiveDataShapingProperty, value); }
        public AutoGenerateColumnsMode AutoGenerateColumnsMode { get => (AutoGenerateColumnsMode)GetValue(AutoGenerateColumnsModeProperty); set => SetValue(AutoGenerateColumnsModeProperty, value); }
        public bool AllowSort { get => (bool)GetValue(AllowSortProperty); set => SetValue(AllowSortProperty, value); }
        public GridSortMode SortMode { get => (GridSortMode)GetValue(SortModeProperty); set => SetValue(SortModeProperty, value); }
        public bool AllowGroupCollapse { get => (bool)GetValue(AllowGroupCollapseProperty); set => SetValue(AllowGroupCollapseProperty, value); }
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
        public EditorShowMode EditorShowMode { get => (EditorShowMode)GetValue(EditorShowModeProperty); set => SetValue(EditorShowModeProperty, value); }
        public bool AutoExpandAllGroups { get => (bool)GetValue(AutoExpandAllGroupsProperty); set => SetValue(AutoExpandAllGroupsProperty, value); }
        public AdvancedColumnLayout AdvancedColumnLayout { get => (AdvancedColumnLayout)GetValue(AdvancedColumnLayoutProperty); set => SetValue(AdvancedColumnLayoutProperty, value); }
        public bool AllowGroup { get => (bool)GetValue(AllowGroupProperty); set => SetValue(AllowGroupProperty, value); }
        public bool AllowDeleteRows { get => (bool)GetValue(AllowDeleteRowsProperty); set => SetValue(AllowDeleteRowsProperty, value); }
        public bool AllowResizeColumns { get => (bool)GetValue(AllowResizeColumnsProperty); set => SetValue(AllowResizeColumnsProperty, value); }
        public bool AllowInitiallySelectedRow { get => (bool)GetValue(AllowInitiallySelectedRowProperty); set => SetValue(AllowInitiallySelectedRowProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public int SelectedRowHandle { get => (int)GetValue(SelectedRowHandleProperty); set => SetValue(SelectedRowHandleProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool AllowCascadeUpdate { get => (bool)GetValue(AllowCascadeUpdateProperty); set => SetValue(AllowCascadeUpdateProperty, value); }
        public bool AllowCascadeTreeCreation { get => (bool)GetValue(AllowCascadeTreeCreationProperty); set => SetValue(AllowCascadeTreeCreationProperty, value); }
        public bool AllowVirtualHorizontalScrolling { get => (bool)GetValue(AllowVirtualHorizontalScrollingProperty); set => SetValue(AllowVirtualHorizontalScrollingProperty, value); }
        public bool IsVerticalScrollBarVisible { get => (bool)GetValue(IsVerticalScrollBarVisibleProperty); set => SetValue(IsVerticalScrollBarVisibleProperty, value); }
        public bool IsHorizontalScrollBarVisible { get => (bool)GetValue(IsHorizontalScrollBarVisibleProperty); set => SetValue(IsHorizontalScrollBarVisibleProperty, value); }
        public bool ReduceHeightToContent { get => (bool)GetValue(ReduceHeightToContentProperty); set => SetValue(ReduceHeightToContentProperty, value); }
        public double RowHeight { get => (double)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public double GroupRowHeight { get => (double)GetValue(GroupRowHeightProperty); set => SetValue(GroupRowHeightProperty, value); }
        public FullSwipeMode FullSwipeMode { get => (FullSwipeMode)GetValue(FullSwipeModeProperty); set => SetValue(FullSwipeModeProperty, value); }
        public double ColumnHeaderHeight { get => (double)GetValue(ColumnHeaderHeightProperty); set => SetValue(ColumnHeaderHeightProperty, value); }
        public bool IsColumnHeaderVisible { get => (bool)GetValue(IsColumnHeaderVisibleProperty); set => SetValue(IsColumnHeaderVisibleProperty, value); }
        public bool ShowGroupedColumns { get => (bool)GetValue(ShowGroupedColumnsProperty); set => SetValue(ShowGroupedColumnsProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public bool IsLoadMoreEnabled { get => (bool)GetValue(IsLoadMoreEnabledProperty); set => SetValue(IsLoadMoreEnabledProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand PullToRefreshCommand { get => (ICommand)GetValue(PullToRefreshCommandProperty); set => SetValue(PullToRefreshCommandProperty, value); }
        public ICommand LoadMoreCommand { get => (ICommand)GetValue(LoadMoreCommandProperty); set => SetValue(LoadMoreCommandProperty, value); }
        public ICommand RowTapCommand { get => (ICommand)GetValue(RowTapCommandProperty); set => SetValue(RowTapCommandProperty, value); }
        public bool IsEditing { get => (bool)GetValue(IsEditingProperty); private set => SetValue(IsEditingPropertyKey, value); }
        public GridColumn EditColumn { get => (GridColumn)GetValue(EditColumnProperty); private set => SetValue(EditColumnPropertyKey, value); }
        public int EditRowHandle { get => (int)GetValue(EditRowHandleProperty); private set => SetValue(EditRowHandlePropertyKey, value); }
        public object EditItem { get => GetValue(EditItemProperty); private set => SetValue(EditItemPropertyKey, value); }
        public DataTemplate GroupRowTemplate { get => (DataTemplate)GetValue(GroupRowTemplateProperty); set => SetValue(GroupRowTemplateProperty, value); }
        public DataTemplate ColumnHeaderContentTemplate { get => (DataTemplate)GetValue(ColumnHeaderContentTemplateProperty); set => SetValue(ColumnHeaderContentTemplateProperty, value); }
        public DataTemplate TotalSummaryTemplate { get => (DataTemplate)GetValue(TotalSummaryTemplateProperty); set => SetValue(TotalSummaryTemplateProperty, value); }
        public DataTemplate GroupCaptionTemplate { get => (DataTemplate)GetValue(GroupCaptionTemplateProperty); set => SetValue(GroupCaptionTemplateProperty, value); }
        public DataTemplate SwipeItemTemplate { get => (DataTemplate)GetValue(SwipeItemTemplateProperty); set => SetValue(SwipeItemTemplateProperty, value); }
        public bool AllowDragDropRows { get => (bool)GetValue(AllowDragDropRowsProperty); set => SetValue(AllowDragDropRowsProperty, value); }
        public bool AllowDragDropSortedRows { get => (bool)GetValue(AllowDragDropSortedRowsProperty); set => SetValue(AllowDragDropSortedRowsProperty, value); }
        public DataTemplate RowDragPreviewTemplate { get => (DataTemplate)GetValue(RowDragPreviewTemplateProperty); set => SetValue(RowDragPreviewTemplateProperty, value); }
        public DataTemplate RowDropPreviewTemplate { get => (DataTemplate)GetValue(RowDropPreviewTemplateProperty); set => SetValue(RowDropPreviewTemplateProperty, value); }
        public string FilterString { get => (string)GetValue(FilterStringProperty); set => SetValue(FilterStringProperty, value); }
        public CriteriaOperator FilterExpression { get => (CriteriaOperator)GetValue(FilterExpressionProperty); set => SetValue(FilterExpressionProperty, value); }
        public double AutoFilterRowHeight { get => (double)GetValue(AutoFilterRowHeightProperty); set => SetValue(AutoFilterRowHeightProperty, value); }
        public bool ShowAutoFilterRow { get => (bool)GetValue(ShowAutoFilterRowProperty); set => SetValue(ShowAutoFilterRowProperty, value); }
        public bool ShowFilterIcon { get => (bool)GetValue(ShowFilterIconProperty); set => SetValue(ShowFilterIconProperty, value); }
        public string ActualFilterString { get => (string)GetValue(ActualFilterStringProperty); private set => SetValue(ActualFilterStringPropertyKey, value); }
        public Color FilterIconColor { get => (Color)GetValue(FilterIconColorProperty); set => SetValue(FilterIconColorProperty, value); }
        public double FixedColumnSeparatorThickness { get => (double)GetValue(FixedColumnSeparatorThicknessProperty); set => SetValue(FixedColumnSeparatorThicknessProperty, value); }
        public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double VerticalLineThickness { get => (double)GetValue(VerticalLineThicknessProperty); set => SetValue(VerticalLineThicknessProperty, value); }
        public Color IndicatorColor { get => (Color)GetValue(IndicatorColorProperty); set => SetValue(IndicatorColorProperty, value); }
        public Color RowDragPreviewShadowColor { get => (Color)GetValue(RowDragPreviewShadowColorProperty); set => SetValue(RowDragPreviewShadowColorProperty, value); }
        public double TotalSummaryHeight { get => (double)GetValue(TotalSummaryHeightProperty); set => SetValue(TotalSummaryHeightProperty, value); }
        public VisibilityState TotalSummaryVisibility { get => (VisibilityState)GetValue(TotalSummaryVisibilityProperty); set => SetValue(TotalSummaryVisibilityProperty, value); }
        public DataTemplate GroupSummaryTemplate { get => (DataTemplate)GetValue(GroupSummaryTemplateProperty); set => SetValue(GroupSummaryTemplateProperty, value); }
        public RestoreCollectionsMode RestoreCollectionsMode { get => (RestoreCollectionsMode)GetValue(RestoreCollectionsModeProperty); set => SetValue(RestoreCollectionsModeProperty, value); }
        public SwipeItemAppearance SwipeItemAppearance { get => (SwipeItemAppearance)GetValue(SwipeItemAppearanceProperty); set => SetValue(SwipeItemAppearanceProperty, value); }
        public ColumnHeaderAppearance ColumnHeaderAppearance { get => (ColumnHeaderAppearance)GetValue(ColumnHeaderAppearanceProperty); set => SetValue(ColumnHeaderAppearanceProperty, value); }
        public CellAppearance CellAppearance { get => (CellAppearance)GetValue(CellAppearanceProperty); set => SetValue(CellAppearanceProperty, value); }
        public GroupRowAppearance GroupRowAppearance { get => (GroupRowAppearance)GetValue(GroupRowAppearanceProperty); set => SetValue(GroupRowAppearanceProperty, value); }
        public TotalSummaryAppearance TotalSummaryAppearance { get => (TotalSummaryAppearance)GetValue(TotalSummaryAppearanceProperty); set => SetValue(TotalSummaryAppearanceProperty, value); }

        /// <summary>
        /// By default the footer shows only when there is a total summary to show.
        /// </summary>
        internal bool IsTotalSummaryVisible => TotalSummaryVisibility == VisibilityState.Always
            || (TotalSummaryVisibility == VisibilityState.Default && TotalSummaries.Count > 0);
        #endregion properties

        /// <summary>
        /// The data provider behind rows, sorting, grouping, filtering and summaries. Several
        /// handlers below use it without a null check, so they must not run before it is assigned.
        /// </summary>
        DataGridDataProvider data;
        SortingColumnManager sortingColumnManager;
        /// <summary>
        /// True while ResetAutoGeneratedColumns or TryAutoGenerateColumns edit Columns in bulk;
        /// each clears it and then calls OnColumnsCollectionChanged once.
        /// </summary>
        bool lockOnColumnsCollectionChanged;
        /// <summary>
        /// Remembers which columns were generated, so a later reset removes only these and leaves
        /// declared columns in place.
        /// </summary>
        readonly List<GridColumn> autoGeneratedColumns = new List<GridColumn>();
        /// <summary>
        /// Assigned by InitFiltering; the filter handlers use it without a null check.
        /// </summary>
        GridFilter Filter { get; set; }

        #region property changes
        void OnSortModeChanged(GridSortMode oldValue, GridSortMode newValue) {
            // The old manager stops listening before the new one rewrites the columns' sort settings.
            SortingColumnManager = null;
            // The new manager is built from the current columns and data provider with the new
            // sort mode.
            SortingColumnManager = SortingColumnManager.Create(Columns, data, newValue, IsInitialized);
        }
        /// <summary>
        /// Columns follow the grid's flag; an editor left open on a grid that became read-only is
        /// closed without applying.
        /// </summary>
        void OnIsReadOnlyChanged(bool oldValue, bool newValue) {
            // Every column is told the grid's flag; OpenEditorCore reads the result through
            // ActualIsReadOnly.
            foreach(var column in Columns)
                column.IsParentReadOnly = newValue;
            // CloseEditor(false) drops the pending value instead of writing it to a grid that is
            // now read-only.
            if(newValue && IsEditing)
                CloseEditor(false);
        }
        void OnAutoExpandAllGroupsChanged(bool oldValue, bool newValue) {
            data.AutoExpandAllGroups = newValue;
        }
        void OnAdvancedColumnLayoutChanged(AdvancedColumnLayout oldValue) {
            // The old layout loses the grid's binding context and the new one gets it, so only the
            // current layout's bindings follow the grid's data context.
            if(oldValue != null)
                oldValue.BindingContext = null;
            if(AdvancedColumnLayout != null)
                AdvancedColumnLayout.BindingContext = BindingContext;
            GridView?.UpdateColumnLayout();
        }
        /// <summary>
        /// Each of these handlers forwards only to an attached GridView; with none they do nothing.
        /// </summary>
        void OnAllowCascadeUpdateChanged() => GridView?.UpdateAllowCascadeUpdate(AllowCascadeUpdate);
        void OnAllowVirtualHorizontalScrollingChanged() => GridView?.UpdateAllowVirtualHorizontalScrolling(AllowVirtualHorizontalScrolling);
        void OnScrollBarVisibilityChanged() => GridView?.UpdateHeaderSettings();
        void OnReduceHeightToContentChanged() => GridView?.SetReduceHeightToContent(ReduceHeightToContent);
        /// <summary>
        /// Row height shapes the whole layout, so the view is rebuilt rather than refreshed.
        /// </summary>
        void OnRowHeightChanged(double oldValue, double newValue) => GridView?.Rebuild();
        void UpdateColumnHeaderSettings() => GridView?.UpdateHeaderSettings();
        void OnShowGroupedColumnsChanged() => UpdateVisibleColumns();
        void OnIsPullToRefreshEnabledChanged() => GridView?.UpdatePullToRefresh(IsPullToRefreshEnabled);
        void OnIsLoadMoreEnabledChanged() => GridView?.UpdateLoadMore(IsLoadMoreEnabled);
        /// <summary>
        /// The native grid shows its refresh indicator on its own; the grid only tells it when the
        /// refresh is over.
        /// </summary>
        void OnIsRefreshingChanged() {
            // Setting IsRefreshing to true sends nothing here; StartPullToRefresh and
            // StartLoadMore set it while the native view shows its own indicator.
            if(!IsRefreshing)
                GridView?.EndRefreshing();
        }
        void OnPullToRefreshCommandChanged(ICommand oldValue, ICommand newValue) {
            // The old command is unhooked, so only the current command's CanExecuteChanged sends
            // updates; the enabled state is sent again after every swap.
            if(oldValue != null)
                oldValue.CanExecuteChanged -= OnPullToRefreshCanExecuteChanged;
            if(newValue != null)
                newValue.CanExecuteChanged += OnPullToRefreshCanExecuteChanged;
            OnIsPullToRefreshEnabledChanged();
        }
        void OnLoadMoreCommandChanged(ICommand oldValue, ICommand newValue) {
            if(oldValue != null)
                oldValue.CanExecuteChanged -= OnLoadMoreCanExecuteChanged;
            if(newValue != null)
                newValue.CanExecuteChanged += OnLoadMoreCanExecuteChanged;
            OnIsLoadMoreEnabledChanged();
        }
        void OnPullToRefreshCanExecuteChanged(object sender, EventArgs e) => OnIsPullToRefreshEnabledChanged();
        void OnLoadMoreCanExecuteChanged(object sender, EventArgs e) => OnIsLoadMoreEnabledChanged();
        void OnGroupRowTemplateChanged() => GridView?.Rebuild();
        void OnColumnHeaderContentTemplateChanged() => GridView?.UpdateHeaders();
        void OnTotalSummaryTemplateChanged() => GridView?.UpdateTotalSummaryPanel();
        void OnGroupCaptionTemplateChanged() => GridView?.UpdateRows();
        void OnAutoFilterRowHeightChanged(double oldValue, double newValue) => GridView?.UpdateFilterRowHeight(newValue);
        void OnShowAutoFilterRowChanged() {
            if(!ShowAutoFilterRow && IsEditing && EditRowHandle == AutoFilterRowHandle)
                CloseEditor(false);
            GridView?.UpdateShowFilterRow(ShowAutoFilterRow);
        }
        void OnShowFilterIconChanged() => GridView?.UpdateShowFilterIcon(ShowFilterIcon);
        void OnAppearancePropertyChanged() => GridView?.UpdateAppearance();
        /// <summary>
        /// The footer's visibility and height belong to the grid model, so the model is rebuilt
        /// before the footer is filled again.
        /// </summary>
        void UpdateTotalSummaryPanel() {
            GridView?.UpdateHeaderSettings();
            GridView?.UpdateTotalSummaryPanel();
        }
        void OnItemAppearanceChanged(DataGridItemAppearanceBase oldValue, DataGridItemAppearanceBase newValue) {
            // The Changed subscription moves to the new appearance object, then one update runs at
            // once with the new object as sender so the replacement is applied straight away.
            if(oldValue != null)
                oldValue.Changed -= OnItemAppearancePropertyChanged;
            if(newValue != null)
                newValue.Changed += OnItemAppearancePropertyChanged;
            OnItemAppearancePropertyChanged(newValue, EventArgs.Empty);
        }
        void OnItemAppearancePropertyChanged(object sender, EventArgs e) {
            // Swipe item appearance has its own native update; everything else, including a null
            // sender when an appearance is removed, refreshes the whole appearance.
            if(sender is SwipeItemAppearance)
                UpdateNativeSwipeItemsAppearance();
            else
                OnAppearancePropertyChanged();
        }
        internal void UpdateNativeSwipeItemsAppearance() => GridView?.UpdateSwipeItemsAppearance();
        void IAppearanceOwner.OnAppearanceChanged(bool isThemeChanged) => OnAppearancePropertyChanged();
        bool IAppearanceOwner.IsLoaded => IsLoaded;
        #endregion property changes

        #region columns
        /// <summary>
        /// Column changes go where they matter: visibility and order rebuild the visible columns,
        /// auto-filter settings rebuild the filter, unbound settings the data, captions and sorting
        /// the headers; any other setting rebuilds the view.
        /// </summary>
        void OnColumnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Only GridColumn instances are hooked to this handler, so the cast holds.
            var column = (GridColumn)sender;
            switch(e.PropertyName) {
                // IsGrouped belongs here because grouped columns are hidden unless
                // ShowGroupedColumns is set.
                case nameof(GridColumn.IsVisible):
                case nameof(GridColumn.VisibleIndex):
                case nameof(GridColumn.IsGrouped):
                    UpdateVisibleColumns();
                    break;
                case nameof(GridColumn.AutoFilterValue):
                case nameof(GridColumn.AutoFilterCondition):
                case nameof(GridColumn.FilterMode):
                    // Apply rebuilds the whole filter from FilterExpression and every column's
                    // auto-filter value, not just this column's part.
                    Filter.Apply();
                    break;
                case nameof(GridColumn.AllowAutoFilter):
                    Filter.Apply();
                    GridView?.UpdateHeaders();
                    break;
                case nameof(GridColumn.ShowFilterIcon):
                    // A column that does not allow auto-filtering never shows the icon; a hidden
                    // column passes index -1.
                    GridView?.UpdateShowFilterIcon(column.AllowAutoFilter ? column.ShowFilterIcon : false, GetVisibleColumnIndex(column));
                    break;
                case nameof(GridColumn.FieldName):
                case nameof(GridColumn.UnboundType):
                    // A new field name or unbound type changes what the column reads, so the
                    // unbound columns are set up again first, the filter is applied again because
                    // its criteria name fields, and the view is rebuilt last.
                    data.UpdateUnboundColumns();
                    Filter.Apply();
                    GridView?.Rebuild();
                    break;
                case nameof(GridColumn.Caption):
                case nameof(GridColumn.SortOrder):
                case nameof(GridColumn.SortIndex):
                case nameof(GridColumn.HeaderContentTemplate):
                    GridView?.UpdateHeaders();
                    break;
                case nameof(GridColumn.Width):
                case nameof(GridColumn.MinWidth):
                case nameof(GridColumn.MaxWidth):
                case nameof(GridColumn.FixedStyle):
                case nameof(GridColumn.Row):
                case nameof(GridColumn.Column):
                case nameof(GridColumn.RowSpan):
                case nameof(GridColumn.ColumnSpan):
                    GridView?.UpdateColumnLayout();
                    break;
                // DisplayFormat shapes both the cell texts and the total summary texts, so both
                // are refreshed.
                case nameof(GridColumn.DisplayFormat):
                    GridView?.UpdateRows();
                    GridView?.UpdateTotalSummaries();
                    break;
                default:
                    // A column property with no case of its own rebuilds the whole view.
                    GridView?.Rebuild();
                    break;
            }
        }
        /// <summary>
        /// Visible columns are the shown ones, grouped columns only with ShowGroupedColumns. A
        /// column with a VisibleIndex takes that position; the others (-1) keep collection order.
        /// </summary>
        void UpdateVisibleColumns() {
            // With columns A(-1), B(0), C(-1), D(5), result starts as [A, C]; B goes in at 0
            // giving [B, A, C], and D at Math.Min(5, 3) = 3 giving [B, A, C, D]. Two columns with
            // the same index both go in there, the later one ahead of the earlier.
            var shown = Columns.Where(c => c.IsVisible && IsColumnVisibleInHeaders(c)).ToList();
            var result = shown.Where(c => c.VisibleIndex < 0).ToList();
            foreach(var column in shown.Where(c => c.VisibleIndex >= 0).OrderBy(c => c.VisibleIndex))
                result.Insert(Math.Min(column.VisibleIndex, result.Count), column);
            // A new list replaces the old one, so visible column indices taken before this call
            // refer to the old order.
            VisibleColumns = result;
            GridView?.Rebuild();
            GridView?.UpdateTotalSummaries();
        }
        /// <summary>
        /// An index out of range, such as -1 for no column, gives null instead of an exception.
        /// </summary>
        internal GridColumn GetColumnByVisibleIndex(int index) => index >= 0 && index < VisibleColumns.Count ? VisibleColumns[index] : null;
        /// <summary>
        /// Columns are compared by reference; -1 means the column is not visible.
        /// </summary>
        internal int GetVisibleColumnIndex(GridColumn column) {
            for(int i = 0; i < VisibleColumns.Count; i++) {
                if(VisibleColumns[i] == column)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// The binding context of a templated cell, refilled in place when the view gives one back.
        /// </summary>
        internal CellData UpdateOrCreateCellData(int rowIndex, string fieldName, object reuseCellData) {
            int rowHandle = GetRowHandleByVisibleIndex(rowIndex);
            // Anything that is not a CellData, null included, is replaced by a new object.
            var cellData = reuseCellData as CellData ?? new CellData();
            var value = GetCellValue(rowHandle, fieldName);
            cellData.Index = new CellIndex(rowHandle, fieldName);
            cellData.Item = GetRowItem(rowHandle);
            cellData.Value = value;
            cellData.DisplayText = GetCellDisplayText(value, rowHandle, fieldName);
            // Compared with the single SelectedRowHandle.
            cellData.IsSelected = rowHandle == SelectedRowHandle;
            // A refilled object starts out unchanged, so a flag from its previous cell does not
            // carry over.
            cellData.IsValueChanged = false;
            return cellData;
        }
        internal TotalSummaryData GetTotalSummaryModel(int columnIndex) {
            var column = GetColumnByVisibleIndex(columnIndex);
            // A visible index with no column gives a model with a null Column.
            return new TotalSummaryData() { Column = column, Summary = GetTotalSummaryDisplayText(column) };
        }
        /// <summary>
        /// An unknown field gives a null format, and its caption falls back to the field name
        /// itself.
        /// </summary>
        string GetDisplayFormatByFieldName(string fieldName) => Columns[fieldName]?.DisplayFormat;
        string GetCaptionByFieldName(string fieldName) => Columns[fieldName]?.ActualCaption ?? fieldName;
        /// <summary>
        /// One text per total summary of the column that has a value, in the summary's own format
        /// or as the summary kind and the value in the column's format.
        /// </summary>
        internal List<string> GetTotalSummariesCollection(GridColumn column) {
            var result = new List<string>();
            if(column == null)
                return result;
            // Texts come out in the order of TotalSummaries; a summary with a null SummaryValue
            // adds nothing.
            foreach(var summary in TotalSummaries) {
                var value = summary.SummaryValue;
                if(summary.FieldName == column.FieldName && value != null)
                    result.Add(DisplayTextHelper.Instance.GetTotalSummaryString(column.DisplayFormat, summary.DisplayFormat, summary.FieldName, summary.Type, value, column.ActualCaption));
            }
            return result;
        }
        #endregion columns

        #region summaries
        void OnTotalSummaryItemAdding(object sender, GridColumnSummary item) {
            // Parent and BindingContext are set so the summary's bindings resolve against the
            // grid's context; its changes go to OnTotalSummaryPropertyChanged.
            item.Parent = this;
            item.BindingContext = BindingContext;
            item.PropertyChanged += OnTotalSummaryPropertyChanged;
        }
        void OnTotalSummaryItemRemoving(object sender, GridColumnSummary item) {
            // Unhooked so a summary that was removed no longer triggers recalculation.
            item.Parent = null;
            item.PropertyChanged -= OnTotalSummaryPropertyChanged;
        }
        void OnTotalSummariesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Recalculated first, then UpdateTotalSummaryPanel, because a change in the number of
            // summaries can show or hide the footer.
            data.UpdateTotalSummaries();
            UpdateTotalSummaryPanel();
        }
        /// <summary>
        /// A new field, type or null handling is calculated again; a new value or format only
        /// refreshes the footer.
        /// </summary>
        void OnTotalSummaryPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // A calculation property recalculates and refreshes; SummaryValue or DisplayFormat
            // only refreshes; any other property does nothing.
            if(IsSummaryCalculationProperty(e.PropertyName))
                data.UpdateTotalSummaries();
            else if(e.PropertyName != nameof(GridColumnSummary.SummaryValue) && e.PropertyName != nameof(GridColumnSummary.DisplayFormat))
                return;
            GridView?.UpdateTotalSummaries();
        }
        static bool IsSummaryCalculationProperty(string propertyName) {
            return propertyName == nameof(GridColumnSummary.FieldName) || propertyName == nameof(GridColumnSummary.Type) || propertyName == nameof(GridColumnSummary.IgnoreNullValues);
        }
        void OnGroupSummaryItemAdding(object sender, GridColumnSummary item) {
            // Set up the same way as a total summary, but changes go to
            // OnGroupSummaryPropertyChanged.
            item.Parent = this;
            item.BindingContext = BindingContext;
            item.PropertyChanged += OnGroupSummaryPropertyChanged;
        }
        void OnGroupSummaryItemRemoving(object sender, GridColumnSummary item) {
            item.Parent = null;
            item.PropertyChanged -= OnGroupSummaryPropertyChanged;
        }
        void OnGroupSummariesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            data.UpdateGroupSummaries();
            GridView?.UpdateRows();
        }
        // Group rows hold copies of the summaries, so a new format is copied to them again.
        void OnGroupSummaryPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Any property other than the calculation ones and DisplayFormat, SummaryValue
            // included, is ignored.
            if(IsSummaryCalculationProperty(e.PropertyName) || e.PropertyName == nameof(GridColumnSummary.DisplayFormat))
                data.UpdateGroupSummaries();
            else
                return;
            GridView?.UpdateRows();
        }
        /// <summary>
        /// Refreshes the one row of the group whose summary value changed.
        /// </summary>
        internal void UpdateGroupSummaryValue(int rowHandle) => UpdateRow(rowHandle);
        #endregion summaries

        #region auto-generation
        /// <summary>
        /// Removes the columns generated for the previous source; declared columns stay.
        /// </summary>
        void ResetAutoGeneratedColumns() {
            // With nothing generated there is no change and OnColumnsCollectionChanged is not
            // called.
            if(autoGeneratedColumns.Count == 0)
                return;
            // The flag is cleared in finally, so a failing Remove does not leave column handling
            // locked.
            lockOnColumnsCollectionChanged = true;
            try {
                foreach(var column in autoGeneratedColumns)
                    Columns.Remove(column);
            } finally {
                lockOnColumnsCollectionChanged = false;
            }
            autoGeneratedColumns.Clear();
            OnColumnsCollectionChanged();
        }
        /// <summary>
        /// Auto generates only when no column is declared, Add adds columns for the fields that
        /// have none, Replace drops the declared columns first, None never generates. A handler of
        /// AutoGeneratingColumn can cancel a column.
        /// </summary>
        void TryAutoGenerateColumns() {
            var mode = AutoGenerateColumnsMode;
            // In Auto mode one declared column is enough to skip generation; an empty Columns is
            // filled.
            if(mode == AutoGenerateColumnsMode.None || (mode == AutoGenerateColumnsMode.Auto && Columns.Count > 0))
                return;
            lockOnColumnsCollectionChanged = true;
            try {
                if(mode == AutoGenerateColumnsMode.Replace)
                    Columns.Clear();
                foreach(var column in GenerateColumns()) {
                    // A column whose field already has a column is skipped, and so is one an
                    // AutoGeneratingColumn handler cancels.
                    if(Columns[column.FieldName] != null || !RaiseAutoGeneratingColumn(column))
                        continue;
                    // Only columns actually added are remembered for ResetAutoGeneratedColumns.
                    autoGeneratedColumns.Add(column);
                    Columns.Add(column);
                }
            } finally {
                lockOnColumnsCollectionChanged = false;
            }
            OnColumnsCollectionChanged();
        }
        /// <summary>
        /// A source that knows its columns gives them; otherwise there is one column per public
        /// property of the item type, its kind chosen by the property type.
        /// </summary>
        IEnumerable<GridColumn> GenerateColumns() {
            // A source that implements IGridColumnsProvider decides its columns itself, and the
            // type checks below are skipped.
            if(ItemsSource is IGridColumnsProvider provider)
                return provider.GenerateColumns();
            var itemType = GetItemType(ItemsSource);
            if(itemType == null)
                return Enumerable.Empty<GridColumn>();
            // Properties that are not browsable get no column; ToList builds the columns once.
            return TypeDescriptor.GetProperties(itemType).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable)
                .Select(p => CreateColumn(p.Name, p.PropertyType)).ToList();
        }
        static Type GetItemType(object source) {
            if(source is not IEnumerable items)
                return null;
            // A List<Order> gives Order. When the only IEnumerable<T> is IEnumerable<object>, or
            // there is none, as for an ArrayList, the runtime type of the first item is used; an
            // empty untyped source gives null and no columns.
            var enumerable = source.GetType().GetInterfaces().FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            var type = enumerable?.GetGenericArguments()[0];
            if(type == null || type == typeof(object))
                type = items.Cast<object>().FirstOrDefault()?.GetType();
            return type;
        }
        static GridColumn CreateColumn(string fieldName, Type type) {
            // Nullable types are unwrapped first, so an int? property gets a NumberColumn and a
            // bool? a CheckBoxColumn.
            type = Nullable.GetUnderlyingType(type) ?? type;
            GridColumn column;
            if(type == typeof(bool))
                column = new CheckBoxColumn();
            else if(type == typeof(DateTime))
                column = new DateColumn();
            else if(type == typeof(TimeSpan))
                column = new TimeColumn();
            else if(typeof(ImageSource).IsAssignableFrom(type) || type == typeof(byte[]))
                column = new ImageColumn();
            else if(!type.IsEnum && Type.GetTypeCode(type) >= TypeCode.SByte && Type.GetTypeCode(type) <= TypeCode.Decimal)
                column = new NumberColumn();
            else
                column = new TextColumn();
            column.FieldName = fieldName;
            return column;
        }
        #endregion auto-generation

        #region filtering
        void InitFiltering() {
            // The filter must exist before any filter or column handler runs, since they call it
            // without a null check.
            Filter = new GridFilter(this);
        }
        void OnFilterStringChanged(string oldValue, string newValue) => Filter.OnFilterStringChanged(newValue);
        void OnFilterExpressionChanged() => Filter.OnFilterExpressionChanged();
        /// <summary>
        /// The native view's focused row follows the selection by visible index; a selected row
        /// that is not visible gives a negative index.
        /// </summary>
        void UpdateFocusedRowIndex() => GridView?.SetFocusedRowIndex(GetRowVisibleIndex(SelectedRowHandle));

        /// <summary>
        /// Keeps FilterString and FilterExpression in step, joins FilterExpression with the
        /// auto-filter row's criteria into the actual filter and hands it to the data engine.
        /// </summary>
        sealed class GridFilter {
            readonly DataGridView grid;
            /// <summary>
            /// True while one of the two filter properties is being written from the other, so the
            /// change notification that write causes returns early instead of echoing back.
            /// </summary>
            bool isSyncing;
            /// <summary>
            /// Above zero while ClearFilter runs; Apply then returns at once so the many changes
            /// apply once.
            /// </summary>
            int lockCount;
            public GridFilter(DataGridView grid) {
                this.grid = grid;
            }
            public void OnFilterStringChanged(string filterString) {
                if(isSyncing)
                    return;
                // Setting FilterExpression here calls OnFilterExpressionChanged, which returns
                // early because isSyncing is true, so FilterString is not rewritten from the
                // parsed expression.
                Sync(() => grid.FilterExpression = CriteriaOperator.TryParse(filterString));
                Apply();
            }
            public void OnFilterExpressionChanged() {
                if(isSyncing)
                    return;
                // A null expression is written as an empty FilterString.
                Sync(() => grid.FilterString = grid.FilterExpression is null ? string.Empty : grid.FilterExpression.ToString());
                Apply();
            }
            void Sync(Action action) {
                isSyncing = true;
                try {
                    action();
                } finally {
                    isSyncing = false;
                }
            }
            /// <summary>
            /// Clears the filter expression and every auto-filter value, applying once at the end.
            /// </summary>
            public void ClearFilter() {
                // Each AutoFilterValue change and the FilterExpression change reach Apply through
                // their handlers and return there while lockCount is above zero; FilterString is
                // still kept in step through Sync.
                lockCount++;
                try {
                    foreach(var column in grid.Columns)
                        column.AutoFilterValue = null;
                    grid.FilterExpression = null;
                } finally {
                    lockCount--;
                }
                Apply();
            }
            public void Apply() {
                if(lockCount > 0)
                    return;
                var criteria = new List<CriteriaOperator>();
                // is null checks the reference itself and does not use any equality operator the
                // type may define.
                if(!(grid.FilterExpression is null))
                    criteria.Add(grid.FilterExpression);
                criteria.AddRange(GetAutoFilters().Select(f => f.FilterExpression));
                // A FilterExpression plus a Contains auto-filter on Customer become one And of
                // both; with neither, the filter is null and ActualFilterString is empty.
                var actual = criteria.Count == 0 ? null : CriteriaOperator.And(criteria);
                grid.ActualFilterString = actual is null ? string.Empty : actual.ToString();
                grid.data.SetFilter(actual);
            }
            IEnumerable<GridAutoFilter> GetAutoFilters() {
                foreach(var column in grid.Columns) {
                    // A column takes part only if it allows auto-filtering, has a value and has a
                    // FieldName.
                    if(!column.AllowAutoFilter || column.AutoFilterValue == null || string.IsNullOrEmpty(column.FieldName))
                        continue;
                    yield return new GridAutoFilter() { Column = column, FilterExpression = CreateAutoFilterCriteria(column.FieldName, column.AutoFilterCondition, column.AutoFilterValue) };
                }
            }
            /// <summary>
            /// Contains and StartsWith compare texts; Lookup matches the day of a date; any other
            /// condition, or a value that is not a date, matches the value.
            /// </summary>
            static CriteriaOperator CreateAutoFilterCriteria(string fieldName, DataFilterCondition condition, object value) {
                var property = new OperandProperty(fieldName);
                switch(condition) {
                    case DataFilterCondition.Contains:
                        // The value is compared as text, so a numeric value 42 searches for "42".
                        return new FunctionOperator(FunctionOperatorType.Contains, property, new OperandValue(value.ToString()));
                    case DataFilterCondition.StartsWith:
                        return new FunctionOperator(FunctionOperatorType.StartsWith, property, new OperandValue(value.ToString()));
                    // A Lookup date with a time part still matches the whole day, from midnight of
                    // its date up to but not including the next midnight. A Lookup value that is
                    // not a DateTime falls to plain equality.
                    case DataFilterCondition.Lookup when value is DateTime date:
                        return CreateRange(property, date.Date, date.Date.AddDays(1));
                    default:
                        return new BinaryOperator(property, new OperandValue(value), BinaryOperatorType.Equal);
                }
            }
            static CriteriaOperator CreateRange(OperandProperty property, DateTime from, DateTime to) {
                // The lower bound is inclusive and the upper exclusive, so a value at the next
                // midnight belongs to the next day.
                return CriteriaOperator.And(new CriteriaOperator[] {
                    new BinaryOperator(property, new OperandValue(from), BinaryOperatorType.GreaterOrEqual),
                    new BinaryOperator(property, new OperandValue(to), BinaryOperatorType.Less) });
            }
        }
        #endregion filtering
    }
}
