// Stand-in for the vendor's native Android grid provider contracts (…Android.Grid.Providers): what the grid asks the project for, and its plain text cell.
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using DevExpress.Android.Grid.Models;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Android.Grid.Models.Columns;

namespace DevExpress.Android.Grid.Providers {
	public interface IDataProvider {
		int RowCount { get; }
		string GetDisplayText(string fieldName, int visibleIndex);
		GroupInfo GetGroupInfo(int rowIndex);
		string GetTotalSummary(int columnVisibleIndex);
		bool IsGroupRow(int rowIndex);
		string SetCellValue(string fieldName, int rowIndex, Java.Lang.Object value);
	}
	public interface IGridAction {
		void PullTeRefresh();
		void LoadMore();
		void CellTap(GridElement gridElement, int rowVisibleIndex, int columnIndex);
		void CellTapConfirmed(GridElement gridElement, int rowVisibleIndex, int columnIndex);
		void CellDoubleTap(GridElement gridElement, int rowVisibleIndex, int columnIndex);
		void CellLongPress(GridElement gridElement, int rowVisibleIndex, int columnIndex);
		bool CanLoadMore();
		bool CanPullToRefresh();
		bool CloseEditor(bool applyChanges);
		bool CanDragRow(int index);
		bool CanDropRow(int sourceIndex, int targetIndex);
		void DropRow(int sourceIndex, int targetIndex);
		void SelectionChanged(View cellView, int rowVisibleIndex, int columnIndex);
		bool SwipeButtonShowing(bool leadingSwipe, int rowIndex, int swipeItemIndex);
	}
	public interface IViewProvider {
		View RequestView(Context context, int rowIndex);
		void UpdateContent(View view, IDataProvider dataProvider, string fieldName, int rowIndex);
		void UpdateAppearance(View view, GridColumnModel gridColumnModel, AppearanceBase customAppearance, int rowIndex);
	}
	public interface IEditViewProvider {
		View GetEditableView(Context context, int rowIndex);
		void Open(bool isTapInCell, int rowIndex);
		void SetRequestUpdateRunnable(Java.Lang.IRunnable requestUpdateRunnable, int rowIndex);
		string SubmitEditValue(View editableView, int rowIndex);
		void UpdateAppearance(AppearanceBase appearance, int rowIndex);
		void UpdateAppearance(int rowIndex);
		void UpdateContent(int rowIndex);
	}
	public interface ICustomAppearanceProvider {
		AppearanceBase GetCustomAppearance(int rowIndex);
	}
	public interface IPickerDataProvider {
		int GetItemCount(int rowIndex);
		int GetItemIndex(int rowIndex);
		string GetText(int index, int rowIndex);
		string SetItemIndex(int index, int rowIndex);
	}
	public interface IColumnHeaderViewProvider {
		View GetColumnHeaderView(Context context, int columnIndex);
	}
	public interface ITotalSummaryViewProvider {
		bool CanGet(int columnIndex);
		View GetTotalSummaryView(Context context, int columnIndex);
	}
	public interface IDragPreviewTemplateProvider {
		View GetDragPreview(Context context, int rowIndex);
	}
	public interface IGroupRowViewProvider {
		bool CanUpdate(int rowIndex);
		View GetView(Context context, int rowIndex);
	}
	public interface IGroupRowValueViewProvider {
		bool CanUpdate(int rowIndex);
		View GetView(Context context, int rowIndex);
	}
	public interface ISwipeButtonViewProvider {
		View GetView(Context context, int rowIndex);
	}
	public interface ISwipeButtonAction {
		void OnTap(int rowIndex);
	}
	public class TextCellViewProvider : Java.Lang.Object, IViewProvider {
		public View RequestView(Context context, int rowIndex) {
			return new TextView(context);
		}
		public void UpdateContent(View view, IDataProvider dataProvider, string fieldName, int rowIndex) {
			((TextView)view).Text = dataProvider.GetDisplayText(fieldName, rowIndex);
		}
		public void UpdateAppearance(View view, GridColumnModel gridColumnModel, AppearanceBase customAppearance, int rowIndex) {
			var appearance = customAppearance ?? gridColumnModel?.CellAppearance;
			if(appearance == null)
				return;
			var textView = (TextView)view;
			textView.Typeface = appearance.Typeface;
			textView.TextSize = appearance.TextSize;
			textView.TextColor = appearance.TextColor;
			textView.SetBackgroundColor(new Color(appearance.BackgroundColor));
		}
	}
}
