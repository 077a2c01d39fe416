/*
 * Code-behind for a resource dictionary whose entries are defined in XAML and compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DevExpress.XamarinForms.DataGrid.Themes {
    [XamlFilePath("Themes/DarkTheme.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DarkTheme : ResourceDictionary {
        public DarkTheme() {
            // Fills this dictionary from the compiled XAML; without this call it holds no entries.
            InitializeComponent();
        }
    }
}
