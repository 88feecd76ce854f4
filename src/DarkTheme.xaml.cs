/*
 * Resource dictionary for the dark theme, filled by InitializeComponent from its XAML markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
namespace DevExpress.Maui.DataGrid {
	public partial class DarkTheme : ResourceDictionary {
		public DarkTheme() {
			InitializeComponent();
		}
		void AddResources() {
		}
	}
}
