/*
 * Resource dictionary for the light theme, filled by InitializeComponent from its XAML markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
namespace DevExpress.Maui.DataGrid {
	public partial class LightTheme : ResourceDictionary {
		public LightTheme() {
			InitializeComponent();
		}
		void AddResources() {
		}
	}
}
