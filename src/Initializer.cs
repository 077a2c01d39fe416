/*
 * Runs core initialization first, then loads the data grid theme through the shared theme loader
 * instance.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DevExpress.XamarinForms.DataGrid {
    [Preserve(AllMembers = true)]
    public static class Initializer {
        public static void Init() {
            DevExpress.XamarinForms.Core.Initializer.Init();
            Themes.ThemeLoader.Instance.LoadTheme();
        }
    }
}
