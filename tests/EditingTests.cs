/*
 * Tests the grid's editing through a host that pairs a DataGridView with a native Android
 * GridControl. It covers in-place editors opened by code or by native gestures, the editor each
 * column type provides, cell validation, read-only rules, row deletion, and EditFormPage pushed on
 * a NavigationPage. Each test checks both the bound item and the native row text, so a commit must
 * reach the source object and the native display. The Editor, Save and Push helpers reach the
 * hosted native editor, the form page's first toolbar item and a navigation stack. Push needs the
 * grid's parent to be a Page.
 */
using System.Collections.ObjectModel;
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Models;
using DevExpress.Maui;
using DevExpress.Maui.DataForm;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors;
using Microsoft.Maui.Controls;

namespace DataGrid.Tests;

public class EditingTests {
	/// <summary>
	/// Row type for the column-type and read-only tests. Code has only a getter, so a column bound
	/// to it is read-only without any flag.
	/// </summary>
	public class Job {
		public string Name { get; set; }
		public string City { get; set; }
		public TimeSpan Start { get; set; }
		public DateTime Due { get; set; }
		public int Kind { get; set; }
		public int Level { get; set; }
		public bool Done { get; set; }
		public string Code => "J" + Kind;
	}
	/// <summary>
	/// Controller for a templated EditFormView. Commit writes the stored Customer into the view
	/// model, and UpdateValidation only counts its calls. ViewModel must be assigned before the
	/// first Save, because Commit dereferences it.
	/// </summary>
	class FormController : IEditFormController {
		public EditRowViewModel ViewModel; public object Customer; public int Updates;
		public void Commit() => ViewModel.SetValue("Customer", Customer);
		public void UpdateValidation() => Updates++;
	}
	/// <summary>
	/// Unwraps the MAUI element that the native grid hosts as its open editor. The cast through
	/// object lets any T compile, and the direct cast of EditorView throws if no editor is open.
	/// </summary>
	static T Editor<T>(GridControl native) => (T)(object)((DXGridViewContainer)native.EditorView).Element;
	/// <summary>
	/// The edit-form tests treat the page's first toolbar item as its save command.
	/// </summary>
	static void Save(Page page) => ((IMenuItemController)page.ToolbarItems[0]).Activate();
	/// <summary>
	/// Puts the grid's page at the bottom of a new stack and pushes the form on top, giving two
	/// pages. A successful save is seen as the stack dropping back to one page.
	/// </summary>
	static async Task<(NavigationPage, EditFormPage)> Push(DataGridView grid, EditFormPage page) {
		var navigation = new NavigationPage((Page)grid.Parent);
		await navigation.PushAsync(page);
		return (navigation, page);
	}
	/// <summary>
	/// Customer maps to native column 0 and Total to column 1 with "n2", so 95.5 displays as
	/// "95.50".
	/// </summary>
	static (DataGridView, GridControl) Orders(IList<Order> items) => GridHost.Create(items,
		new TextColumn { FieldName = "Customer" }, new NumberColumn { FieldName = "Total", DisplayFormat = "n2" });

	[Fact]
	public void InPlaceEditorWritesItsValueThroughTheGrid() {
		var items = Order.Sample();
		var (grid, native) = Orders(items);
		// With no sort or filter, row handle 1 and field Total land on native row 1, column 1.
		grid.OpenEditor(1, "Total");
		Assert.Equal((true, 1, "Total", items[1]), (grid.IsEditing, grid.EditRowHandle, grid.EditColumn.FieldName, grid.EditItem));
		Assert.Equal((1, 1), (native.EditingRowIndex, native.EditingColumnIndex));
		Assert.Equal(80m, Editor<NumericEdit>(native).Value);
		Editor<NumericEdit>(native).Value = 95.5m;
		// Passing true commits: the item gets the editor's value and the native row text is
		// formatted again.
		Assert.True(grid.CloseEditor(true));
		Assert.Equal(95.5m, items[1].Total);
		Assert.Equal("95.50", native.Rows[1][1]);
		// After closing, the native indexes fall back to -1, while the grid reports
		// InvalidRowHandle rather than -1.
		Assert.Equal((false, -1, null, null), (grid.IsEditing, native.EditingRowIndex, grid.EditColumn, grid.EditItem));
		Assert.Equal(DataGridView.InvalidRowHandle, grid.EditRowHandle);
		grid.OpenEditor(0, "Customer");
		Editor<TextEditBase>(native).Text = "Zed";
		// Passing false discards the typed text, so the item keeps its old customer.
		Assert.True(grid.CloseEditor(false));
		Assert.Equal("Bob", items[0].Customer);
		// Writing a cell without an editor still refreshes the native row text.
		grid.SetCellValue(2, "Total", 7m);
		Assert.Equal("7.00", native.Rows[2][1]);
	}

	/// <summary>
	/// Each case lists space-separated gestures on native row 2. TapSelectedRow needs one tap to
	/// move the selection from the initially selected row 0, and only a second tap opens the
	/// editor. An opened editor must show row 2 natively; otherwise the index stays -1.
	/// </summary>
	[Theory]
	[InlineData(EditorShowMode.Tap, "tap", true)]
	[InlineData(EditorShowMode.TapSelectedRow, "tap", false)]
	[InlineData(EditorShowMode.TapSelectedRow, "tap tap", true)]
	[InlineData(EditorShowMode.DoubleTap, "tap", false)]
	[InlineData(EditorShowMode.DoubleTap, "double", true)]
	[InlineData(EditorShowMode.Never, "double", false)]
	public void NativeGesturesOpenEditorAsEditorShowModeSays(EditorShowMode mode, string gestures, bool opens) {
		var (grid, native) = Orders(Order.Sample());
		grid.EditorShowMode = mode;
		foreach(var gesture in gestures.Split(' '))
			(gesture == "tap" ? (Action<GridElement, int, int>)native.Tap : native.DoubleTap)(GridElement.Row, 2, 0);
		Assert.Equal((opens, opens ? 2 : -1), (grid.IsEditing, native.EditingRowIndex));
	}

	[Fact]
	public void TapOnAnotherCellAppliesTheOpenEditor() {
		var items = Order.Sample();
		var (grid, native) = Orders(items);
		grid.EditorShowMode = EditorShowMode.Tap;
		native.Tap(GridElement.Row, 1, 0);
		Editor<TextEditBase>(native).Text = "Ann";
		// Tapping a different cell commits the pending text first, then opens a new editor on row
		// 3, Total.
		native.Tap(GridElement.Row, 3, 1);
		Assert.Equal("Ann", items[1].Customer);
		Assert.Equal((3, "Total"), (grid.EditRowHandle, grid.EditColumn.FieldName));
		// A native cancel also ends the grid's edit state.
		Assert.True(native.EndEditing(false));
		Assert.False(grid.IsEditing);
	}

	[Fact]
	public void EditorShowingAndLegacyShowingEditorCancelOpening() {
		var items = Order.Sample();
		var (grid, native) = Orders(items);
		// EditorShowing cancels by field name, and the legacy ShowingEditor cancels by row handle
		// while exposing the item. Both handlers stay attached, so the open at row 2, Customer
		// succeeds only because it passes both.
		grid.EditorShowing += (s, e) => e.Cancel = e.FieldName == "Total";
		grid.OpenEditor(0, "Total");
		// A cancelled open creates no native editor view at all.
		Assert.Equal((false, null), (grid.IsEditing, native.EditorView));
		object legacyItem = null;
		grid.ShowingEditor += (s, e) => { legacyItem = e.Item; e.Cancel = e.RowHandle == 1; };
		grid.OpenEditor(1, "Customer");
		Assert.False(grid.IsEditing);
		Assert.Same(items[1], legacyItem);
		grid.OpenEditor(2, "Customer");
		Assert.True(grid.IsEditing);
	}

	[Fact]
	public void EachColumnsEditorIsSetUpFilledAndWritesBack() {
		var items = new List<Job> { new() { Name = "Ann", Start = TimeSpan.FromHours(8), Kind = 1, Level = 1, City = "Rome", Due = new DateTime(2026, 5, 1) } };
		var texts = new List<string>();
		var city = new AutoCompleteColumn { FieldName = "City" };
		// The log also records the text set when the editor is filled, so it starts with the
		// original city.
		city.TextChanged += (s, e) => texts.Add(e.AutoCompleteEdit.Text);
		// The template's Entry binds to "Value", so the edit template's binding context exposes
		// the cell value under that name.
		var (grid, native) = GridHost.Create(items,
			new TemplateColumn { FieldName = "Name", EditTemplate = new DataTemplate(() => { var entry = new Entry(); entry.SetBinding(Entry.TextProperty, "Value"); return entry; }) },
			new TimeColumn { FieldName = "Start" }, new ComboBoxColumn { FieldName = "Kind", ItemsSource = new[] { 1, 2, 3 } },
			new PickerColumn { FieldName = "Level", ItemsSource = new[] { 1, 2, 3 } }, city,
			new DateColumn { FieldName = "Due", MaxDate = new DateTime(2026, 12, 31) }, new CheckBoxColumn { FieldName = "Done" });
		// Opens row 0's editor for the field, checks that it shows the current value, applies the
		// change, and requires the commit to succeed.
		void Edit<T>(string field, object shown, Func<T, object> read, Action<T> write) {
			grid.OpenEditor(0, field);
			var editor = Editor<T>(native);
			Assert.Equal(shown, read(editor));
			write(editor);
			Assert.True(grid.CloseEditor(true));
		}
		Edit<Entry>("Name", "Ann", e => e.Text, e => e.Text = "Zoe");
		Edit<TimeEdit>("Start", TimeSpan.FromHours(8), e => e.TimeSpan, e => e.TimeSpan = new TimeSpan(10, 30, 0));
		Edit<ComboBoxEdit>("Kind", 1, e => e.SelectedValue, e => { Assert.Equal(new[] { 1, 2, 3 }, e.ItemsSource); e.SelectedValue = 3; });
		Edit<AutoCompleteEdit>("City", "Rome", e => e.Text, e => e.Text = "Bern");
		// The new date is past the column's MaxDate, so the stored value comes back as MaxDate, as
		// the final assert shows.
		Edit<DateEdit>("Due", new DateTime(2026, 5, 1), e => e.Date, e => e.Date = new DateTime(2027, 6, 1));
		Edit<CheckEdit>("Done", false, e => e.IsChecked, e => e.IsChecked = true);
		// A picker column hosts no MAUI editor; the native grid holds a list of strings and a
		// selected index instead.
		grid.OpenEditor(0, "Level");
		Assert.Equal(["1", "2", "3"], native.PickerItems);
		// Index 0 corresponds to Level 1, and choosing index 1 stores the second ItemsSource
		// value, 2.
		Assert.Equal(0, native.PickerItemIndex);
		native.PickerItemIndex = 1;
		Assert.True(grid.CloseEditor(true));
		var job = items[0];
		Assert.Equal(("Zoe", new TimeSpan(10, 30, 0), 3, 2, "Bern", new DateTime(2026, 12, 31), true), (job.Name, job.Start, job.Kind, job.Level, job.City, job.Due, job.Done));
		// Exactly two TextChanged events: one when the editor was filled and one for the new text.
		// The commit adds none.
		Assert.Equal(["Rome", "Bern"], texts);
		Assert.Equal("Zoe", native.Rows[0][0]);
	}

	[Fact]
	public void RefusedOrUnfitValueKeepsEditorOpenAndIsReported() {
		var items = Order.Sample();
		var (grid, native) = Orders(items);
		List<string> validated = [], errors = [];
		// Logs each attempt as row:old>new. An empty string sets ErrorContent, which blocks the
		// commit.
		grid.ValidateCell += (s, e) => {
			validated.Add($"{e.RowHandle}:{e.OldValue}>{e.NewValue}");
			if(e.NewValue is "")
				e.ErrorContent = "Required";
		};
		grid.ValidationError += (s, e) => errors.Add(e.ErrorContent);
		grid.OpenEditor(0, "Customer");
		Editor<TextEditBase>(native).Text = "";
		// A refused value keeps the editor open, shows the error on the native editor and leaves
		// the item untouched.
		Assert.False(grid.CloseEditor(true));
		Assert.Equal((true, "Required", "Bob"), (grid.IsEditing, native.EditorErrorText, items[0].Customer));
		Editor<TextEditBase>(native).Text = "Bo";
		Assert.True(grid.CloseEditor(true));
		grid.OpenEditor(1, "Total");
		// NewValue is null, not "", so the handler sets no error. The grid refuses the null
		// decimal itself and reports a message containing "empty value" through ValidationError.
		Editor<NumericEdit>(native).Value = null;
		Assert.False(grid.CloseEditor(true));
		// Cancelling closes the editor even after a failed commit.
		Assert.True(grid.CloseEditor(false));
		Assert.Equal(("Bo", 80m), (items[0].Customer, items[1].Total));
		// Validation runs on every commit attempt, including the refused ones. A null NewValue
		// formats as nothing after ">".
		Assert.Equal(["0:Bob>", "0:Bob>Bo", "1:80>"], validated);
		Assert.Equal("Required", errors[0]);
		Assert.Contains("empty value", errors[1]);
	}

	/// <summary>
	/// readOnly chooses the level that forbids editing: the whole grid, the Name column, or, for
	/// "property", nothing at all, because the getter-only Code is read-only by itself.
	/// </summary>
	[Theory]
	[InlineData("grid", "Name")]
	[InlineData("column", "Name")]
	[InlineData("property", "Code")]
	public void ReadOnlyGridColumnOrPropertyStopsEditing(string readOnly, string field) {
		var (grid, native) = GridHost.Create(new List<Job> { new() { Name = "Ann" } }, new TextColumn { FieldName = "Name" }, new TextColumn { FieldName = "Code" });
		grid.EditorShowMode = EditorShowMode.Tap;
		grid.OpenEditor(0, "Name");
		if(readOnly == "grid")
			grid.IsReadOnly = true;
		else if(readOnly == "column")
			grid.Columns["Name"].IsReadOnly = true;
		// Discards the editor opened before the flag changed, so the next attempts start with
		// nothing open.
		grid.CloseEditor(false);
		Assert.True(grid.Columns[field].ActualIsReadOnly);
		grid.OpenEditor(0, field);
		// Both the code path and a native tap on the matching column must refuse to open an
		// editor.
		native.Tap(GridElement.Row, 0, field == "Name" ? 0 : 1);
		Assert.Equal((false, null), (grid.IsEditing, native.EditorView));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DeleteRowRemovesItemFromSourceAndGrid(bool observable) {
		// Runs with a plain list and with an observable collection. In both cases the grid removes
		// the item and the native rows follow.
		IList<Order> items = observable ? new ObservableCollection<Order>(Order.Sample()) : Order.Sample();
		var (grid, native) = Orders(items);
		grid.OpenEditor(1, "Customer");
		// Deleting the row being edited also ends editing.
		grid.DeleteRow(1);
		Assert.Equal(new[] { "Bob", "Carol", "Alice" }, items.Select(o => o.Customer));
		Assert.Equal(new[] { "Bob", "Carol", "Alice" }, native.Rows.Select(r => r[0]));
		Assert.False(grid.IsEditing);
	}

	[Fact]
	public async Task EditFormPageCommitsFormToItemAndCloses() {
		var items = Order.Sample();
		var (grid, native) = GridHost.Create(items, new TextColumn { FieldName = "Customer" }, new NumberColumn { FieldName = "Total", DisplayFormat = "n2" },
			new DateColumn { FieldName = "Date" }, new CheckBoxColumn { FieldName = "Paid" });
		// The form's content is a DataFormView with one item per grid column, in column order.
		var (navigation, page) = await Push(grid, new EditFormPage(grid, items[1]));
		var form = (DataFormView)page.Content;
		Assert.Equal(new[] { "Customer", "Total", "Date", "Paid" }, form.Items.Select(i => i.FieldName));
		((TextEditBase)form.Items[0].InnerEditor).Text = "Alicia";
		((NumericEdit)form.Items[1].InnerEditor).Value = 90m;
		// Save writes the form into the item, refreshes native row 1 and pops the page.
		Save(page);
		Assert.Equal(("Alicia", 90m), (items[1].Customer, items[1].Total));
		// Take(2) keeps Customer and Total; Total uses the column's "n2" format.
		Assert.Equal(new[] { "Alicia", "90.00" }, native.Rows[1].Take(2));
		Assert.Single(navigation.Navigation.NavigationStack);
	}

	[Fact]
	public async Task EditFormItemsAreReadOnlyAsTheirColumnsAndSaveLeavesThem() {
		var items = new List<Job> { new() { Name = "Ann", Level = 2 } };
		var (grid, _) = GridHost.Create(items, new TextColumn { FieldName = "Name" }, new NumberColumn { FieldName = "Level" },
			new CheckBoxColumn { FieldName = "Done", IsReadOnly = true }, new TextColumn { FieldName = "Code" });
		var (_, page) = await Push(grid, new EditFormPage(grid, items[0]));
		var form = (DataFormView)page.Content;
		// Form items copy each column's read-only state: Done is read-only by its flag, and Code
		// because it has only a getter.
		Assert.Equal(new[] { false, false, true, true }, form.Items.Select(i => i.IsReadOnly));
		((CheckEdit)form.Items[2].InnerEditor).IsChecked = true;
		// Save skips read-only items, so the checked box never reaches the item.
		Save(page);
		Assert.False(items[0].Done);
		// Grid-level read-only makes every item read-only on a newly pushed form.
		grid.IsReadOnly = true;
		(_, page) = await Push(grid, new EditFormPage(grid, items[0]));
		form = (DataFormView)page.Content;
		Assert.All(form.Items, i => Assert.True(i.IsReadOnly));
		((TextEditBase)form.Items[0].InnerEditor).Text = "Bea";
		Save(page);
		Assert.Equal("Ann", items[0].Name);
	}

	[Fact]
	public async Task EditFormErrorsFromCellsThenFormKeepPageOpen() {
		var items = Order.Sample();
		var (grid, _) = GridHost.Create(items, new TextColumn { FieldName = "Customer" }, new NumberColumn { FieldName = "Total" }, new CheckBoxColumn { FieldName = "Paid", IsReadOnly = true });
		var (navigation, page) = await Push(grid, new EditFormPage(grid, items[1]));
		var cells = new List<string>();
		int formChecks = 0;
		// Cell validation runs as soon as an editor value changes and logs field:old>new.
		page.ValidateCell += (s, e) => {
			cells.Add($"{e.FieldName}:{e.OldValue}>{e.NewValue}");
			if(e.NewValue is "")
				e.ErrorContent = "Required";
		};
		// Form validation sees all values together and attaches errors per field.
		page.ValidateForm += (s, e) => {
			formChecks++;
			if((decimal)e.Values["Total"] < 0)
				e.Errors["Total"] = "Negative";
		};
		var form = (DataFormView)page.Content;
		((TextEditBase)form.Items[0].InnerEditor).Text = "";
		Assert.Equal(["Customer:Alice>"], cells);
		Assert.Equal("Required", form.Items[0].ErrorText);
		// While a cell error is pending, Save does not reach form validation.
		Save(page);
		Assert.Equal(0, formChecks);
		((TextEditBase)form.Items[0].InnerEditor).Text = "Al";
		((NumericEdit)form.Items[1].InnerEditor).Value = -1m;
		cells.Clear();
		// Save revalidates each changed field before the form check. The negative total then fails
		// the form check, so nothing is written and the stack keeps two pages.
		Save(page);
		Assert.Equal(["Customer:Alice>Al", "Total:80>-1"], cells);
		Assert.Equal((1, "Negative"), (formChecks, form.Items[1].ErrorText));
		Assert.Equal(("Alice", 80m, 2), (items[1].Customer, items[1].Total, navigation.Navigation.NavigationStack.Count));
	}

	[Fact]
	public async Task EditFormViewTemplateSavesThroughItsViewModel() {
		var items = Order.Sample();
		var (grid, native) = Orders(items);
		var controller = new FormController();
		// A custom template replaces the default form. EditFormView receives the grid, the item
		// and a view model seeded from the item's values.
		var (navigation, page) = await Push(grid, new EditFormPage(grid, items[2], new DataTemplate(() => new EditFormView { EditFormController = controller })));
		var view = (EditFormView)page.Content;
		Assert.Equal((grid, items[2], "Carol"), (view.DataGridView, view.Item, view.ViewModel.Values["Customer"]));
		// Assigned only after the page exists, because the view model is created with the view.
		controller.ViewModel = view.ViewModel;
		page.ValidateCell += (s, e) => e.ErrorContent = e.NewValue is "" ? "Required" : null;
		page.ValidateForm += (s, e) => {
			if(e.Values["Customer"] is "Nobody")
				e.Errors["Customer"] = "Unknown";
		};
		// Each Save calls the controller's Commit, which pushes Customer into the view model.
		// Errors land in the view model instead of form items.
		controller.Customer = "";
		Save(page);
		Assert.Equal("Required", view.ViewModel.GetError("Customer"));
		controller.Customer = "Nobody";
		Save(page);
		// The two refused saves leave the item unchanged, and together they requested one
		// validation refresh from the controller.
		Assert.Equal((1, "Unknown", "Carol"), (controller.Updates, view.ViewModel.GetError("Customer"), items[2].Customer));
		controller.Customer = "Carla";
		Save(page);
		Assert.Equal(("Carla", "Carla"), (items[2].Customer, native.Rows[2][0]));
		Assert.Single(navigation.Navigation.NavigationStack);
	}

	/// <summary>
	/// The handler is attached after opening, so only the refresh caused by the pick is counted.
	/// With a single cell, one call means the row was redrawn once.
	/// </summary>
	[Fact]
	public void ComboBoxEditorRefreshesItsRowOncePerPick() {
		var (grid, native) = GridHost.Create(new List<Job> { new() { Kind = 1 } }, new ComboBoxColumn { FieldName = "Kind", ItemsSource = new[] { 1, 2, 3 } });
		grid.OpenEditor(0, "Kind");
		int reads = 0;
		grid.CustomCellDisplayText += (s, e) => reads++;
		Editor<ComboBoxEdit>(native).SelectedValue = 2;
		Assert.Equal(1, reads);
	}
}
