/*
 * Tests that settings made on a MAUI DataGridView reach the native Android grid. GridHost builds
 * the grid over Order.Sample(), whose rows read Bob, Alice, Carol, Alice in source order, and
 * returns its GridControl. Each test changes appearance objects, templates, layout or theme on the
 * MAUI side, then reads the native columns, model, row views or custom appearances; no refresh
 * call is made in between, so each change must be pushed on its own. N turns MAUI colors into the
 * packed ints the native side stores. T builds label templates whose bound path can be read back
 * as text.
 */
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Maui;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.DataGrid.Android.Internal;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using AndroidView = Android.Views.View;
using SwipeItem = DevExpress.Maui.DataGrid.SwipeItem;

namespace DataGrid.Tests;

// The theme test sets Application.Current, so this class runs apart from the others.
[CollectionDefinition(nameof(AppearanceTemplateLayoutTests), DisableParallelization = true)]
public class AppearanceTemplateLayoutCollection { }

[Collection(nameof(AppearanceTemplateLayoutTests))]
public class AppearanceTemplateLayoutTests {
	/// <summary>
	/// Goes through the Android color extension to the packed ARGB int the native models hold, so
	/// expected MAUI colors can be compared with their int fields.
	/// </summary>
	static int N(Color color) => Microsoft.Maui.Controls.Compatibility.Platform.Android.ColorExtensions.ToAndroid(color);
	/// <summary>
	/// The theme tests give their expected colors as hex strings, which are parsed first and then
	/// converted the same way.
	/// </summary>
	static int N(string hex) => N(Color.FromArgb(hex));
	/// <summary>
	/// The Label's Text is bound to the given path, so reading the label back shows which template
	/// made a view and what data it was bound to.
	/// </summary>
	static DataTemplate T(string path) => new(() => { var label = new Label(); label.SetBinding(Label.TextProperty, path); return label; });
	/// <summary>
	/// Entry.Text binds two-way by default, so text typed into the editor is written back to the
	/// cell's Value.
	/// </summary>
	static DataTemplate EntryTemplate() => new(() => { var entry = new Entry(); entry.SetBinding(Entry.TextProperty, "Value"); return entry; });
	static (DataGridView, GridControl) Create(GridColumn column = null) => GridHost.Create(Order.Sample(), column ?? new TextColumn { FieldName = "Customer" });
	/// <summary>
	/// Throws InvalidCastException for a view the grid made natively rather than from a template.
	/// </summary>
	static VisualElement Element(AndroidView view) => ((DXGridViewContainer)view).Element;
	/// <summary>
	/// A null view, which the grid gives where no template applies, reads as null.
	/// </summary>
	static string Text(AndroidView view) => view == null ? null : ((Label)Element(view)).Text;
	/// <summary>
	/// Chooses by cell value: Alice binds Value, Bob binds DisplayText, and any other value gets
	/// null, which the grid answers with its own native cell.
	/// </summary>
	class CustomerSelector : DataTemplateSelector {
		public readonly DataTemplate Alice = T("Value"), Bob = T("DisplayText");
		protected override DataTemplate OnSelectTemplate(object item, BindableObject container) => ((CellData)item).Value switch { "Alice" => Alice, "Bob" => Bob, _ => null };
	}

	[Fact]
	public void AppearanceObjectsAndGridPropertiesReachTheNativeModels() {
		var (grid, native) = GridHost.Create(Order.Sample(), new TextColumn { FieldName = "Customer" }, new NumberColumn { FieldName = "Total" });
		grid.CellAppearance.FontColor = Colors.Red;
		grid.ColumnHeaderAppearance.BackgroundColor = Colors.Blue;
		grid.GroupRowAppearance.FontSize = 30;
		grid.TotalSummaryAppearance.Padding = new Thickness(5);
		grid.BorderColor = Colors.Pink;
		grid.VerticalLineThickness = 3;
		grid.BackgroundColor = Colors.Gray;
		grid.EndSwipeItems.Add(new SwipeItem { Caption = "Delete" });
		grid.SwipeItemAppearance.Width = 77;
		// Only row handle 2 is changed, so the check below reads index 2 of CustomAppearances for
		// the first column.
		grid.CustomCellAppearance += (s, e) => { if(e.RowHandle == 2) e.BackgroundColor = Colors.Yellow; };

		var cell = native.Columns[0].CellAppearance;
		Assert.Equal((N(Colors.Red), 3), (cell.TextColor, cell.VerticalLineThickness));
		Assert.Equal(N(Colors.Blue), native.Columns[0].HeaderAppearance.BackgroundColor);
		Assert.Equal((30f, 5), (native.Model.GroupRowAppearance.TextSize, native.Model.TotalSummaryAppearance.Padding.Left));
		Assert.Equal((N(Colors.Pink), N(Colors.Gray)), (native.Model.BorderColor, (int)native.BackgroundColor));
		Assert.Equal(77, native.SwipeButtons[0].Appearance.Width);
		Assert.Equal(N(Colors.Yellow), native.CustomAppearances[2][0].BackgroundColor);
		// After grouping, the first native row is the group row for Alice, and its caption comes
		// from the localized format filled with the field name and the value.
		grid.GroupBy("Customer");
		Assert.Equal(string.Format(GridLocalizer.GetString(GridStringId.GroupCaptionDisplayFormat), "Customer", "Alice"), native.Rows[0][0]);
	}

	[Fact]
	public void TemplatesReachTheNativeGridAsViewsBoundToTheirData() {
		var grid = new DataGridView {
			ColumnHeaderContentTemplate = T("ActualCaption"), TotalSummaryTemplate = T("Summary"), SwipeItemTemplate = T("Item.Customer"),
			GroupRowTemplate = T("GroupText"), GroupCaptionTemplate = T("GroupValueText"), GroupSummaryTemplate = T("Summary"),
			AllowDragDropRows = true, RowDragPreviewTemplate = T("Item.Customer"),
		};
		grid.Columns.Add(new TemplateColumn { FieldName = "Customer", DisplayTemplate = T("Value") });
		grid.Columns.Add(new NumberColumn { FieldName = "Total" });
		grid.TotalSummaries.Add(new GridColumnSummary { FieldName = "Total", Type = DataSummaryType.Sum });
		grid.GroupSummaries.Add(new GridColumnSummary { FieldName = "Total", Type = DataSummaryType.Count });
		grid.EndSwipeItems.Add(new SwipeItem());
		grid.ItemsSource = Order.Sample();
		var native = GridHost.Connect(grid);

		Assert.Equal(new[] { "Bob", "Alice", "Carol", "Alice" }, native.RowViews.Select(r => Text(r[0])));
		Assert.Equal(new[] { "Customer", "Total" }, native.HeaderViews.Select(Text));
		Assert.Equal(native.TotalSummaries[1], Text(native.TotalSummaryViews[1]));
		// An end swipe on row 2 shows the swipe item bound to that row's item, whose Customer is
		// Carol.
		native.Swipe(false, 2);
		Assert.Equal("Carol", Text(native.SwipeButtonViews[0]));
		// The drag preview is bound to the dragged row 0, which is Bob.
		native.DragAndDrop(0, 1);
		Assert.Equal("Bob", Text(native.DragPreview));
		grid.GroupBy("Customer");
		// The first grouped row holds three views: the group row text, the caption with the value
		// Alice, and the group summary, each equal to what the native row shows.
		Assert.Equal(new[] { native.Rows[0][0], "Alice", native.Rows[0][1] }, native.RowViews[0].Select(Text));
		Assert.IsType<GroupRowData>(Element(native.RowViews[0][0]).BindingContext);
	}

	[Fact]
	public void LayoutAndViewSettingsReachTheNativeGrid() {
		var (grid, native) = GridHost.Create(Order.Sample(), new TextColumn { FieldName = "Customer" },
			new NumberColumn { FieldName = "Total", Width = 120, MinWidth = 60, MaxWidth = 300 });
		grid.IsColumnHeaderVisible = false;
		grid.RowHeight = 30;
		grid.TotalSummaryHeight = 45;
		grid.TotalSummaryVisibility = VisibilityState.Always;
		grid.ReduceHeightToContent = true;
		grid.IsVerticalScrollBarVisible = false;
		grid.MaximumWidthRequest = 500;
		grid.AllowVirtualHorizontalScrolling = true;
		grid.AllowCascadeUpdate = false;
		grid.Columns[0].FixedStyle = DevExpress.Maui.DataGrid.FixedStyle.End;
		// ScrollToRow runs after the descending sort on Total, and the asserts expect it to land
		// at native index 0.
		grid.SortBy("Total", DataSortOrder.Descending);
		grid.ScrollToRow(2);
		grid.ScrollToColumn(grid.Columns[1]);

		var width = native.Columns[1].Width;
		// A fixed Width gives a non-star native width that carries its min and max.
		Assert.Equal((120d, 60, 300, false), (width.Value, width.Min, width.Max, width.IsStar));
		Assert.Equal(DevExpress.Android.Grid.Models.FixedStyle.End, native.Columns[0].FixedStyle);
		var model = native.Model;
		// The header is hidden, while TotalSummaryVisibility Always shows the footer even though
		// no total summaries are defined.
		Assert.Equal((false, 30, true, 45), (model.IsGridHeaderVisible, model.RowHeight, model.IsGridFooterVisible, model.GridFooterHeight));
		Assert.Equal((false, true), (model.VerticalScrollBarVisibility, model.HorizontalScrollBarVisibility));
		// Only a maximum width was set, so the native maximum height stays at int.MaxValue.
		Assert.Equal((true, 500, int.MaxValue), (native.ReduceHeightToContent, native.MaximumWidth, native.MaximumHeight));
		Assert.Equal((true, false), (native.IsHorizontalVirtualizationEnabled, native.IsCascadeUpdateEnabled));
		Assert.Equal((0, 1), (native.ScrolledRowIndex, native.ScrolledColumnIndex));
	}

	[Theory]
	[InlineData(AppTheme.Light, "#FFFFFF", "#E7E0EC", AppTheme.Dark, "#1C1B1F")]
	[InlineData(AppTheme.Dark, "#1C1B1F", "#49454F", AppTheme.Light, "#FFFFFF")]
	public void UnsetValuesFollowTheAppsTheme(AppTheme theme, string background, string border, AppTheme next, string nextBackground) {
		// Application.Current is static, so the previous value is kept and restored in finally,
		// even when an assert fails.
		var previous = Application.Current;
		var app = Application.Current = new Application { UserAppTheme = theme };
		try {
			var (grid, native) = Create();
			// Neither the grid nor the cells set a background, so both take the theme's
			// background.
			Assert.Equal((N(background), N(background), N(border)), ((int)native.BackgroundColor, native.Columns[0].CellAppearance.BackgroundColor, native.Model.BorderColor));
			Assert.Equal((16f, 14), (native.Model.GroupRowAppearance.TextSize, native.Model.GroupRowAppearance.Padding.Left));
			// The explicit FontSize of 20 wins over the theme, while the unset ErrorFontSize comes
			// out as 16.
			var form = new EditFormView { FontSize = 20 }.ActualAppearance;
			Assert.Equal((Color.FromArgb(background), 20d, 16d), (form.BackgroundColor, form.FontSize, form.ErrorFontSize));
			// Changing the theme afterwards must repaint the grid that is already connected with
			// the next theme's background.
			app.UserAppTheme = next;
			Assert.Equal((N(nextBackground), N(nextBackground)), ((int)native.BackgroundColor, native.Columns[0].CellAppearance.BackgroundColor));
		} finally {
			Application.Current = previous;
		}
	}

	[Theory]
	[InlineData(true, true, "#800080")]
	[InlineData(false, true, "#0000FF")]
	[InlineData(false, false, "#F4EFF4")]
	public void HeaderColorComesFromColumnThenHeaderAppearanceThenTheme(bool onColumn, bool onAppearance, string expected) {
		var (grid, native) = Create();
		if(onAppearance)
			grid.ColumnHeaderAppearance.BackgroundColor = Colors.Blue;
		if(onColumn)
			grid.Columns[0].HeaderBackgroundColor = Colors.Purple;
		Assert.Equal(N(expected), native.Columns[0].HeaderAppearance.BackgroundColor);
	}

	[Fact]
	public void CustomCellAppearanceStartsFromTheCellsColorsAndStopsWithItsHandler() {
		var (grid, native) = Create();
		EventHandler<CustomCellAppearanceEventArgs> handler = (s, e) => { if(e.RowHandle == 1) e.FontColor = Colors.Red; };
		grid.CustomCellAppearance += handler;
		var appearance = grid.Columns[0].ActualAppearance;
		// Row 0 is expected to start from SelectionColor, while row 1 keeps the cell background
		// and takes only the handler's red font.
		Assert.Equal(N(appearance.SelectionColor), native.CustomAppearances[0][0].BackgroundColor);
		Assert.Equal((N(appearance.BackgroundColor), N(Colors.Red)), (native.CustomAppearances[1][0].BackgroundColor, native.CustomAppearances[1][0].TextColor));
		grid.CustomCellAppearance -= handler;
		// Once no handler is left, the custom entries are cleared rather than kept at their last
		// colors.
		Assert.Null(native.CustomAppearances[1][0]);
	}

	[Fact]
	public void OwnTemplatesWinOverTheGridsAndMissingOnesGiveNoView() {
		var grid = new DataGridView { ColumnHeaderContentTemplate = T("ActualCaption"), GroupCaptionTemplate = T("GroupValueText") };
		grid.Columns.Add(new TextColumn { FieldName = "Customer", GroupCaptionTemplate = T("GroupCaption") });
		grid.Columns.Add(new NumberColumn { FieldName = "Total", Caption = "Amount", HeaderContentTemplate = T("FieldName"), TotalSummaryTemplate = T("Column.FieldName") });
		grid.ItemsSource = Order.Sample();
		var native = GridHost.Connect(grid);

		// The Total column's own header template binds FieldName, so it shows Total and not its
		// caption Amount.
		Assert.Equal(new[] { "Customer", "Total" }, native.HeaderViews.Select(Text));
		// The Customer column has no total summary template, and the grid has none yet, so it gets
		// no view.
		Assert.Equal(new[] { null, "Total" }, native.TotalSummaryViews.Select(Text));
		// Once the grid has a total summary template, both columns show its ActualCaption binding,
		// which is Amount for Total.
		grid.TotalSummaryTemplate = T("Column.ActualCaption");
		Assert.Equal(new[] { "Customer", "Amount" }, native.TotalSummaryViews.Select(Text));
		grid.GroupBy("Customer");
		// No group row or group summary template is set, so those slots are null; the column's
		// GroupCaption binding wins over the grid's GroupValueText.
		Assert.Equal(new[] { null, "Customer", null }, native.RowViews[0].Select(Text));
	}

	[Fact]
	public void TemplateSelectorGivesEachRowItsTemplateOrTheNativeCell() {
		var selector = new CustomerSelector();
		var (_, native) = Create(new TemplateColumn { FieldName = "Customer", DisplayTemplate = selector });
		// Each cell is a ViewContainer; its Child is a template container for Alice and Bob and a
		// native view for Carol.
		var cells = native.RowViews.Select(r => ((ViewContainer)r[0]).Child).ToArray();
		Assert.Equal(new[] { selector.Bob, selector.Alice, null, selector.Alice }, cells.Select(c => (c as DXGridViewContainer)?.Template));
		Assert.Equal(new[] { "Bob", "Alice" }, cells.Take(2).Select(Text));
		Assert.Equal("Carol", ((Android.Widget.TextView)cells[2]).Text);
	}

	[Fact]
	public void FreeViewsAreReusedForTheirOwnTemplateAndTheFilterRowHasItsTemplate() {
		var column = new TemplateColumn { FieldName = "Customer", DisplayTemplate = T("Value") };
		var (_, native) = Create(column);
		// The filter row falls back to DisplayTemplate while FilterDisplayTemplate is unset.
		var provider = ((TemplateColumnModel)native.Columns[0]).ViewProvider;
		Assert.Same(column.DisplayTemplate, ((DXGridViewContainer)provider.RequestView(native.Context, GridControl.FilterRowIndex)).Template);
		column.FilterDisplayTemplate = T("DisplayText");
		provider = ((TemplateColumnModel)native.Columns[0]).ViewProvider;
		var freed = native.RowViews[0][0];
		((TemplateViewProvider)provider).StoreAsFree(freed);
		var filterView = provider.RequestView(native.Context, GridControl.FilterRowIndex);
		Assert.Same(column.FilterDisplayTemplate, ((DXGridViewContainer)filterView).Template);
		var reused = provider.RequestView(native.Context, 2);
		Assert.Same(freed, reused);
		Assert.Equal("Carol", Text(reused));
	}

	[Fact]
	public void EditTemplatesOpenInTheirRowsAndWriteBackThroughCellData() {
		var column = new TemplateColumn { FieldName = "Customer", DisplayTemplate = T("Value"), FilterEditTemplate = EntryTemplate() };
		var (grid, native) = Create(column);
		grid.ShowAutoFilterRow = true;
		// With no EditTemplate yet, the row editor is expected to be the default TextEdit, even
		// though a FilterEditTemplate exists.
		grid.OpenEditor(0, "Customer");
		Assert.IsType<DevExpress.Maui.Editors.TextEdit>(Element(native.EditorView));
		grid.CloseEditor(false);
		column.EditTemplate = EntryTemplate();
		grid.OpenEditor(1, "Customer");
		var entry = (Entry)Element(native.EditorView);
		Assert.Equal("Alice", entry.Text);
		entry.Text = "Alicia";
		// Closing with true commits the edit, so Alicia reaches row 1 through the two-way Value
		// binding.
		grid.CloseEditor(true);
		// Typing Al into the filter row's entry filters the rows, leaving the edited Alicia and
		// the last Alice in source order.
		native.OpenInplaceEditor(GridControl.FilterRowIndex, 0);
		((Entry)Element(native.EditorView)).Text = "Al";
		Assert.Equal(new[] { "Alicia", "Alice" }, native.Rows.Select(r => r[0]));
	}

	/// <summary>
	/// Trace of the rows: a span of 1 alone needs no column definitions; a row span of 2 gives one
	/// column and two row definitions; column 1 spanning 3 needs four column definitions; under the
	/// two-column advanced layout, that same span is cut to 1, and the layout's own two columns and
	/// two rows are used.
	/// </summary>
	[Theory]
	[InlineData(false, 0, 1, 1, null, 1, 1)]
	[InlineData(false, 0, 1, 2, 1, 2, 1)]
	[InlineData(false, 1, 3, 1, 4, 1, 3)]
	[InlineData(true, 1, 3, 1, 2, 2, 1)]
	public void SpansAndDefinitionsFollowTheLayout(bool advanced, int column, int columnSpan, int rowSpan, int? columnDefinitions, int rowDefinitions, int actualSpan) {
		var (grid, native) = GridHost.Create(Order.Sample(), new TextColumn { FieldName = "Customer" },
			new NumberColumn { FieldName = "Total", Column = column, ColumnSpan = columnSpan, RowSpan = rowSpan });
		if(advanced) {
			var layout = new AdvancedColumnLayout();
			layout.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
			layout.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(100)));
			layout.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
			layout.RowDefinitions.Add(new RowDefinition(new GridLength(40)));
			grid.AdvancedColumnLayout = layout;
			// Star and Auto both carry the value 1 and are told apart only by their IsStar and
			// IsAuto flags.
			Assert.Equal(new[] { (1d, true, false), (100d, false, false), (1d, false, true), (40d, false, false) },
				native.Model.ColumnDefinitions.Concat(native.Model.RowDefinitions).Select(d => (d.Value, d.IsStar, d.IsAuto)));
		}
		Assert.Equal((columnDefinitions, rowDefinitions), (native.Model.ColumnDefinitions?.Length, native.Model.RowDefinitions.Length));
		Assert.Equal((column, actualSpan), (native.Columns[1].ColumnIndex, native.Columns[1].ColumnSpan));
	}

	[Fact]
	public void ColumnBeforeOrPastTheLayoutKeepsASpanOfOne() {
		// A column of -1 moves to index 0 with span 1, and no column definitions are made.
		var (grid, native) = GridHost.Create(Order.Sample(), new NumberColumn { FieldName = "Total", Column = -1 });
		Assert.Equal((0, 1, (int?)null), (native.Columns[0].ColumnIndex, native.Columns[0].ColumnSpan, native.Model.ColumnDefinitions?.Length));
		var layout = new AdvancedColumnLayout();
		layout.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
		layout.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
		// An index past the two-column layout stays at 5 rather than being clamped, still with
		// span 1.
		grid.Columns[0].Column = 5;
		grid.AdvancedColumnLayout = layout;
		Assert.Equal((5, 1), (native.Columns[0].ColumnIndex, native.Columns[0].ColumnSpan));
	}

	[Fact]
	public void TextColumnKeepsItsFontSizeBesideItsAffixFontSize() {
		var (grid, native) = Create(new TextColumn { FieldName = "Customer", Prefix = "#", AffixFontSize = 10 });
		// The grid's cell font size reaches the column's TextSize without overwriting the column's
		// AffixFontSize.
		grid.CellAppearance.FontSize = 18;
		Assert.Equal((18f, 10f), (native.Columns[0].CellAppearance.TextSize, native.Columns[0].CellAppearance.AffixTextSize));
	}

	[Fact]
	public void ReusedSelectorCellTakesTheTemplateOfItsRowsNewValue() {
		var selector = new CustomerSelector();
		var items = Order.Sample();
		var (_, native) = GridHost.Create(items, new TemplateColumn { FieldName = "Customer", DisplayTemplate = selector });
		var cell = (ViewContainer)native.RowViews[0][0];
		// Row 0 was Bob, so rebinding the reused cell after the change must swap it to Alice's
		// template.
		items[0].Customer = "Alice";
		((TemplateColumnModel)native.Columns[0]).ViewProvider.UpdateContent(cell, native.Model.DataProvider, "Customer", 0);
		Assert.Same(selector.Alice, ((DXGridViewContainer)cell.Child).Template);
		Assert.Equal("Alice", Text(cell.Child));
	}

	[Fact]
	public void NativeCellOfASelectorColumnDropsACustomAppearanceThatNoLongerApplies() {
		var (grid, native) = Create(new TemplateColumn { FieldName = "Customer", DisplayTemplate = new CustomerSelector() });
		EventHandler<CustomCellAppearanceEventArgs> handler = (s, e) => e.BackgroundColor = Colors.Yellow;
		grid.CustomCellAppearance += handler;
		// Row 2 is Carol, whose cell is native, so the custom yellow is set on the native child
		// directly.
		Assert.Equal(N(Colors.Yellow), (int)((ViewContainer)native.RowViews[2][0]).Child.BackgroundColor);
		grid.CustomCellAppearance -= handler;
		// Removing the handler must return the cell to the column's plain background.
		Assert.Equal(native.Columns[0].CellAppearance.BackgroundColor, (int)((ViewContainer)native.RowViews[2][0]).Child.BackgroundColor);
	}

	[Fact]
	public void ClosedGridIsNotKeptAliveByItsFreeViewsCache() {
		var grid = ConnectAndDrop();
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		Assert.False(grid.IsAlive);
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static WeakReference ConnectAndDrop() => new(Create(new TemplateColumn { FieldName = "Customer", DisplayTemplate = T("Value") }).Item1);
}
