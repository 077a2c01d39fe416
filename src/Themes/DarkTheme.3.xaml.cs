using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DevExpress.XamarinForms.DataGrid.Themes {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DarkTheme : ResourceDictionary {
		public DarkTheme() {
			// Loads the theme's styles from the XAML; without it, the dictionary stays empty.
			InitializeComponent();
		}
	}
}
