namespace DevExpress.XamarinForms.DataGrid.Themes
{
    public partial class LightTheme : Xamarin.Forms.ResourceDictionary
    {
        public LightTheme()
        {
            // Loads styles and colours from markup; without this the dictionary stays empty.
            InitializeComponent();
        }
    }
}
