/*
 * The static constructor registers every bindable property of the grid view once per type, before
 * any instance can read or set them. Most properties come from
 * BindingUtils.Instance.CreateBindableProperty, which takes a lambda naming the CLR property, an
 * optional default, an optional binding mode and a propertyChanged callback. Each callback casts
 * the sender back to DataGridView and forwards to an instance handler, so the per-instance logic
 * lives in other parts of the class. Read-only properties are created as keys. A BindableRegistrar
 * then creates the appearance properties, and the step ends by registering the platform handler
 * and setting the text localizer.
 */
using System;
using System.Windows.Input;
using DevExpress.Data.Filtering;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.DataGrid {
    public partial class DataGridView : View, IDataGrid, IAppearanceOwner, IGridDataProvider, ICellDataProvider {
        #region static

        /// <summary>
        /// Runs once, before the first instance is created or the first static member is used. The
        /// statements run in order, so registrar must be assigned before the appearance properties
        /// that use it. DataGridTestInitializer.AllowCascadeUpdateDefaultValue is also read only at
        /// this moment.
        /// </summary>
        static DataGridView() {
            // The callback ignores the old and new values and calls OnItemsSourceChanged. That
            // handler has to read the current ItemsSource from the property itself.
            ItemsSourceProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, object>(o => o.ItemsSource,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnItemsSourceChanged());
            AllowLiveDataShapingProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowLiveDataShaping,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnAllowLiveDataShapingChanged());
            AutoGenerateColumnsModeProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, AutoGenerateColumnsMode>(o => o.AutoGenerateColumnsMode, AutoGenerateColumnsMode.Auto);
            AllowSortProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowSort, true);
            // Both values reach OnSortModeChanged as GridSortMode, so the handler can compare
            // them. An example is a switch from Single to another mode.
            SortModeProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, GridSortMode>(o => o.SortMode, GridSortMode.Single,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnSortModeChanged((GridSortMode)oldValue, (GridSortMode)newValue));
            AllowGroupCollapseProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowGroupCollapse, true);
            // OnIsReadOnlyChanged receives both the previous and the new flag as bools.
            IsReadOnlyProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsReadOnly,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnIsReadOnlyChanged((bool)oldValue, (bool)newValue));
            EditorShowModeProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, EditorShowMode>(o => o.EditorShowMode, EditorShowMode.Never);
            AutoExpandAllGroupsProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AutoExpandAllGroups, true,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnAutoExpandAllGroupsChanged((bool)oldValue, (bool)newValue));
            // Only the previous layout is passed. The new layout is available from
            // AdvancedColumnLayout when the handler runs.
            AdvancedColumnLayoutProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, AdvancedColumnLayout>(o => o.AdvancedColumnLayout,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnAdvancedColumnLayoutChanged((AdvancedColumnLayout)oldValue));
            AllowGroupProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowGroup, true);
            AllowDeleteRowsProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowDeleteRows, true);
            AllowResizeColumnsProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowResizeColumns, true);
            AllowInitiallySelectedRowProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowInitiallySelectedRow, true);
            // Changing SelectionMode calls UpdateSelectionStrategy. The SelectedRowHandle and
            // SelectedItem callbacks below forward to the selectionStrategy field as it stands at
            // the moment of each change.
            SelectionModeProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, SelectionMode>(o => o.SelectionMode, SelectionMode.Single, 
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).UpdateSelectionStrategy());
            // TwoWay lets a selection made inside the grid flow back to a bound source. The
            // default is InvalidRowHandle. The callback dereferences selectionStrategy with no
            // null check, so that field has to be set on the instance before this property can
            // change.
            SelectedRowHandleProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, int>(o => o.SelectedRowHandle, DataGridView.InvalidRowHandle, BindingMode.TwoWay,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).selectionStrategy.OnSelectedRowHandleChanged((int)newValue));
            // Like SelectedRowHandle, this is TwoWay and is handled by the current
            // selectionStrategy. Only the new item is passed on.
            SelectedItemProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, object>(o => o.SelectedItem, null, BindingMode.TwoWay,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).selectionStrategy.OnSelectedItemChanged(newValue));
            // The default comes from a static value read here, once. Changing
            // DataGridTestInitializer.AllowCascadeUpdateDefaultValue later does not alter the
            // default of this already registered property.
            AllowCascadeUpdateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowCascadeUpdate, DataGridTestInitializer.AllowCascadeUpdateDefaultValue,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnAllowCascadeUpdateChanged());
            AllowCascadeTreeCreationProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowCascadeTreeCreation, false);
            AllowVirtualHorizontalScrollingProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowVirtualHorizontalScrolling, false,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnAllowVirtualHorizontalScrollingChanged());
            // The vertical and horizontal scroll bar flags share OnScrollBarVisibilityChanged.
            // That handler is not told which flag changed.
            IsVerticalScrollBarVisibleProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsVerticalScrollBarVisible, true,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnScrollBarVisibilityChanged());
            IsHorizontalScrollBarVisibleProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsHorizontalScrollBarVisible, true,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnScrollBarVisibilityChanged());
            ReduceHeightToContentProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.ReduceHeightToContent, false,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnReduceHeightToContentChanged());
            // RowHeight and GroupRowHeight both call OnRowHeightChanged with only the old and new
            // doubles, so the handler cannot tell which of the two changed. Both default to -1.0.
            RowHeightProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.RowHeight, -1.0,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnRowHeightChanged((double)oldValue, (double)newValue));
            GroupRowHeightProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.GroupRowHeight, -1.0,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnRowHeightChanged((double)oldValue, (double)newValue));
            FullSwipeModeProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, FullSwipeMode>(o => o.FullSwipeMode, FullSwipeMode.Both);
            // ColumnHeaderHeight and IsColumnHeaderVisible both call UpdateColumnHeaderSettings,
            // which receives no values and must read both properties.
            ColumnHeaderHeightProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.ColumnHeaderHeight, -1.0,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).UpdateColumnHeaderSettings());
            IsColumnHeaderVisibleProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsColumnHeaderVisible, true,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).UpdateColumnHeaderSettings());
            ShowGroupedColumnsProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.ShowGroupedColumns, false,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnShowGroupedColumnsChanged());

            IsPullToRefreshEnabledProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsPullToRefreshEnabled, false,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnIsPullToRefreshEnabledChanged());
            IsLoadMoreEnabledProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsLoadMoreEnabled, false,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnIsLoadMoreEnabledChanged());
            // TwoWay lets a value the grid sets itself reach a bound source. OnIsRefreshingChanged
            // runs on every change, whichever side makes it.
            IsRefreshingProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsRefreshing, false, BindingMode.TwoWay,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnIsRefreshingChanged());
            // The values are converted with `as ICommand`, so an unset or cleared command reaches
            // the handler as null rather than throwing. The same holds for LoadMoreCommand below.
            PullToRefreshCommandProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, ICommand>(o => o.PullToRefreshCommand,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnPullToRefreshCommandChanged(oldValue as ICommand, newValue as ICommand));
            LoadMoreCommandProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, ICommand>(o => o.LoadMoreCommand,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnLoadMoreCommandChanged(oldValue as ICommand, newValue as ICommand));
            // No change callback is given, so RowTapCommand is only read from the property when it
            // is needed.
            RowTapCommandProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, ICommand>(o => o.RowTapCommand);

            // The key is kept for setting the value from inside the class. Only its
            // BindableProperty is exposed, so outside code can read and bind to IsEditing but
            // cannot set it. EditColumn, EditRowHandle and EditItem follow the same pattern.
            IsEditingPropertyKey = BindingUtils.Instance.CreateBindablePropertyReadOnly<DataGridView, bool>(o => o.IsEditing, false);
            IsEditingProperty = IsEditingPropertyKey.BindableProperty;
            EditColumnPropertyKey = BindingUtils.Instance.CreateBindablePropertyReadOnly<DataGridView, GridColumn>(o => o.EditColumn, null);
            EditColumnProperty = EditColumnPropertyKey.BindableProperty;
            // The default matches SelectedRowHandle's default, InvalidRowHandle.
            EditRowHandlePropertyKey = BindingUtils.Instance.CreateBindablePropertyReadOnly<DataGridView, int>(o => o.EditRowHandle, InvalidRowHandle);
            EditRowHandleProperty = EditRowHandlePropertyKey.BindableProperty;
            EditItemPropertyKey = BindingUtils.Instance.CreateBindablePropertyReadOnly<DataGridView, object>(o => o.EditItem, null);
            EditItemProperty = EditItemPropertyKey.BindableProperty;

            // Each template property has its own handler, so swapping one template only triggers
            // the update for that part.
            GroupRowTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.GroupRowTemplate, null,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnGroupRowTemplateChanged());
            ColumnHeaderContentTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.ColumnHeaderContentTemplate, null,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnColumnHeaderContentTemplateChanged());
            TotalSummaryTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.TotalSummaryTemplate, null,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnTotalSummaryTemplateChanged());
            GroupCaptionTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.GroupCaptionTemplate, null,
                propertyChanged: (x, oldValue, newValue) => ((DataGridView)x).OnGroupCaptionTemplateChanged());
            // SwipeItemTemplate, the drag and drop flags and their preview templates below have no
            // change callbacks. Their current values are read when used.
            SwipeItemTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.SwipeItemTemplate, null);

            AllowDragDropRowsProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowDragDropRows, false);
            AllowDragDropSortedRowsProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowDragDropSortedRows, false);
            RowDragPreviewTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.RowDragPreviewTemplate, null);
            RowDropPreviewTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.RowDropPreviewTemplate, null);

            // Defaults to string.Empty rather than null. OnFilterStringChanged receives both
            // strings, while the FilterExpression callback below receives neither.
            FilterStringProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, string>(o => o.FilterString, string.Empty,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).OnFilterStringChanged((string)ov, (string)nv));
            FilterExpressionProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, CriteriaOperator>(o => o.FilterExpression, null,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).OnFilterExpressionChanged());
            // OnAutoFilterRowHeightChanged receives the old and new heights. The default of -1.0
            // is the same one the other height properties use.
            AutoFilterRowHeightProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.AutoFilterRowHeight, -1.0,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).OnAutoFilterRowHeightChanged((double)ov, (double)nv));
            ShowAutoFilterRowProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.ShowAutoFilterRow, false,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).OnShowAutoFilterRowChanged());
            ShowFilterIconProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.ShowFilterIcon, true,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).OnShowFilterIconChanged());
            // ActualFilterString is read-only and defaults to string.Empty. It can only be set
            // from inside the class through ActualFilterStringPropertyKey.
            ActualFilterStringPropertyKey = BindingUtils.Instance.CreateBindablePropertyReadOnly<DataGridView, string>(o => o.ActualFilterString, string.Empty);
            ActualFilterStringProperty = ActualFilterStringPropertyKey.BindableProperty;
            // FilterIconColor and the border, line, separator, indicator and drag shadow
            // properties below all route to OnAppearancePropertyChanged, which receives no values.
            FilterIconColorProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, Color>(o => o.FilterIconColor, DXColor.Default,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged());
            FixedColumnSeparatorThicknessProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.FixedColumnSeparatorThickness, -1.0,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged());
            BorderThicknessProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, Thickness>(o => o.BorderThickness, new Thickness(0),
                propertyChanged: (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged());
            BorderColorProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, Color>(o => o.BorderColor, DXColor.Default,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged());
            VerticalLineThicknessProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.VerticalLineThickness, -1.0,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged());
            IndicatorColorProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, Color>(o => o.IndicatorColor, DXColor.Default,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged());
            RowDragPreviewShadowColorProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, Color>(o => o.RowDragPreviewShadowColor, DXColor.Default,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).OnAppearancePropertyChanged());

            // Height and visibility of the total summary both call UpdateTotalSummaryPanel.
            TotalSummaryHeightProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.TotalSummaryHeight, -1.0,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).UpdateTotalSummaryPanel());
            TotalSummaryVisibilityProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, VisibilityState>(o => o.TotalSummaryVisibility, VisibilityState.Default,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).UpdateTotalSummaryPanel());
            // The null-conditional call means a template set while GridView is null triggers no
            // update and is not queued.
            GroupSummaryTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.GroupSummaryTemplate, null,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).GridView?.UpdateRows());

            // RestoreCollectionsMode defaults to Reset and has no callback.
            RestoreCollectionsModeProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, RestoreCollectionsMode>(o => o.RestoreCollectionsMode, RestoreCollectionsMode.Reset);

            // The registrar must exist before the appearance properties further down are created
            // from it.
            registrar = BindableRegistrar.New<DataGridView>();
            // A change to FixedColumnSeparatorWidth is copied into FixedColumnSeparatorThickness,
            // which in turn fires OnAppearancePropertyChanged. For example, setting the width to
            // 2.0 sets the thickness to 2.0. Both default to -1.0, and MAUI runs propertyChanged
            // only when a value changes, so an untouched width never overwrites the thickness. The
            // copy goes one way only: setting the thickness leaves the width unchanged.
            FixedColumnSeparatorWidthProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.FixedColumnSeparatorWidth, defaultValue: -1.0,
                propertyChanged: (x, ov, nv) => ((DataGridView)x).FixedColumnSeparatorThickness = (double)nv);
            // Registering DataGridViewHandler in the static constructor puts the handler mapping
            // in place before the first DataGridView instance exists.
            DevExpressHandlers.TryAddHandler<DataGridView, DevExpress.Maui.DataGrid.Internal.DataGridViewHandler>();
            // The registrar lambdas are typed, so `it` is already a DataGridView and the values
            // need no casts. All five appearance properties, SwipeItemAppearance through
            // TotalSummaryAppearance, share OnItemAppearanceChanged with their old and new
            // objects.
            SwipeItemAppearanceProperty = registrar.Create<SwipeItemAppearance>(x => x.SwipeItemAppearance).WhenChanged((it, oldValue, newValue) => it.OnItemAppearanceChanged(oldValue, newValue)).AsProperty();
            ColumnHeaderAppearanceProperty = registrar.Create<ColumnHeaderAppearance>(x => x.ColumnHeaderAppearance).WhenChanged((it, oldValue, newValue) => it.OnItemAppearanceChanged(oldValue, newValue)).AsProperty();
            CellAppearanceProperty = registrar.Create<CellAppearance>(x => x.CellAppearance).WhenChanged((it, oldValue, newValue) => it.OnItemAppearanceChanged(oldValue, newValue)).AsProperty();
            GroupRowAppearanceProperty = registrar.Create<GroupRowAppearance>(x => x.GroupRowAppearance).WhenChanged((it, oldValue, newValue) => it.OnItemAppearanceChanged(oldValue, newValue)).AsProperty();
            TotalSummaryAppearanceProperty = registrar.Create<TotalSummaryAppearance>(x => x.TotalSummaryAppearance).WhenChanged((it, oldValue, newValue) => it.OnItemAppearanceChanged(oldValue, newValue)).AsProperty();
            // The localizer turns a string id into a GridStringId with Enum.Parse, which accepts
            // enum names and numeric strings. An id that matches neither throws ArgumentException
            // instead of falling back to a default text.
            DisplayTextHelper.Instance.Localizer = id => GridLocalizer.GetString(Enum.Parse<GridStringId>(id));
        }
        #endregion static
    }
}
