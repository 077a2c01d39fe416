using Xamarin.Forms.Xaml;

namespace DevExpress.XamarinForms.DataGrid.Themes {
    [XamlFilePath("Themes/DarkTheme.xaml")]
    public partial class DarkTheme : Xamarin.Forms.ResourceDictionary {
        public DarkTheme() {
            // Loads the styles and colours from DarkTheme.xaml; without it the dictionary stays
            // empty.
            InitializeComponent();
        }
    }
}
