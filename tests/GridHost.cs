using DevExpress.Android.Grid;
using DevExpress.Maui.Controls;
using DevExpress.Maui.DataGrid;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Platform;
using System.Runtime.CompilerServices;

// The grid, like every MAUI view, runs on one UI thread; so do the tests, one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataGrid.Tests;

// Connects a grid to its handler the way an app does: a MauiApp with the grid's registered handler
// and the Android context stand-in among its services, the grid on a page, then ToHandler.
static class GridHost {
	static readonly MauiApp app = CreateApp();
	static MauiApp CreateApp() {
		DispatcherProvider.SetCurrent(new HostDispatcherProvider());
		var builder = MauiApp.CreateBuilder();
		builder.UseControlHandlers();
		builder.Services.AddSingleton(new Android.Content.Context());
		return builder.Build();
	}
	// A child holds its parent only weakly, so each page is kept for as long as its grid lives.
	static readonly ConditionalWeakTable<DataGridView, ContentPage> pages = new();
	public static GridControl Connect(DataGridView grid) {
		pages.Add(grid, new ContentPage { Content = grid });
		return (GridControl)grid.ToHandler(new MauiContext(app.Services)).PlatformView;
	}
	public static (DataGridView grid, GridControl native) Create(object items, params GridColumn[] columns) {
		var grid = new DataGridView();
		foreach(var column in columns)
			grid.Columns.Add(column);
		grid.ItemsSource = items;
		return (grid, Connect(grid));
	}
}

public class Order {
	public string Customer { get; set; }
	public decimal Total { get; set; }
	public DateTime Date { get; set; }
	public bool Paid { get; set; }
	public Order() { }
	public Order(string customer, decimal total, DateTime date, bool paid = false) {
		Customer = customer;
		Total = total;
		Date = date;
		Paid = paid;
	}
	public static List<Order> Sample() => new() {
		new("Bob", 120.5m, new DateTime(2026, 3, 2)),
		new("Alice", 80m, new DateTime(2026, 1, 15), true),
		new("Carol", 310.25m, new DateTime(2026, 3, 20)),
		new("Alice", 42m, new DateTime(2026, 2, 7), true),
	};
}
