// Stand-in for the vendor's native Android grid models (…Android.Grid.Models, .Appearance, .Columns, .Editform): plain holders of what the project sets.
using Android.Graphics;
using Android.Graphics.Drawables;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Android.Grid.Providers;

namespace DevExpress.Android.Grid.Models {
	public enum GridElement {
		ColumnHeader,
		Row,
		GroupRow
	}
	public enum ColumnSortOrder {
		None,
		Ascending,
		Descending
	}
	public enum ContentAlignment {
		Start,
		Center,
		End
	}
	public enum FixedStyle {
		None,
		Start,
		End
	}
	public enum LineBreakMode {
		NoWrap,
		WordWrap,
		CharacterWrap,
		HeadTruncation,
		TailTruncation,
		MiddleTruncation
	}
	public class GridLength : Java.Lang.Object {
		public GridLength(double value, int min, int max, bool isStar, bool isAuto = false) {
			Value = value;
			Min = min;
			Max = max;
			IsStar = isStar;
			IsAuto = isAuto;
		}
		public double Value { get; }
		public int Min { get; }
		public int Max { get; }
		public bool IsStar { get; }
		public bool IsAuto { get; }
	}
	public class GroupInfo : Java.Lang.Object {
		public GroupInfo(string groupText, string summary, bool isCollapsed) {
			GroupText = groupText;
			Summary = summary;
			IsCollapsed = isCollapsed;
		}
		public string GroupText { get; }
		public string Summary { get; }
		public bool IsCollapsed { get; }
	}
	public class SwipeButtonModel : Java.Lang.Object {
		public enum Location {
			Start,
			End
		}
		public SwipeButtonModel(Location location, string caption, Drawable image, ISwipeButtonAction action, SwipeAppearance appearance, ISwipeButtonViewProvider viewProvider) {
			ButtonLocation = location;
			Caption = caption;
			Image = image;
			Action = action;
			Appearance = appearance;
			ViewProvider = viewProvider;
		}
		public Location ButtonLocation { get; }
		public string Caption { get; }
		public Drawable Image { get; }
		public ISwipeButtonAction Action { get; }
		public SwipeAppearance Appearance { get; }
		public ISwipeButtonViewProvider ViewProvider { get; }
	}
	public class GridControlModel : Java.Lang.Object {
		public GridControlModel(IDataProvider dataProvider, GridColumnModel[] columns, SwipeButtonModel[] swipeButtons, CellAppearanceBase totalSummaryAppearance, AppearanceBase groupRowAppearance) {
			DataProvider = dataProvider;
			Columns = columns;
			SwipeButtons = swipeButtons;
			TotalSummaryAppearance = totalSummaryAppearance;
			GroupRowAppearance = groupRowAppearance;
		}
		public IDataProvider DataProvider { get; }
		public GridColumnModel[] Columns { get; }
		public SwipeButtonModel[] SwipeButtons { get; }
		public CellAppearanceBase TotalSummaryAppearance { get; }
		public AppearanceBase GroupRowAppearance { get; }
		public GridLength[] RowDefinitions { get; private set; }
		public GridLength[] ColumnDefinitions { get; private set; }
		public Rect BorderThickness { get; set; }
		public int BorderColor { get; set; }
		public int IndicatorColor { get; set; }
		public int RowHeight { get; set; }
		public int GroupRowHeight { get; set; }
		public bool IsGridHeaderVisible { get; set; }
		public int GridHeaderHeight { get; set; }
		public bool IsGridFooterVisible { get; set; }
		public int GridFooterHeight { get; set; }
		public bool IsLoadMoreEnabled { get; set; }
		public bool IsPullToRefreshEnabled { get; set; }
		public bool IsCascadeUpdateEnabled { get; set; }
		public bool IsCascadeTreeCreationEnabled { get; set; }
		public bool IsHorizontalVirtualizationEnabled { get; set; }
		public IColumnHeaderViewProvider ColumnHeaderViewProvider { get; set; }
		public ITotalSummaryViewProvider TotalSummaryViewProvider { get; set; }
		public IDragPreviewTemplateProvider DragPreviewTemplateProvider { get; set; }
		public IGroupRowViewProvider GroupRowViewProvider { get; set; }
		public IGroupRowValueViewProvider GroupRowSummaryViewProvider { get; set; }
		public IGroupRowValueViewProvider GroupRowValueViewProvider { get; set; }
		public bool AllowStartFullSwipe { get; set; }
		public bool AllowEndFullSwipe { get; set; }
		public bool VerticalScrollBarVisibility { get; set; }
		public bool HorizontalScrollBarVisibility { get; set; }
		public int RowDragPreviewShadowColor { get; set; }
		public void SetRowDefinitions(GridLength[] definitions) {
			RowDefinitions = definitions;
		}
		public void SetColumnDefinitions(GridLength[] definitions) {
			ColumnDefinitions = definitions;
		}
	}
}

namespace DevExpress.Android.Grid.Models.Appearance {
	public class AppearanceBase : Java.Lang.Object {
		public Typeface Typeface { get; set; }
		public float TextSize { get; set; }
		public int TextColor { get; set; }
		public int BackgroundColor { get; set; }
		public int BorderColor { get; set; }
		public int BottomBorderColor { get; set; }
		public int HorizontalLineThickness { get; set; }
		public Rect Padding { get; set; }
		public bool TextIsUnderlined { get; set; }
		public bool TextIsStrikethrough { get; set; }
	}
	public class CellAppearanceBase : AppearanceBase {
		public int FixedColumnSeparatorWidth { get; private set; }
		public int VerticalLineThickness { get; private set; }
		public void SetFixedColumnSeparatorWidth(int width) {
			FixedColumnSeparatorWidth = width;
		}
		public void SetVerticalLineThickness(int thickness) {
			VerticalLineThickness = thickness;
		}
	}
	public class CellAppearance : CellAppearanceBase {
		public int SelectionColor { get; set; }
		public int SelectionTextColor { get; set; }
		public int CheckBoxColor { get; set; }
		public int CheckedCheckBoxColor { get; set; }
		public Rect SwitchPadding { get; set; }
		public Rect ImagePadding { get; set; }
		public Typeface AffixTypeface { get; set; }
		public float AffixTextSize { get; set; }
		public int AffixColor { get; set; }
		public int AffixIndent { get; set; }
		public bool AffixIsUnderlined { get; set; }
		public bool AffixIsStrikethrough { get; set; }
		public string PrefixText { get; set; }
		public string SuffixText { get; set; }
		public string Mask { get; set; }
		public char MaskPlaceholderChar { get; set; }
	}
	public class SwipeAppearance : AppearanceBase {
		public int Width { get; set; }
	}
}

namespace DevExpress.Android.Grid.Models.Columns {
	public abstract class GridColumnModel : Java.Lang.Object {
		protected GridColumnModel(string fieldName, string caption, GridLength width, ColumnSortOrder sortOrder, FixedStyle fixedStyle, LineBreakMode lineBreakMode) {
			FieldName = fieldName;
			Caption = caption;
			Width = width;
			SortOrder = sortOrder;
			FixedStyle = fixedStyle;
			LineBreakMode = lineBreakMode;
		}
		public string FieldName { get; }
		public string Caption { get; }
		public GridLength Width { get; }
		public ColumnSortOrder SortOrder { get; }
		public FixedStyle FixedStyle { get; }
		public LineBreakMode LineBreakMode { get; }
		public IEditViewProvider EditViewProvider { get; set; }
		public ICustomAppearanceProvider CustomAppearanceProvider { get; set; }
		public CellAppearance CellAppearance { get; set; }
		public CellAppearanceBase HeaderAppearance { get; private set; }
		public ContentAlignment HorizontalHeaderAlignment { get; set; }
		public LineBreakMode HeaderCaptionLineBreakMode { get; set; }
		public ContentAlignment HorizontalContentAlignment { get; set; }
		public ContentAlignment VerticalContentAlignment { get; set; }
		public int RowIndex { get; set; }
		public int ColumnIndex { get; set; }
		public int RowSpan { get; set; }
		public int ColumnSpan { get; set; }
		public bool AllowAutoFilter { get; set; }
		public Java.Lang.Boolean ShowFilterIcon { get; private set; }
		public void SetHeaderAppearance(CellAppearanceBase appearance) {
			HeaderAppearance = appearance;
		}
		public void SetShowFilterIcon(Java.Lang.Boolean value) {
			ShowFilterIcon = value;
		}
	}
	public class TextColumnModel : GridColumnModel {
		public TextColumnModel(string fieldName, string caption, GridLength width, ColumnSortOrder sortOrder, FixedStyle fixedStyle, LineBreakMode lineBreakMode)
			: base(fieldName, caption, width, sortOrder, fixedStyle, lineBreakMode) {
		}
	}
	public class DateTimeColumnModel : GridColumnModel {
		public DateTimeColumnModel(string fieldName, string caption, GridLength width, ColumnSortOrder sortOrder, FixedStyle fixedStyle, LineBreakMode lineBreakMode)
			: base(fieldName, caption, width, sortOrder, fixedStyle, lineBreakMode) {
		}
	}
	public class CheckBoxColumnModel : GridColumnModel {
		public CheckBoxColumnModel(string fieldName, string caption, GridLength width, ColumnSortOrder sortOrder, FixedStyle fixedStyle)
			: base(fieldName, caption, width, sortOrder, fixedStyle, LineBreakMode.NoWrap) {
		}
	}
	public class ImageColumnModel : GridColumnModel {
		public ImageColumnModel(string fieldName, string caption, GridLength width, ColumnSortOrder sortOrder, FixedStyle fixedStyle)
			: base(fieldName, caption, width, sortOrder, fixedStyle, LineBreakMode.NoWrap) {
		}
	}
	public class PickerColumnModel : GridColumnModel {
		public PickerColumnModel(string fieldName, string caption, GridLength width, ColumnSortOrder sortOrder, FixedStyle fixedStyle, IPickerDataProvider pickerDataProvider, LineBreakMode lineBreakMode)
			: base(fieldName, caption, width, sortOrder, fixedStyle, lineBreakMode) {
			PickerDataProvider = pickerDataProvider;
		}
		public IPickerDataProvider PickerDataProvider { get; }
	}
	public class TemplateColumnModel : GridColumnModel {
		public TemplateColumnModel(string fieldName, string caption, GridLength width, ColumnSortOrder sortOrder, FixedStyle fixedStyle, LineBreakMode lineBreakMode, IViewProvider viewProvider, IEditViewProvider editViewProvider)
			: base(fieldName, caption, width, sortOrder, fixedStyle, lineBreakMode) {
			ViewProvider = viewProvider;
			EditViewProvider = editViewProvider;
		}
		public IViewProvider ViewProvider { get; }
	}
}

namespace DevExpress.Android.Grid.Editform {
	using DevExpress.Android.Grid.Models.Columns;

	public class GridEditFormViewInfo : Java.Lang.Object {
		public GridEditFormViewInfo(GridColumnModel column, string caption, bool isReadOnly) {
			Column = column;
			Caption = caption;
			IsReadOnly = isReadOnly;
		}
		public GridColumnModel Column { get; }
		public string Caption { get; }
		public bool IsReadOnly { get; }
	}
}
