/*
 * Builds the native Android grid's model objects from a DataGridView. GetGridColumnModels turns
 * each visible column into a native column model chosen by column type, with edit and view
 * providers, appearance, alignment and layout position. GetModel wraps those column models with
 * appearance and behaviour settings and with row and column definitions derived from where the
 * columns are placed. UpdateSettings pushes a new GridAction, a freshly built model and the filter
 * and size settings onto a GridControl. Sizes in device-independent units go through DXToPixels
 * before they reach the native side.
 */
using Android.Content;
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Editform;
using DevExpress.Android.Grid.Models;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class ModelFactory {
		public static List<GridEditFormViewInfo> GetEditFormColumnModels(DataGridView formsGrid, Context context, ICellDataProvider dataProvider) {
			var viewInfos = new List<GridEditFormViewInfo>();
			var columns = GetGridColumnModels(context, formsGrid, dataProvider);
			// columns[i] lines up with VisibleColumns[i] because GetGridColumnModels adds exactly
			// one model per visible column in the same order.
			for(int i = 0; i < formsGrid.VisibleColumns.Count; i++) {
				var column = formsGrid.VisibleColumns[i];
				// EditFormCaption is used when it is non-empty. Otherwise the column's
				// ActualCaption is used.
				var caption = !string.IsNullOrEmpty(column.EditFormCaption) ? column.EditFormCaption : column.ActualCaption;
				viewInfos.Add(new GridEditFormViewInfo(columns[i], caption, column.ActualIsReadOnly));
			}
			return viewInfos;
		}
		public static GridControlModel GetModel(DataGridView formsGrid, GridControl nativeGrid, Context context) {
			var swipeButtons = SwipeHelper.CreateSwipeButtonModels(formsGrid, context);
			// formsGrid serves both as the grid and as the cell data provider for the column
			// models.
			var columns = GetGridColumnModels(context, formsGrid, formsGrid);
			var model = new GridControlModel(new DataProvider(formsGrid), columns, swipeButtons,
				FormsToNativeConverter.ToNativeTotalSummaryAppearance(context, formsGrid),
				FormsToNativeConverter.ToNativeGroupRowAppearance(context, formsGrid)) {
				BorderThickness = FormsToNativeConverter.ToRect(context, formsGrid.ActualAppearance.BorderThickness),
				BorderColor = (int)formsGrid.ActualAppearance.BorderColor.DXToNative(),
				IndicatorColor = (int)formsGrid.ActualAppearance.IndicatorColor.DXToNative(),
				RowHeight = (int)context.DXToPixels(formsGrid.RowHeight),
				GroupRowHeight = (int)context.DXToPixels(formsGrid.GroupRowHeight),
				IsGridHeaderVisible = formsGrid.IsColumnHeaderVisible,
				GridHeaderHeight = (int)context.DXToPixels(formsGrid.ColumnHeaderHeight),
				IsGridFooterVisible = formsGrid.IsTotalSummaryVisible,
				GridFooterHeight = (int)context.DXToPixels(formsGrid.TotalSummaryHeight),
				IsLoadMoreEnabled = formsGrid.IsLoadMoreEnabled,
				IsPullToRefreshEnabled = formsGrid.IsPullToRefreshEnabled,
				IsCascadeUpdateEnabled = formsGrid.AllowCascadeUpdate,
				IsCascadeTreeCreationEnabled = formsGrid.AllowCascadeTreeCreation,
				IsHorizontalVirtualizationEnabled = formsGrid.AllowVirtualHorizontalScrolling,
				ColumnHeaderViewProvider = new ColumnHeaderViewProvider(context, formsGrid),
				TotalSummaryViewProvider = new TotalSummaryViewProvider(context, formsGrid),
				DragPreviewTemplateProvider = new DragPreviewTemplateProvider(context, formsGrid),
				GroupRowViewProvider = formsGrid.GroupRowTemplate != null ? new GroupRowViewProvider(context, formsGrid) : null,
				GroupRowSummaryViewProvider = formsGrid.GroupSummaryTemplate != null ? new GroupRowSummaryViewProvider(context, formsGrid) : null,
				GroupRowValueViewProvider = new GroupRowValueViewProvider(context, formsGrid),
				AllowEndFullSwipe = formsGrid.FullSwipeMode.HasFlag(FullSwipeMode.End),
				AllowStartFullSwipe = formsGrid.FullSwipeMode.HasFlag(FullSwipeMode.Start),
				VerticalScrollBarVisibility = formsGrid.IsVerticalScrollBarVisible,
				HorizontalScrollBarVisibility = formsGrid.IsHorizontalScrollBarVisible,
				RowDragPreviewShadowColor = (int)formsGrid.ActualAppearance.RowDragPreviewShadowColor.DXToNative(),
			};

			// Finds how far the columns reach: usedColumnCount is the largest column index plus
			// span, and usedRowCount is the same for rows. For example, with no
			// AdvancedColumnLayout, a column with Column=1 and ColumnSpan=2 gives usedColumnCount
			// 3.
			int usedColumnCount = 0;
			int usedRowCount = 0;
			bool hasColumnsWithRowSpan = false;
			for(int i = 0; i < formsGrid.VisibleColumns.Count; i++) {
				GridColumn column = formsGrid.VisibleColumns[i];
				if(column.RowSpan > 1) {
					hasColumnsWithRowSpan = true;
				}
				// Negative column indexes are clamped to 0. Row is used as given.
				int columnIndex = Math.Max(0, column.Column);
				int columnSpan = GetMaxSpan(formsGrid, () => formsGrid.AdvancedColumnLayout.ColumnDefinitions, columnIndex, column.ColumnSpan);
				usedColumnCount = Math.Max(usedColumnCount, columnIndex + columnSpan);
				int rowSpan = GetMaxSpan(formsGrid, () => formsGrid.AdvancedColumnLayout.RowDefinitions, column.Row, column.RowSpan);
				usedRowCount = Math.Max(usedRowCount, column.Row + rowSpan);
			}
			// With no advanced layout and a single used column, where either no column spans rows
			// or only one row is used, the model gets one auto-sized row per used row and no
			// column definitions. Every other case builds explicit row and column definitions.
			if(formsGrid.AdvancedColumnLayout == null && usedColumnCount == 1 && (!hasColumnsWithRowSpan || usedRowCount == 1)) {
				model.SetRowDefinitions(Enumerable.Range(0, usedRowCount).Select(i => new GridLength(1d, 0, int.MaxValue, false, true)).ToArray());
				model.SetColumnDefinitions(null);
			} else {
				model.SetRowDefinitions(GetGridRowDefinitions(context, formsGrid, usedRowCount));
				model.SetColumnDefinitions(GetGridColumnDefinitions(context, formsGrid, usedColumnCount));
			}
			return model;
		}
		public static void UpdateSettings(DataGridView formsGrid, GridControl nativeGrid, Context context) {
			// The native focused row is taken from the selected row handle, converted to a visible
			// index.
			nativeGrid.FocusedRowIndex = formsGrid.GetRowVisibleIndex(formsGrid.SelectedRowHandle);
			nativeGrid.SetGridAction(new GridAction(formsGrid, context));
			nativeGrid.SetGridControlModel(GetModel(formsGrid, nativeGrid, context));
			nativeGrid.SetUpdateShouldRequestCustomCellStyle(formsGrid.ShouldRaiseCustomCellAppearance);
			nativeGrid.SetFilterRowVisible(formsGrid.ShowAutoFilterRow);
			nativeGrid.SetFilterRowHeight((int)nativeGrid.Context.DXToPixels(formsGrid.AutoFilterRowHeight));
			nativeGrid.SetShowFilterIcon(formsGrid.ShowFilterIcon);
			nativeGrid.SetFilterIconColor((int)formsGrid.ActualAppearance.FilterIconColor.DXToNative());
			nativeGrid.SetReduceHeightToContent(formsGrid.ReduceHeightToContent);
			nativeGrid.SetBackgroundColor(formsGrid.ActualAppearance.BackgroundColor.DXToNative());

			// The maximum size requests are converted with DXMaxToPixels rather than DXToPixels.
			nativeGrid.MaximumHeight = nativeGrid.Context.DXMaxToPixels(formsGrid.MaximumHeightRequest);
			nativeGrid.MaximumWidth = nativeGrid.Context.DXMaxToPixels(formsGrid.MaximumWidthRequest);
		}
		/// <summary>
		/// The span is forced to at least 1. Without an advanced layout it is returned unchanged.
		/// With one, it is cut so that index + span does not pass the definition count, and never
		/// drops below 1. For example, with 3 definitions, index 2 and span 4: min(3, 6) - 2 = 1.
		/// getList is a delegate, so AdvancedColumnLayout is only read after the null check.
		/// </summary>
		static int GetMaxSpan(DataGridView grid, Func<IList> getList, int index, int span) {
			span = Math.Max(1, span);
			if(grid.AdvancedColumnLayout == null)
				return span;
			return Math.Max(1, Math.Min(getList().Count, index + span) - index);
		}
		/// <summary>
		/// Advanced-layout definitions are copied one by one, with star widths kept as weights and
		/// other widths converted to pixels. Without them, maxColumnsCount equal star columns are
		/// created, each with a minimum of 50.
		/// </summary>
		static GridLength[] GetGridColumnDefinitions(Context context, DataGridView formsGrid, int maxColumnsCount) {
			var result = new List<GridLength>();
			if(formsGrid.AdvancedColumnLayout != null && formsGrid.AdvancedColumnLayout.ColumnDefinitions != null) {
				foreach(var definition in formsGrid.AdvancedColumnLayout.ColumnDefinitions) {
					var value = definition.Width.IsStar ? definition.Width.Value : context.DXToPixels(definition.Width.Value);
					result.Add(new GridLength(value, 0, int.MaxValue, definition.Width.IsStar));
				}
			} else {
				for(int i = 0; i < maxColumnsCount; i++) {
					result.Add(new GridLength(1d, 50, int.MaxValue, true, false));
				}
			}
			return result.ToArray();
		}
		/// <summary>
		/// Same scheme as the column definitions, but the auto flag of each height is also passed.
		/// Without advanced definitions, maxRowsCount auto-sized rows are created.
		/// </summary>
		static GridLength[] GetGridRowDefinitions(Context context, DataGridView formsGrid, int maxRowsCount) {
			var result = new List<GridLength>();
			if(formsGrid.AdvancedColumnLayout != null && formsGrid.AdvancedColumnLayout.RowDefinitions != null) {
				foreach(var definition in formsGrid.AdvancedColumnLayout.RowDefinitions) {
					var value = definition.Height.IsStar ? definition.Height.Value : context.DXToPixels(definition.Height.Value);
					result.Add(new GridLength(value, 0, int.MaxValue, definition.Height.IsStar, definition.Height.IsAuto));
				}
			} else {
				for(int i = 0; i < maxRowsCount; i++) {
					result.Add(new GridLength(1d, 0, int.MaxValue, false, true));
				}
			}
			return result.ToArray();
		}
		public static GridColumnModel[] GetGridColumnModels(Context context, DataGridView formsGrid, ICellDataProvider dataProvider) {
			var columnModels = new List<GridColumnModel>();
			foreach(var column in formsGrid.VisibleColumns) {
				var gridWidth = FormsToNativeConverter.ToGridLength(column, context);
				// Columns that are not TextColumnBase get the default value of
				// LineBreakModeProperty.
				LineBreakMode lineBreakMode = FormsToNativeConverter.ToNativeLineBreakMode(column is TextColumnBase ? ((TextColumnBase)column).LineBreakMode : (Microsoft.Maui.LineBreakMode)TextColumnBase.LineBreakModeProperty.DefaultValue);
				ColumnSortOrder sortOrder = FormsToNativeConverter.ToColumnSortOrder(column.SortOrder);
				DevExpress.Android.Grid.Models.FixedStyle fixedStyle = FormsToNativeConverter.ToFixedStyle(column.FixedStyle);

				string fieldName = column.FieldName;
				string caption = column.ActualCaption;

				GridColumnModel model;

				// The native model is chosen by column type. Any type not listed falls back to a
				// TextColumnModel with an editor. ImageColumnModel gets no EditViewProvider, and
				// PickerColumnModel gets its values through a PickerDataProvider.
				if(column is TemplateColumn) {
					var templateColumn = (TemplateColumn)column;
					// The display provider may be null when the column has no DisplayTemplate.
					// Editing combines a template-based provider and a XamarinEditViewProvider
					// inside a ComplexEditViewProvider.
					model = new TemplateColumnModel(fieldName, caption, gridWidth, sortOrder, fixedStyle, lineBreakMode,
						GetViewProviderForTemplateColumn(templateColumn, context, formsGrid, dataProvider),
						new ComplexEditViewProvider(context, templateColumn,
							new TemplateEditViewProvider(context, formsGrid, dataProvider, templateColumn),
							new XamarinEditViewProvider(context, formsGrid, templateColumn, dataProvider)));
				} else if(column is CheckBoxColumn) {
					model = new CheckBoxColumnModel(fieldName, caption, gridWidth, sortOrder, fixedStyle) {
						EditViewProvider = new XamarinEditViewProvider(context, formsGrid, column, dataProvider),
					};
				} else if(column is ImageColumn) {
					model = new ImageColumnModel(fieldName, caption, gridWidth, sortOrder, fixedStyle);
				} else if(column is DateColumn || column is TimeColumn) {
					model = new DateTimeColumnModel(fieldName, caption, gridWidth, sortOrder, fixedStyle, lineBreakMode) {
						EditViewProvider = new XamarinEditViewProvider(context, formsGrid, column, dataProvider),
					};
				} else if(column is AutoCompleteColumn || column is ComboBoxColumn || column is NumberColumn || column is TextColumn) {
					model = new TextColumnModel(fieldName, caption, gridWidth, sortOrder, fixedStyle, lineBreakMode) {
						EditViewProvider = new XamarinEditViewProvider(context, formsGrid, column, dataProvider),
					};
				} else if(column is PickerColumn) {
					model = new PickerColumnModel(fieldName, caption, gridWidth, sortOrder, fixedStyle,
						new PickerDataProvider(context, (PickerColumn)column, dataProvider), lineBreakMode);
				} else {
					model = new TextColumnModel(fieldName, caption, gridWidth, sortOrder, fixedStyle, lineBreakMode) {
						EditViewProvider = new XamarinEditViewProvider(context, formsGrid, column, dataProvider),
					};
				}
				model.CustomAppearanceProvider = new CustomAppearanceProvider(formsGrid, column);
				model.CellAppearance = FormsToNativeConverter.ToNativeCellAppearance(context, formsGrid, column);
				model.SetHeaderAppearance(FormsToNativeConverter.ToNativeColumnHeaderAppearance(context, formsGrid, column));
				// When HorizontalHeaderAlignment is null, the header uses the content alignment.
				model.HorizontalHeaderAlignment = FormsToNativeConverter.ToContentAlignment(column.HorizontalHeaderAlignment ?? column.HorizontalContentAlignment);
				model.HeaderCaptionLineBreakMode = FormsToNativeConverter.ToNativeLineBreakMode(column.HeaderCaptionLineBreakMode);
				model.HorizontalContentAlignment = FormsToNativeConverter.ToContentAlignment(column.HorizontalContentAlignment);
				model.VerticalContentAlignment = FormsToNativeConverter.ToContentAlignment(column.VerticalContentAlignment);
				model.RowIndex = column.Row;
				// The column index is clamped to 0 or above, and the span is computed from it.
				model.ColumnIndex = Math.Max(0, column.Column);
				// Spans come from the same GetMaxSpan used in GetModel, so each column's placement
				// matches the row and column definitions computed there.
				model.RowSpan = GetMaxSpan(formsGrid, () => formsGrid.AdvancedColumnLayout.RowDefinitions, column.Row, column.RowSpan);
				model.ColumnSpan = GetMaxSpan(formsGrid, () => formsGrid.AdvancedColumnLayout.ColumnDefinitions, model.ColumnIndex, column.ColumnSpan);
				model.AllowAutoFilter = column.AllowAutoFilter;
				// The filter icon is shown only when auto filtering is allowed for the column and
				// ShowFilterIcon is set.
				model.SetShowFilterIcon(FormsToNativeConverter.ToBoolean(!column.AllowAutoFilter ? false : column.ShowFilterIcon));
				columnModels.Add(model);
			}
			return columnModels.ToArray();
		}
		static IViewProvider GetViewProviderForTemplateColumn(TemplateColumn column, Context context, DataGridView formsGrid, ICellDataProvider dataProvider) {
			IViewProvider viewProvider;
			// A DataTemplateSelector gets a selector-aware provider with a TextCellViewProvider. A
			// plain template gets a TemplateViewProvider. With no template the result is null.
			if(column.DisplayTemplate is DataTemplateSelector) {
				viewProvider = new TemplateSelectorViewProvider(context, formsGrid, dataProvider, column, new TextCellViewProvider());
			} else if(column.DisplayTemplate != null) {
				viewProvider = new TemplateViewProvider(context, formsGrid, column);
			} else {
				viewProvider = null;
			}
			return viewProvider;
		}
	}
}
