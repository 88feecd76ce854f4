/*
 * Builds the default dictionary of grid styling values. Code first adds line thicknesses, font
 * sizes, font attributes, text decorations, a font family and paddings under string keys, and then
 * the XAML markup is loaded into the same dictionary.
 */
namespace DevExpress.Maui.DataGrid {
	using Microsoft.Maui;
	using Microsoft.Maui.Controls;
	using Microsoft.Maui.Controls.Xaml;
	using Microsoft.Maui.Graphics;
	using DevExpress.Maui.DataGrid.Internal;
	public partial class Generic : ResourceDictionary {	
		public Generic() {
			// Runs before InitializeComponent, so these keys already exist when the markup loads.
			// Markup entries cannot reuse any of these keys, because ResourceDictionary.Add
			// rejects a duplicate key.
			AddResources();
			InitializeComponent();
		}
		void AddResources() {
			Add("GridFixedColumnSeparatorWidth", 1.0);
			Add("GridVerticalLineThickness", 1.0);
			// A zero thickness means the grid draws no outer border by default.
			Add("GridBorderThickness", new Thickness(0));
			Add("SwipeButtonWidth", 100.0);
			// Each font size is read once, when the dictionary is built, from
			// FontSizeDefaultValue, which picks the value by platform and by phone or tablet
			// idiom.
			Add("SwipeButtonFontSize", FontSizeDefaultValue.Value());  
			Add("SwipeButtonFontAttributes", FontAttributes.None);
			Add("SwipeButtonTextDecorations", TextDecorations.None);
			Add("GridHeaderHorizontalLineThickness", 1.0);
			Add("GridHeaderFontSize", FontSizeDefaultValue.Value());
			Add("GridHeaderFontAttributes", FontAttributes.None);
			Add("GridGroupRowHorizontalLineThickness", 1.0);
			Add("GridGroupRowFontSize", FontSizeDefaultValue.Value());
			Add("GridGroupRowTextDecorations", TextDecorations.None);
			Add("GridColumnHeaderTextDecorations", TextDecorations.None);
			Add("GridGroupRowFontAttributes", FontAttributes.None);
			Add("GridTotalSummaryHorizontalLineThickness", 1.0);
			Add("GridTotalSummaryFontSize", FontSizeDefaultValue.Value());
			Add("GridTotalSummaryTextDecorations", TextDecorations.None);
			Add("GridTotalSummaryFontAttributes", FontAttributes.None);
			Add("GridCellHorizontalLineThickness", 1.0);  
			Add("GridCellFontSize", FontSizeDefaultValue.Value());
			Add("GridCellTextDecorations", TextDecorations.None);
			Add("GridCellFontAttributes", FontAttributes.None);
			Add("EditFormFontFamily", "Helvetica Neue"); 
			Add("EditFormViewFontSize", FontSizeDefaultValue.Value());
			// The two-value Thickness gives 14 on the left and right and 12 on the top and bottom.
			Add("EditFormViewPadding", new Thickness(14,12));
			// Only the bottom side is set, so each edit form item is followed by 28 units of
			// space.
			Add("EditFormViewItemPadding", new Thickness(0,0,0,28));
			Add("GridHeaderPadding", new Thickness(14,12));
			Add("GridCellPadding", new Thickness(14,12));
			Add("GridCellCheckBoxPadding", new Thickness(14,12));
			// Image cells get a uniform padding of 4 on every side.
			Add("GridCellImagePadding", new Thickness(4));
			Add("GridTotalSummaryPadding", new Thickness(14,12));
			Add("GridGroupRowPadding", new Thickness(14,12));
		}
	}
}
