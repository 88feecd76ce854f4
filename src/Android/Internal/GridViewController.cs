/*
 * Connects the cross-platform grid to the native Android GridControl and supplies the conversions
 * that connection needs. GridViewController receives IGridView calls and forwards them to the
 * control, rebuilding native models through ModelFactory when settings, style or appearance
 * change. PickerDataProvider and SwipeButtonAction are Java objects handed to the native control.
 * Through them the control reads picker items and reports swipe taps back to the shared column and
 * SwipeItem objects. ImageSourceHelper, ValueConverter, NativeExtensions and SwipeHelper turn MAUI
 * images, values, sizes, colors and swipe items into their Android forms, and SwipeHelper builds
 * on the image and appearance converters.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DevExpress.Android.Core;
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Models;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Editors;
using DevExpress.Maui.DataGrid.Internal;
using Java.Lang;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using System;
using System.Linq;
using System.Threading;
using DevExpress.Utils;

using System.Threading.Tasks;
using Microsoft.Maui.Graphics;
using Bitmap = Android.Graphics.Bitmap;
using Canvas = Android.Graphics.Canvas;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	/// <summary>
	/// Keeps no state besides the native control. Three update paths (row settings, grid style and
	/// appearance) all go through Rebuild.
	/// </summary>
	public class GridViewController : IGridView, IDisposable {
		readonly GridControl gridControl;
		/// <summary>
		/// The control is passed through Guard.ArgumentNotNull before it is stored, and the
		/// forwarding members below use the field without null checks.
		/// </summary>
		public GridViewController(GridControl gridControl) {
			Guard.ArgumentNotNull(gridControl, "gridControl");
			this.gridControl = gridControl;
		}

		/// <summary>
		/// Column models are built anew from the grid on each call, so the native header receives
		/// the current columns rather than a cached set.
		/// </summary>
		void IGridView.UpdateHeaders(DataGridView grid) {
			gridControl.UpdateHeaderView(ModelFactory.GetGridColumnModels(gridControl.Context, grid, grid));
		}
		/// <summary>
		/// The managed completion is wrapped in a Java Runnable so the native control can invoke
		/// it, and the control decides when it runs.
		/// </summary>
		public void MoveRow(int fromIndex, int toIndex, Action completion) {
			gridControl.NotifyItemMoved(fromIndex, toIndex, new Java.Lang.Runnable(completion));
		}

		/// <summary>
		/// Header settings and template-column changes both replace the whole control model
		/// produced by ModelFactory.GetModel instead of patching parts of it.
		/// </summary>
		void IGridView.UpdateHeaderSettings(DataGridView grid) {
			gridControl.SetGridControlModel(ModelFactory.GetModel(grid, gridControl, gridControl.Context));
		}

		void IGridView.UpdateTotalSummaries() {
			gridControl.UpdateTotalSummary();
		}

		void IGridView.UpdateTotalSummaryPanel(DataGridView grid) {
			gridControl.PopulateTotalSummary();
		}
		void IGridView.UpdateRowSettings(DataGridView grid) {
			((IGridView)this).Rebuild(grid);
		}
		void IGridView.UpdateRows() {
			UpdateRowsCore();
		}
		void IGridView.UpdateTemplateColumn(DataGridView grid) {
			gridControl.SetGridControlModel(ModelFactory.GetModel(grid, gridControl, gridControl.Context));
		}
		public void UpdateGridStyle(DataGridView grid) {
			((IGridView)this).Rebuild(grid);
		}

		public void ScrollToColumn(int index) {
			gridControl.ScrollToColumn(index);
		}
		void IGridView.ScrollToRow(int index) {
			gridControl.ScrollToRow(index);
		}
		/// <summary>
		/// Settings are applied before rows are refreshed, so the row update draws against the new
		/// options.
		/// </summary>
		void IGridView.Rebuild(DataGridView grid) {
			ModelFactory.UpdateSettings(grid, gridControl, gridControl.Context);
			UpdateRowsCore();
		}
		void IGridView.UpdatePullToRefresh(bool isActive) {
			gridControl.SetPullToRefreshEnabled(isActive);
		}
		void IGridView.UpdateLoadMore(bool isActive) {
			gridControl.SetLoadMoreEnabled(isActive);
		}
		void IGridView.UpdateShouldRequestCustomCellAppearance(bool should) {
			gridControl.SetUpdateShouldRequestCustomCellStyle(should);
		}
		void IGridView.EndRefreshing() {
			gridControl.SetRefreshing(false);
		}
		void IGridView.UpdateAppearance(DataGridView grid) {
			((IGridView)this).Rebuild(grid);
		}
		/// <summary>
		/// The edit view model is not passed on; the native control opens its own editor by visible
		/// row and column index and reports success as a bool.
		/// </summary>
		bool IGridView.OpenInplaceEditor(EditRowViewModel viewModel, int rowVisibleIndex, int columnIndex) {
			return gridControl.OpenInplaceEditor(rowVisibleIndex, columnIndex);

		}
		bool IGridView.CloseInplaceEditor(bool applyChanges) {
			return gridControl.CloseInplaceEditor(applyChanges);
		}
		void IGridView.SetFocusedRowIndex(int visibleIndex) {
			gridControl.FocusedRowIndex = visibleIndex;
		}
		/// <summary>
		/// Swipe button models are rebuilt from the grid's current swipe items and templates on
		/// each call.
		/// </summary>
		void IGridView.UpdateSwipeItemsAppearance(DataGridView grid) {
			SwipeButtonModel[] swipeButtonModels = SwipeHelper.CreateSwipeButtonModels(grid, gridControl.Context);
			gridControl.SetSwipeButtons(swipeButtonModels);
		}
		void IGridView.UpdateAllowCascadeUpdate(bool isActive) {
			gridControl.SetCascadeUpdateEnabled(isActive);
		}
		void IGridView.UpdateAllowVirtualHorizontalScrolling(bool value) {
			gridControl.SetHorizontalVirtualizationEnabled(value);
		}
		void IGridView.UpdateShowFilterRow(bool value) {
			gridControl.SetFilterRowVisible(value);
		}
		void IGridView.UpdateShowFilterIcon(bool value) {
			gridControl.SetShowFilterIcon(value);
		}
		/// <summary>
		/// The nullable per-column setting is turned into a native bool by FormsToNativeConverter
		/// before it reaches the control.
		/// </summary>
		void IGridView.UpdateShowFilterIcon(bool? value, int columnIndex) {
			gridControl.SetShowFilterIcon(FormsToNativeConverter.ToBoolean(value), columnIndex);
		}
		/// <summary>
		/// Device-independent units are converted to pixels through the context and then truncated,
		/// so 20.7 px becomes 20.
		/// </summary>
		void IGridView.UpdateFilterRowHeight(double value) {
			gridControl.SetFilterRowHeight((int)gridControl.Context.DXToPixels(value));
		}
		/// <summary>
		/// DXMaxToPixels clamps oversized values such as PositiveInfinity to int.MaxValue, so they
		/// never go through the int cast.
		/// </summary>
		void IGridView.UpdateMaximumHeight(double value) {
			gridControl.MaximumHeight = gridControl.Context.DXMaxToPixels(value);
		}
		void IGridView.UpdateMaximumWidth(double value) {
			gridControl.MaximumWidth = gridControl.Context.DXMaxToPixels(value);
		}
		void IGridView.UpdateRow(int visibleIndex) {
			gridControl.UpdateRow(visibleIndex);
		}

		/// <summary>
		/// Both UpdateRows and Rebuild refresh native rows through this single method.
		/// </summary>
		private void UpdateRowsCore() {
			gridControl.UpdateRows();
		}
		void IGridView.UpdateColumnLayout(DataGridView grid) {
			gridControl.UpdateColumnsLayout(ModelFactory.GetModel(grid, gridControl, gridControl.Context));
		}
		void IGridView.SetReduceHeightToContent(bool reduceHeightToContent) {
			gridControl.SetReduceHeightToContent(reduceHeightToContent);
		}
		void IDisposable.Dispose() {
		}
	}

	#region IPickerDataProvider
	/// <summary>
	/// Serves picker items for one column to the native control in two modes. A rowIndex of zero or
	/// more addresses a data row, and a negative rowIndex addresses the column's auto-filter. In
	/// filter mode an extra blank item sits at index 0 and means no filter, and every real value
	/// shifts up by one. For example, with three ActualValues, GetItemCount(-1) is 4 and index 2
	/// shows value 1.
	/// </summary>
	public class PickerDataProvider : Java.Lang.Object, IPickerDataProvider {
		readonly PickerColumn pickerColumn;
		readonly ICellDataProvider dataProvider;
		public PickerDataProvider(Context context, PickerColumn pickerColumn, ICellDataProvider dataProvider) {
			this.pickerColumn = pickerColumn;
			this.dataProvider = dataProvider;
		}

		/// <summary>
		/// Reads the cell value for a data row, or the column's current AutoFilterValue for a
		/// negative rowIndex, and maps it to a picker position.
		/// </summary>
		public int GetItemIndex(int rowIndex) {
			object value;
			if(rowIndex >= 0)
				value = dataProvider.GetValue(pickerColumn.FieldName, rowIndex);
			else
				value = pickerColumn.AutoFilterValue;
			return GetRowIndex(value, rowIndex);
		}
		public int GetRowIndex(object value, int rowIndex) {
			// In filter mode, the absence of a filter value selects the blank item at position 0.
			if(rowIndex < 0 && value == null)
				return 0;
			// ActualValues is enumerated for the count, and GetValue enumerates again up to the
			// index on each comparison.
			int count = pickerColumn.ActualValues.Cast<object>().Count();
			for(int i = 0; i < count; i++) {
				// Matching uses the column's actual value and its Equals, so it follows the value
				// type's own equality.
				if(GetValue(i).Equals(value)) {
					// Filter-mode positions are shifted past the blank item, so a match at i = 1
					// returns 2.
					if(rowIndex < 0)
						return i + 1;
					return i;
				}
			}
			// -1 tells the caller that the value matches no item.
			return -1;
		}
		/// <summary>
		/// Takes the raw item at the index from ActualValues and lets the column translate it into
		/// the value used for cells and filters.
		/// </summary>
		object GetValue(int index) {
			var list = pickerColumn.ActualValues.Cast<object>();
			var value = list.ElementAt(index);
			return pickerColumn.GetActualValue(value);
		}
		/// <summary>
		/// Data rows show the item at the index itself. Filter mode shows a single space for
		/// position 0 and item index - 1 for any other position.
		/// </summary>
		public string GetText(int index, int rowIndex) {
			if(rowIndex >= 0) {
				var value = GetValue(index);
				return pickerColumn.GetActualDisplayText(value);
			}
			if(index == 0) {
				return " ";
			} else {
				var value = GetValue(index - 1);
				return pickerColumn.GetActualDisplayText(value);
			}
		}
		/// <summary>
		/// For a data row, writes the chosen value into the cell and returns the string that
		/// dataProvider.SetValue produces. For the filter row, applies the chosen value as the
		/// auto-filter, or null for the blank item, and returns null.
		/// </summary>
		public string SetItemIndex(int index, int rowIndex) {
			if(rowIndex >= 0)
				return dataProvider.SetValue(pickerColumn.FieldName, rowIndex, GetValue(index));
			else {
				if(index == 0)
					pickerColumn.ApplyAutoFilterValue(null, false);
				else
					pickerColumn.ApplyAutoFilterValue(GetValue(index - 1), false);
				return null;
			}
		}
		/// <summary>
		/// Filter mode adds one to the count for the blank item.
		/// </summary>
		public int GetItemCount(int rowIndex) {
			int count = pickerColumn.ActualValues.Cast<object>().Count();
			if(rowIndex >= 0)
				return count;
			return count + 1;
		}
	}
	#endregion

	#region ISwipeButtonAction
	/// <summary>
	/// Passes native swipe taps back to the shared SwipeItem; nothing runs when the item has no
	/// ExecuteDelegate.
	/// </summary>
	public class SwipeButtonAction : Java.Lang.Object, ISwipeButtonAction {
		private SwipeItem swipeItem;

		public SwipeButtonAction(SwipeItem swipeItem) {
			this.swipeItem = swipeItem;
		}

		public void OnTap(int rowIndex) {
			swipeItem.ExecuteDelegate?.Invoke(rowIndex);
		}
	}
	#endregion

	public class ImageSourceHelper {
		/// <summary>
		/// Returns null at the first missing step: no source, no MAUI context or no Android
		/// context.
		/// </summary>
		static async Task<Drawable> ToDrawableAsync(ImageSource imageSource) {
			if (imageSource == null)
				return null;

			var mauiContext = ViewHelper.GetMauiContext(imageSource);
			if (mauiContext == null)
				return null;

			var context = mauiContext.Context;
			if (context == null)
				return null;

			// A compatibility handler is chosen by the source type; any other type leaves handler
			// null, and the method returns null.
			Microsoft.Maui.Controls.Compatibility.Platform.Android.IImageSourceHandler handler = null;
			if (imageSource is FileImageSource) {
				// A file path that does not exist on disk is looked up as an Android resource name
				// instead, and that drawable is returned directly without a handler.
				if (System.IO.File.Exists((imageSource as FileImageSource).File)) {
					handler = new Microsoft.Maui.Controls.Compatibility.Platform.Android.FileImageSourceHandler();
				} else {
					return Microsoft.Maui.Controls.Compatibility.Platform.Android.ResourceManager.GetDrawable(context, (imageSource as FileImageSource).File);
				}
			} else if (imageSource is StreamImageSource) {
				handler = new Microsoft.Maui.Controls.Compatibility.Platform.Android.StreamImagesourceHandler();
			} else if (imageSource is UriImageSource) {
				handler = new Microsoft.Maui.Controls.Compatibility.Platform.Android.ImageLoaderSourceHandler();
			} else if (imageSource is FontImageSource) {
				// Font images use the nested handler, which needs the MAUI context to reach the
				// IFontManager service.
				handler = new FontImageSourceHandlerWithMauiContextFix(mauiContext);
			}

			if (handler != null) {
				var resources = context.Resources;
				var bitmap = await handler.LoadImageAsync(imageSource, context);
				return new BitmapDrawable(resources, bitmap);
			}

			return null;
		}

		public static Drawable ToDrawable(ImageSource imageSource) {
			// The async load starts on the thread pool through Task.Run, so its awaits do not
			// resume on the caller's synchronization context. The caller then blocks on Result
			// until the drawable, or null, is ready.
			return Task.Run(() => ToDrawableAsync(imageSource)).Result;
		}

		/// <summary>
		/// Renders a font glyph to a bitmap, using the IFontManager from the MAUI context captured
		/// at construction.
		/// </summary>
		sealed class FontImageSourceHandlerWithMauiContextFix :
			Microsoft.Maui.Controls.Compatibility.Platform.Android.IImageSourceHandler, Microsoft.Maui.Controls.IRegisterable {
			IMauiContext mauiContext;
			public FontImageSourceHandlerWithMauiContextFix(IMauiContext mauiContext) {
				this.mauiContext = mauiContext;
			}
			/// <summary>
			/// Only a FontImageSource produces a bitmap; any other source gives a completed task
			/// whose bitmap is null.
			/// </summary>
			public Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default) {
				Bitmap bitmap = null;

				FontImageSource fonttarget = imagesource as FontImageSource;
				if (fonttarget != null) {
					// The font size is taken as device-independent units and scaled by the display
					// metrics, so a size of 20 becomes 40 px at density 2.
					var paint = new global::Android.Graphics.Paint() {
						TextSize = TypedValue.ApplyDimension(ComplexUnitType.Dip, (float)fonttarget.Size, context.Resources.DisplayMetrics)
					};

					// A source without a color is drawn in white.
					paint.Color = Microsoft.Maui.Controls.Compatibility.Platform.Android.ColorExtensions.ToAndroid(fonttarget.Color ?? Colors.White);
					paint.TextAlign = global::Android.Graphics.Paint.Align.Left;
					paint.AntiAlias = true;

					using (paint) {
						IFontManager fontManager = (IFontManager)this.mauiContext.Services.GetService(typeof(IFontManager));
						paint.SetTypeface(FontExtensions.ToTypeface(fonttarget.FontFamily, fontManager));

						int width = (int)(paint.MeasureText(fonttarget.Glyph) + 0.5f); // round
						// Adding 0.5 before the int cast rounds these positive values. For
						// example, with an ascent of -20.3 and a descent of 5.2, baseline is 20
						// and height is (int)(20 + 5.2 + 0.5) = 25.
						int baseline = (int)(-paint.Ascent() + 0.5f); // ascent() is negative
						int height = (int)(baseline + paint.Descent() + 0.5f);

						// Argb8888 keeps a full alpha channel alongside the glyph's color.
						bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
						using (Canvas canvas = new Canvas(bitmap)) {
							// With left alignment, drawing at x 0 and y at the baseline puts the
							// font's ascent at the bitmap's top edge.
							canvas.DrawText(fonttarget.Glyph, 0, baseline, paint);
						}
					}
				}

				// The work above runs synchronously, and its result is wrapped in an already
				// completed task.
				return Task.FromResult(bitmap);
			}
		}

		/// <summary>
		/// Both overloads resolve a typeface through the font manager and fall back to its
		/// DefaultTypeface when the lookup returns null.
		/// </summary>
		static class FontExtensions {
			public static global::Android.Graphics.Typeface ToTypeface(Microsoft.Maui.Font self, IFontManager fontManager) {
				if (self.IsDefault) {
					return fontManager.DefaultTypeface;
				}

				var typeface = fontManager.GetTypeface(self);

				return typeface ?? fontManager.DefaultTypeface;
			}

			internal static global::Android.Graphics.Typeface ToTypeface(string fontfamily, IFontManager fontManager, Microsoft.Maui.Controls.FontAttributes attr = default(Microsoft.Maui.Controls.FontAttributes)) {
				// Only the family and attributes are set; the size is 0 because the result is a
				// typeface, not a sized font.
				var typeface = fontManager.GetTypeface(Microsoft.Maui.Controls.FontExtensions.WithAttributes(Microsoft.Maui.Font.OfSize(fontfamily, 0d), attr));

				return typeface ?? fontManager.DefaultTypeface;
			}
		}
	}

	public class ValueConverter {
		/// <summary>
		/// Maps managed cell values to Java objects for the native grid. Images (ImageSource or
		/// byte arrays) become Drawables, bool and int become boxed Java values, and DateTime
		/// becomes java.util.Date. Null stays null, and anything else is passed as its ToString
		/// text.
		/// </summary>
		public static Java.Lang.Object ConvertToNative(object value) {
			if (value is Microsoft.Maui.Controls.ImageSource imageSource)
				return ImageSourceHelper.ToDrawable(imageSource);
			else if(value is byte[] imageBytes)
				return Drawable.CreateFromStream(new System.IO.MemoryStream(imageBytes), null);
			else if(value is bool)
				return new Java.Lang.Boolean((bool)value);
			else if(value is int)
				return new Java.Lang.Integer((int)value);
			else if(value is DateTime)
				return DateTimeToNative((DateTime)value);
			else
				return value != null ? new Java.Lang.String(value.ToString()) : null;
		}

		/// <summary>
		/// The epoch is held with Unspecified kind, so arithmetic against it treats both sides as
		/// plain clock values.
		/// </summary>
		static DateTime unixTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
		public static Java.Util.Date DateTimeToNative(DateTime date) {
			// The date is converted to UTC first and then counted in milliseconds since the epoch.
			// ToUniversalTime treats Local and Unspecified values as local time, so 01:00 on the
			// epoch day in UTC+1 gives 0.
			return new Java.Util.Date((long)date.ToUniversalTime().Subtract(unixTimeStart).TotalMilliseconds);
		}
		public static DateTime DateTimeFromNative(Java.Util.Date date) {
			// Adds the default time zone's offset at that instant, daylight saving included, so
			// the result is local clock time with Unspecified kind. For example, 0 ms in UTC+1
			// yields 1970-01-01 01:00.
			int timeZoneOffset = Java.Util.TimeZone.Default.GetOffset(date.Time);
			return unixTimeStart.Add(TimeSpan.FromMilliseconds(date.Time + timeZoneOffset));
		}

		public static object ConvertFromNative(Java.Lang.Object value, System.Type columnType) {
			if(value is Java.Util.Date date)
				return DateTimeFromNative(date);
			// Other values go through their string form and Convert.ChangeType to the column type.
			// For example, "42" for an int column gives 42, while "abc" cannot be converted and is
			// returned as the string.
			string stringValue = value.ToString();
			try {
				return System.Convert.ChangeType(stringValue, columnType);
			}
			catch {
				return stringValue;
			}
		}
	}

	static class NativeExtensions {
		public static float DXToPixels(this Context context, double value) {
			return context.ToPixels(value);
		}
		/// <summary>
		/// Clamps before casting: a value above the unit amount that int.MaxValue pixels
		/// corresponds to returns int.MaxValue, so PositiveInfinity maps to int.MaxValue.
		/// </summary>
		public static int DXMaxToPixels(this Context context, double value) {
			if(value > context.FromPixels(int.MaxValue))
				return int.MaxValue;
			return (int)context.DXToPixels(value);
		}
		public static global::Android.Graphics.Color DXToNative(this Color color) {
			// A null color maps to transparent.
			if(color == null)
				return Microsoft.Maui.Controls.Compatibility.Platform.Android.ColorExtensions.ToAndroid(Colors.Transparent);
			return Microsoft.Maui.Controls.Compatibility.Platform.Android.ColorExtensions.ToAndroid(color);
		}
	}
	static class SwipeHelper {
		/// <summary>
		/// The array is sized by the start and end item counts and filled in the order SwipeItems
		/// yields its items.
		/// </summary>
		public static SwipeButtonModel[] CreateSwipeButtonModels(DataGridView formsGrid, Context context) {
			SwipeButtonModel[] models = new SwipeButtonModel[formsGrid.StartSwipeItems.Count + formsGrid.EndSwipeItems.Count];
			int i = 0;
			foreach (SwipeItem swipeItem in formsGrid.SwipeItems) {
				// An item's own template wins over the grid-wide SwipeItemTemplate. With neither,
				// no view provider is created, and the model gets null.
				var template = swipeItem.Template ?? formsGrid.SwipeItemTemplate;
				var viewProvider = template != null ? new SwipeItemViewProvider(context, formsGrid, swipeItem, template) : null;
				// The image is loaded synchronously by blocking on ToPlatformImageAsync.
				models[i] = new SwipeButtonModel(
					ToSwipeButtonModelLocation(swipeItem.Location),
					swipeItem.Caption,
					ImageConverter.ToPlatformImageAsync(swipeItem.Image).Result,
					new SwipeButtonAction(swipeItem),
					FormsToNativeConverter.ToNativeSwipeAppearance(context, formsGrid, swipeItem),
					viewProvider);
				i++;
			}
			return models;
		}
		private static SwipeButtonModel.Location ToSwipeButtonModelLocation(SwipeButtonLocation location) {
			// Start maps to Start, and every other location maps to End.
			return location == SwipeButtonLocation.Start ? SwipeButtonModel.Location.Start : SwipeButtonModel.Location.End;
		}
	}
}
