namespace DevExpress.XamarinForms.DataGrid.Themes
{
    public partial class LightTheme : Xamarin.Forms.ResourceDictionary
    {
        public LightTheme()
        {
            // Loads styles and colours from markup; without this the dictionary stays empty.
            InitializeComponent();
        }

        /// <summary>
        /// Loads Themes/LightTheme.xaml from the resource loader or XAML file provider that claimed it.
        /// </summary>
        void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(LightTheme));
        }
    }
}
