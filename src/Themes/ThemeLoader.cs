/*
 * Loads the data grid theme class whose name matches the theme manager's current theme name, and
 * reloads it each time the manager reports a theme change.
 */
using DevExpress.XamarinForms.Core.Themes;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid.Themes {
    class ThemeLoader : IThemeChangingHandler {
        static ThemeLoader instance;
        public static ThemeLoader Instance {
            get {
                if(instance == null) {
                    instance = new ThemeLoader();
                }
                return instance;
            }
        }
        static Application application;
        System.Type currentThemeType;
        /// <summary>
        /// Because registration happens here, the first read of Instance subscribes the loader to
        /// theme changes.
        /// </summary>
        ThemeLoader() {
            ThemeManager.AddThemeChangedHandler(this);
        }

        public void LoadTheme() {
            try {
                // For a theme named Dark, the lookup is this namespace followed by DarkTheme. An
                // unknown name gives a null type.
                System.Type themeType = System.Type.GetType(GetType().Namespace + "." + ThemeManager.ThemeName + "Theme");
                // The previously loaded theme type is passed on only while the same Application
                // stays current. After a different Application appears, null is passed instead.
                currentThemeType = ThemeManager.LoadTheme(themeType, application == Application.Current ? currentThemeType : null);
                application = Application.Current;
            } catch {
            }
        }

        #region IThemeChangingHandler
        void IThemeChangingHandler.OnThemeChanged() {
            LoadTheme();
        }
        #endregion
    }
}
