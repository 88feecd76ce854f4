// The start: a grid over a few items, connected to its handler as MAUI does, printing the rows
// that the native grid stand-in read through the grid's data provider.
using DevExpress.Android.Grid;
using DevExpress.Data;
using DevExpress.Maui.Controls;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Platform;
using Microsoft.Extensions.DependencyInjection;

// Builds a MAUI app with the control handlers registered and puts a three-column grid over four
// orders. It then creates the grid's native view through a handler and prints that view's rows
// three times: first as loaded, then after a sort, then after grouping.
DispatcherProvider.SetCurrent(new HostDispatcherProvider());
var builder = MauiApp.CreateBuilder();
builder.UseControlHandlers();
builder.Services.AddSingleton(new Android.Content.Context());
var app = builder.Build();

var grid = new DataGridView();
grid.Columns.Add(new TextColumn { FieldName = nameof(Order.Customer) });
grid.Columns.Add(new NumberColumn { FieldName = nameof(Order.Total), DisplayFormat = "n2" });
grid.Columns.Add(new DateColumn { FieldName = nameof(Order.Date), DisplayFormat = "yyyy-MM-dd" });
grid.ItemsSource = new List<Order> {
	new("Bob", 120.5m, new DateTime(2026, 3, 2)),
	new("Alice", 80m, new DateTime(2026, 1, 15)),
	new("Carol", 310.25m, new DateTime(2026, 3, 20)),
	new("Alice", 42m, new DateTime(2026, 2, 7)),
};
var page = new ContentPage { Content = grid };
var native = (GridControl)grid.ToHandler(new MauiContext(app.Services)).PlatformView;

Print("Rows", native);
// Sorting by Total descending should give Carol 310.25, Bob 120.5, Alice 80, Alice 42.
grid.SortBy(nameof(Order.Total), DataSortOrder.Descending);
Print("After SortBy(Total, Descending)", native);
// The grouped column sorts ascending ahead of Total, so the Alice group (80, then 42) comes first,
// then Bob, then Carol. Groups start expanded, so each group row is followed by its data rows.
grid.GroupBy(nameof(Order.Customer));
Print("After GroupBy(Customer)", native);

static void Print(string title, GridControl native) {
	Console.WriteLine($"{title}:");
	foreach(var row in native.Rows)
		Console.WriteLine("  " + string.Join(" | ", row));
}

/// <summary>
/// The columns' field names match these property names, which the data provider reads by name.
/// </summary>
record Order(string Customer, decimal Total, DateTime Date);
