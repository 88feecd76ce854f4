/*
 * Handler that connects a DataGridView to a native GridControl. Creating the platform view builds
 * the control, gives the virtual view a GridViewController and pushes the view's settings through
 * ModelFactory. UpdateNativeView pushes the settings again later, but only after the native view
 * exists. A static table also keeps one free templated views cache per grid view.
 */
namespace DevExpress.Maui.DataGrid.Internal {
	using System.Runtime.CompilerServices;
	using DevExpress.Android.Grid;
	using DevExpress.Maui.DataGrid.Android.Internal;
	using Microsoft.Maui;
	using Microsoft.Maui.Handlers;
	public class DataGridViewHandler : ViewHandler<DataGridView, GridControl> {
		/// <summary>
		/// One cache per grid view, created on first request and shared by every handler instance;
		/// it is dropped with its grid view.
		/// </summary>
		static ConditionalWeakTable<DataGridView, FreeTemplatedViewsCache> freeTemplatedViewsCache = new();
		static PropertyMapper<IView, ViewHandler> Mapper = new(ViewHandler.ViewMapper);
		GridControl gridControl;
		bool isViewCreated;
		public DataGridViewHandler() : base(Mapper) { }
		protected override GridControl CreatePlatformView() {
			// Kept in a field so UpdateNativeView can push settings to the same control later.
			gridControl = new GridControl(MauiContext.Context);
			var viewController = new GridViewController(gridControl);
			VirtualView.SetGridView(viewController);
			ModelFactory.UpdateSettings(VirtualView, gridControl, MauiContext.Context);
			// Set only after the control exists and its first settings are applied. Until then
			// UpdateNativeView does nothing.
			isViewCreated = true;
			return gridControl;
		}
		internal void UpdateNativeView() {
			if(isViewCreated) {
				ModelFactory.UpdateSettings(VirtualView, gridControl, MauiContext.Context);
			}
		}
		protected override void ConnectHandler(GridControl nativeView) {
			base.ConnectHandler(nativeView);
		}
		protected override void DisconnectHandler(GridControl nativeView) {
			base.DisconnectHandler(nativeView);
		}
		/// <summary>
		/// Returns the cache already registered for this grid view, or creates and registers one.
		/// Repeated calls for the same grid view get the same instance.
		/// </summary>
		internal static FreeTemplatedViewsCache GetFreeTemplatedViewsCache(DataGridView dataGridView) {
			if(freeTemplatedViewsCache.TryGetValue(dataGridView, out FreeTemplatedViewsCache cache))
				return cache;
			cache = new FreeTemplatedViewsCache();
			freeTemplatedViewsCache.Add(dataGridView, cache);
			return cache;
		}
	}
}
