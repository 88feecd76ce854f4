/*
 * Tests gestures, selection, drag and drop, swipe buttons, and pull-to-refresh and load-more
 * through simulated native input. Model raises PropertyChanged so bindings to SelectedItem,
 * SelectedRowHandle and IsRefreshing can be checked in both directions. Name reduces any item to
 * its customer for compact logs, and CellsSelected reads the selection each visible row is drawn
 * with. As the assertions show, the sample totals in source order are 120.5, 80, 310.25 and 42,
 * with the second and fourth paid.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Android.Grid.Models;
using DevExpress.Maui;
using DevExpress.Maui.DataGrid;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SelectionMode = DevExpress.Maui.DataGrid.SelectionMode;
using SwipeItem = DevExpress.Maui.DataGrid.SwipeItem;

namespace DataGrid.Tests;

public class GestureTests {
	/// <summary>
	/// Setters raise PropertyChanged on every assignment, even when the value is unchanged.
	/// </summary>
	class Model : INotifyPropertyChanged {
		Order selected;
		int handle;
		bool busy;
		public Order Selected { get => selected; set { selected = value; PropertyChanged?.Invoke(this, new(nameof(Selected))); } }
		public int Handle { get => handle; set { handle = value; PropertyChanged?.Invoke(this, new(nameof(Handle))); } }
		public bool Busy { get => busy; set { busy = value; PropertyChanged?.Invoke(this, new(nameof(Busy))); } }
		public event PropertyChangedEventHandler PropertyChanged;
	}
	/// <summary>
	/// Yields null for null or for an object that is not an Order.
	/// </summary>
	static string Name(object item) => (item as Order)?.Customer;
	/// <summary>
	/// Reads the binding context of each row's first cell, so column 0 must render through hosted
	/// MAUI views, as the template column in the first test does.
	/// </summary>
	static bool[] CellsSelected(DevExpress.Android.Grid.GridControl native) =>
		native.RowViews.Select(r => ((CellData)((DXGridViewContainer)r[0]).Element.BindingContext).IsSelected).ToArray();

	[Fact]
	public void RowTapSelectsRowRaisesGesturesAndRunsRowTapCommand() {
		var (grid, native) = GridHost.Create(Order.Sample(),
			new TemplateColumn { FieldName = "Customer", DisplayTemplate = new DataTemplate(() => new Label()) }, new NumberColumn { FieldName = "Total" });
		// Without AllowInitiallySelectedRow set to false, row 0 starts selected.
		Assert.Equal((0, 0), (grid.SelectedRowHandle, native.FocusedRowIndex));
		var log = new List<string>();
		grid.SelectionChanged += (s, e) => log.Add($"Selection {e.RowHandle} {Name(e.Item)}");
		grid.Tap += (s, e) => log.Add($"Tap {e.RowHandle} {e.FieldName} {e.Element} {Name(e.Item)}");
		grid.TapConfirmed += (s, e) => log.Add($"TapConfirmed {e.RowHandle} {e.FieldName}");
		grid.DoubleTap += (s, e) => log.Add($"DoubleTap {e.RowHandle} {e.FieldName} {e.Element}");
		grid.LongPress += (s, e) => log.Add($"LongPress {e.RowHandle} {e.FieldName} {e.Element} {Name(e.Item)}");
		DataGridGestureEventArgs parameter = null;
		grid.RowTapCommand = new Command(p => parameter = (DataGridGestureEventArgs)p);

		// The events arrive as Tap, then SelectionChanged, then TapConfirmed, and RowTapCommand
		// receives the same gesture arguments.
		native.Tap(GridElement.Row, 2, 1);
		Assert.Equal(new[] { "Tap 2 Total Row Carol", "Selection 2 Carol", "TapConfirmed 2 Total" }, log);
		Assert.Equal(("Carol", 2, "Total"), (Name(parameter.Item), parameter.RowHandle, parameter.FieldName));
		Assert.Equal(("Carol", 2), (Name(grid.SelectedItem), native.FocusedRowIndex));
		Assert.Equal(new[] { false, false, true, false }, CellsSelected(native));

		log.Clear();
		// A double tap first raises Tap and selection for its first touch, with no TapConfirmed. A
		// long press raises only LongPress and does not change the selection.
		native.DoubleTap(GridElement.Row, 1, 0);
		native.LongPress(GridElement.Row, 3, 1);
		Assert.Equal(new[] { "Tap 1 Customer Row Alice", "Selection 1 Alice", "DoubleTap 1 Customer Row", "LongPress 3 Total Row Alice" }, log);
	}

	[Fact]
	public void SelectedItemAndRowHandleFollowEachOtherAndABinding() {
		var model = new Model();
		var grid = new DataGridView { BindingContext = model, AllowInitiallySelectedRow = false };
		grid.Columns.Add(new TextColumn { FieldName = "Customer" });
		grid.Columns.Add(new NumberColumn { FieldName = "Total" });
		grid.SetBinding(DataGridView.SelectedItemProperty, new Binding(nameof(Model.Selected), BindingMode.TwoWay));
		var items = Order.Sample();
		grid.ItemsSource = items;
		var native = GridHost.Connect(grid);
		Assert.Equal((DataGridView.InvalidRowHandle, -1), (grid.SelectedRowHandle, native.FocusedRowIndex));
		// An ascending sort by Total puts the 42 order at visible row 0.
		grid.SortBy("Total");

		native.Tap(GridElement.Row, 0, 0);
		Assert.Same(items[3], model.Selected);
		model.Selected = items[2];
		// After sorting, the row handle stays with the item while the native index is its sorted
		// position: the third source item has handle 2 and appears at native row 3.
		Assert.Equal((2, 3), (grid.SelectedRowHandle, native.FocusedRowIndex));
		grid.SelectedRowHandle = 1;
		Assert.Equal((items[1], 1), (model.Selected, native.FocusedRowIndex));
		// An item absent from the source clears the handle.
		grid.SelectedItem = new Order();
		Assert.Equal(DataGridView.InvalidRowHandle, grid.SelectedRowHandle);
	}

	[Fact]
	public void SelectionFollowsItsItemWhenRowsChangeAndEndsWhenItLeaves() {
		var items = new ObservableCollection<Order>(Order.Sample());
		var (grid, native) = GridHost.Create(items, new TextColumn { FieldName = "Customer" });
		grid.AllowDragDropRows = true;
		var carol = items[2];
		grid.SelectedItem = carol;
		var log = new List<string>();
		grid.SelectionChanged += (s, e) => log.Add($"{e.RowHandle} {Name(e.Item)}");
		// Inserting at index 0 shifts the selected item to handle 3, and SelectionChanged reports
		// the move.
		items.Insert(0, new Order("Zed", 1m, DateTime.Today));
		Assert.Equal((3, 3), (grid.SelectedRowHandle, native.FocusedRowIndex));
		// Dragging the selected row to the top carries the selection with it.
		Assert.True(native.DragAndDrop(3, 0));
		Assert.Equal((0, carol, 0), (grid.SelectedRowHandle, grid.GetRowItem(0), native.FocusedRowIndex));
		// Removing the selected item ends the selection. The last log entry has no name because
		// Item is null.
		items.Remove(carol);
		Assert.Equal((DataGridView.InvalidRowHandle, null, -1), (grid.SelectedRowHandle, grid.SelectedItem, native.FocusedRowIndex));
		Assert.Equal(new[] { "3 Carol", "0 Carol", $"{DataGridView.InvalidRowHandle} " }, log);
	}

	[Fact]
	public void PlainBindingsOfSelectionAndRefreshingWorkBothWays() {
		var model = new Model();
		var items = Order.Sample();
		var grid = new DataGridView { BindingContext = model, IsPullToRefreshEnabled = true, ItemsSource = items };
		grid.Columns.Add(new TextColumn { FieldName = "Customer" });
		// These bindings use the default mode, and the asserts below show updates flowing both
		// ways.
		grid.SetBinding(DataGridView.SelectedItemProperty, nameof(Model.Selected));
		grid.SetBinding(DataGridView.SelectedRowHandleProperty, nameof(Model.Handle));
		grid.SetBinding(DataGridView.IsRefreshingProperty, nameof(Model.Busy));
		var native = GridHost.Connect(grid);
		native.Tap(GridElement.Row, 1, 0);
		Assert.Equal((items[1], 1), (model.Selected, model.Handle));
		model.Selected = items[2];
		Assert.Equal((2, 2), (model.Handle, native.FocusedRowIndex));
		model.Handle = 3;
		Assert.Equal((items[3], 3), (model.Selected, native.FocusedRowIndex));
		// A native pull sets IsRefreshing, which reaches Busy. Clearing Busy then clears both the
		// grid and the native flag.
		native.PullToRefresh();
		Assert.True(model.Busy);
		model.Busy = false;
		Assert.Equal((false, false), (grid.IsRefreshing, native.IsRefreshing));
	}

	[Fact]
	public void SelectionModeNoneAndRefusedCommandKeepTapsFromSelectingOrRunning() {
		var (grid, native) = GridHost.Create(Order.Sample(), new TextColumn { FieldName = "Customer" }, new NumberColumn { FieldName = "Total" });
		int selectionChanges = 0, taps = 0;
		grid.SelectionChanged += (s, e) => selectionChanges++;
		grid.Tap += (s, e) => taps++;
		// Switching to None clears the current selection at once, and the counter is reset to
		// ignore that change.
		grid.SelectionMode = SelectionMode.None;
		Assert.Equal((DataGridView.InvalidRowHandle, null), (grid.SelectedRowHandle, grid.SelectedItem));
		selectionChanges = 0;
		bool ran = false;
		// CanExecute refuses the row-0 item, so the tap below raises Tap but runs nothing.
		grid.RowTapCommand = new Command(_ => ran = true, p => Name(((DataGridGestureEventArgs)p).Item) != "Bob");

		native.Tap(GridElement.Row, 0, 0);
		// With SelectionMode None, setting a handle is ignored.
		grid.SelectedRowHandle = 1;
		Assert.Equal((DataGridView.InvalidRowHandle, 0, 1, false), (grid.SelectedRowHandle, selectionChanges, taps, ran));
		// A column header tap does not run the row command.
		native.Tap(GridElement.ColumnHeader, 0, 1);
		Assert.Equal((DataGridView.InvalidRowHandle, false), (grid.SelectedRowHandle, ran));
	}

	[Fact]
	public void DragAndDropFromNativeGridMovesItemInSourceList() {
		var items = new ObservableCollection<Order>(Order.Sample());
		var (grid, native) = GridHost.Create(items, new TextColumn { FieldName = "Customer" });
		var log = new List<string>();
		grid.DragRow += (s, e) => log.Add($"DragRow {e.RowHandle} {Name(e.DragItem)}");
		grid.DragRowOver += (s, e) => log.Add($"DragRowOver {e.RowHandle} {e.DropRowHandle} {Name(e.DropItem)}");
		grid.DropRow += (s, e) => log.Add($"DropRow {e.RowHandle} {e.DropRowHandle}");
		grid.CompleteRowDragDrop += (s, e) => log.Add($"Complete {e.RowHandle} {Name(e.Item)}");
		// Dragging is refused until AllowDragDropRows is set.
		Assert.False(native.DragAndDrop(0, 2));
		grid.AllowDragDropRows = true;

		Assert.True(native.DragAndDrop(0, 2));
		// DragRowOver reports the target handle and its item, and the dragged item ends up at
		// source index 2.
		Assert.Equal(new[] { "DragRow 0 Bob", "DragRowOver 0 2 Carol", "DropRow 0 2", "Complete 0 Bob" }, log);
		Assert.Equal(new[] { "Alice", "Carol", "Bob", "Alice" }, items.Select(Name));
		Assert.Equal(new[] { "Alice", "Carol", "Bob", "Alice" }, native.Rows.Select(r => r[0]));
	}

	[Theory]
	[InlineData("DragRow", false)]
	[InlineData("DragRowOver", false)]
	[InlineData("DropRow", true)]
	public void CancelledDragStepLeavesRowsInPlace(string cancelIn, bool dropped) {
		var items = new ObservableCollection<Order>(Order.Sample());
		var (grid, native) = GridHost.Create(items, new TextColumn { FieldName = "Customer" });
		grid.AllowDragDropRows = true;
		bool completed = false;
		grid.DragRow += (s, e) => e.Cancel = cancelIn == "DragRow";
		grid.DragRowOver += (s, e) => e.Cancel = cancelIn == "DragRowOver";
		grid.DropRow += (s, e) => e.Cancel = cancelIn == "DropRow";
		grid.CompleteRowDragDrop += (s, e) => completed = true;
		Assert.Equal(dropped, native.DragAndDrop(0, 2));
		Assert.Equal(new[] { "Bob", "Alice", "Carol", "Alice" }, items.Select(Name));
		Assert.False(completed);
	}

	[Fact]
	public void SortedRowsDragOnlyWhenAllowedAndPreviewShowsDraggedRow() {
		var items = Order.Sample();
		var grid = new DataGridView { AllowDragDropRows = true, RowDragPreviewTemplate = new DataTemplate(() => new Label()) };
		grid.Columns.Add(new TextColumn { FieldName = "Customer" });
		grid.Columns.Add(new NumberColumn { FieldName = "Total" });
		grid.ItemsSource = items.ToArray();
		var native = GridHost.Connect(grid);
		// An array source refuses the move, and after switching to the list the sorted view
		// refuses it until AllowDragDropSortedRows is set.
		Assert.False(native.DragAndDrop(0, 1));
		grid.ItemsSource = items;
		grid.SortBy("Total");
		Assert.False(native.DragAndDrop(0, 1));
		grid.AllowDragDropSortedRows = true;

		// Visible row 0 holds the 42 order. Dropping it on visible row 3 puts it at that row's
		// source position, index 2, while the preview is bound to the dragged row's data.
		Assert.True(native.DragAndDrop(0, 3));
		Assert.Equal(42m, ((Order)((RowData)((DXGridViewContainer)native.DragPreview).Element.BindingContext).Item).Total);
		Assert.Equal(new[] { 120.5m, 80m, 42m, 310.25m }, items.Select(i => i.Total));
	}

	[Fact]
	public void MoveRowRunsCompletionAndRefusesGroupRowsAndUnchangedHandles() {
		var items = Order.Sample();
		var (grid, native) = GridHost.Create(items, new TextColumn { FieldName = "Customer" }, new NumberColumn { FieldName = "Total" });
		grid.AllowDragDropRows = grid.AllowDragDropSortedRows = true;
		var completions = new List<string>();
		// The completion sees native row 0 already showing 42, so it runs after the native rows
		// refresh.
		grid.MoveRow(3, 0, () => completions.Add("moved " + native.Rows[0][1]));
		Assert.Equal(new[] { "moved 42" }, completions);
		Assert.Equal(42m, items[0].Total);
		// Moving to the same handle and moving group rows both skip the completion.
		grid.MoveItem(1, 1, () => completions.Add("same"));
		grid.GroupBy("Customer");
		grid.MoveRow(grid.GetRowHandleByVisibleIndex(0), grid.GetRowHandleByVisibleIndex(1), () => completions.Add("group"));
		Assert.Single(completions);
	}

	[Fact]
	public void SwipeItemsBecomeNativeButtonsAndTapRunsCommandWithRowItem() {
		// Full swipe is allowed only from the start side.
		var grid = new DataGridView { FullSwipeMode = FullSwipeMode.Start };
		grid.Columns.Add(new TextColumn { FieldName = "Customer" });
		var commandItems = new List<object>();
		var delete = new SwipeItem { Caption = "Delete", BackgroundColor = Colors.Red, Command = new Command(p => commandItems.Add(p)),
			Image = ImageSource.FromStream(() => new MemoryStream(new byte[] { 1, 2, 3 })) };
		var pin = new SwipeItem { Caption = "Pin", Template = new DataTemplate(() => new Label()) };
		grid.EndSwipeItems.Add(delete);
		grid.StartSwipeItems.Add(pin);
		grid.ItemsSource = Order.Sample();
		var native = GridHost.Connect(grid);
		// Start items come first, and only templated items get a ViewProvider.
		Assert.Equal(new[] { "Start Pin True", "End Delete False" }, native.SwipeButtons.Select(b => $"{b.ButtonLocation} {b.Caption} {b.ViewProvider != null}"));
		Assert.NotNull(native.SwipeButtons[1].Image);
		Assert.Equal(Colors.Red.ToInt(), native.SwipeButtons[1].Appearance.BackgroundColor);
		Assert.Equal((true, false), (native.Model.AllowStartFullSwipe, native.Model.AllowEndFullSwipe));
		var taps = new List<string>();
		delete.Tap += (s, e) => taps.Add($"{e.RowHandle} {Name(e.Item)}");

		// An end swipe on row 1 returns the indexes of the buttons shown.
		Assert.Equal(new[] { 0 }, native.Swipe(false, 1));
		native.TapSwipeButton(false, 1, 0);
		Assert.Equal(new[] { "1 Alice" }, taps);
		Assert.Equal("Alice", Name(Assert.Single(commandItems)));
		delete.Command = new Command(p => commandItems.Add(p), _ => false);
		// When CanExecute is false the Tap event still fires, but the command does not run.
		native.TapSwipeButton(false, 2, 0);
		Assert.Equal(new[] { "1 Alice", "2 Carol" }, taps);
		Assert.Single(commandItems);
	}

	[Fact]
	public void SwipeItemShowingHidesItemForTheRowItNames() {
		var (grid, native) = GridHost.Create(Order.Sample(), new TextColumn { FieldName = "Customer" }, new NumberColumn { FieldName = "Total" });
		grid.StartSwipeItems.Add(new SwipeItem { Caption = "Call" });
		grid.StartSwipeItems.Add(new SwipeItem { Caption = "Pay", Template = new DataTemplate(() => new Label()) });
		grid.SortBy("Total");
		// Pay is hidden only for paid rows. Sorted row 0 is the paid 42 order, which shows just
		// Call, and sorted row 2 is the unpaid 120.5 order, which shows both. The Pay view is
		// bound to that row's item.
		grid.SwipeItemShowing += (s, e) => e.Cancel = e.IsStartSwipeItem && e.SwipeItem.Caption == "Pay" && ((Order)e.Item).Paid;
		Assert.Equal(new[] { 0 }, native.Swipe(true, 0));
		Assert.Equal(new[] { 0, 1 }, native.Swipe(true, 2));
		Assert.Equal("Bob", Name(((SwipeItemData)((DXGridViewContainer)native.SwipeButtonViews[1]).Element.BindingContext).Item));
	}

	[Fact]
	public void PullToRefreshAndLoadMoreRunEventsCommandsAndEndWithIsRefreshing() {
		var (grid, native) = GridHost.Create(Order.Sample(), new TextColumn { FieldName = "Customer" });
		var log = new List<string>();
		grid.PullToRefresh += (s, e) => log.Add("PullToRefresh");
		grid.LoadMore += (s, e) => log.Add("LoadMore");
		grid.PullToRefreshCommand = new Command(() => log.Add("refresh command"));
		grid.LoadMoreCommand = new Command(() => log.Add("load command"));
		grid.IsPullToRefreshEnabled = grid.IsLoadMoreEnabled = true;
		Assert.Equal((true, true), (native.IsPullToRefreshEnabled, native.IsLoadMoreEnabled));

		// A pull sets IsRefreshing and raises the event before the command. Setting IsRefreshing
		// false on the grid reaches the native flag.
		Assert.True(native.PullToRefresh());
		Assert.True(grid.IsRefreshing);
		grid.IsRefreshing = false;
		Assert.False(native.IsRefreshing);
		// LoadMore also turns IsRefreshing on, both in the grid and natively.
		Assert.True(native.LoadMore());
		Assert.Equal((true, true), (grid.IsRefreshing, native.IsRefreshing));
		grid.IsRefreshing = false;
		Assert.False(native.IsRefreshing);
		Assert.Equal(new[] { "PullToRefresh", "refresh command", "LoadMore", "load command" }, log);
	}

	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void RefusedPullAndLoadMoreRaiseNothing(bool enabled, bool canExecute) {
		var (grid, native) = GridHost.Create(Order.Sample(), new TextColumn { FieldName = "Customer" });
		int raised = 0;
		grid.PullToRefresh += (s, e) => raised++;
		grid.LoadMore += (s, e) => raised++;
		grid.PullToRefreshCommand = new Command(() => raised++, () => canExecute);
		grid.LoadMoreCommand = new Command(() => raised++, () => canExecute);
		grid.IsPullToRefreshEnabled = grid.IsLoadMoreEnabled = enabled;
		Assert.False(native.PullToRefresh());
		Assert.False(native.LoadMore());
		Assert.Equal((0, false), (raised, grid.IsRefreshing));
	}
}
