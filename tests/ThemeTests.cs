/*
 * Checks the styling of the grid and its style objects: light and dark theme colors, routing of
 * style changes, cloning, font sizes and dynamic resources. The theme name is static, so the tests
 * that change it restore Light in a finally block. This keeps other tests from starting in the
 * wrong theme, and it depends on the disabled test parallelization set in TestApp. Each style
 * object reports its changes to its styled element, which is the grid when the style is set on the
 * grid.
 */
using System.Collections.Generic;
using DevExpress.XamarinForms.Core.Themes;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.DataGrid.Themes;
using DevExpress.XamarinForms.Stubs;
using Xamarin.Forms;
using Xunit;

namespace DataGrid.Tests {
    public class ThemeTests {
        /// <summary>
        /// Records which change callback each style type calls, so the tests can check the routing.
        /// </summary>
        class StyledElement : IStyledElement {
            public List<string> Calls { get; } = new List<string>();
            public void OnCellStyleChanged() { Calls.Add("cell"); }
            public void OnSwipeItemStyleChanged() { Calls.Add("swipe"); }
            public void OnTotalSummaryStyleChanged() { Calls.Add("total"); }
        }

        [Fact]
        public void SwitchingLightToDarkRestylesGridAndStyles() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            var cellStyle = new CellStyle();
            Assert.Equal(Color.White, grid.BackgroundColor);
            Assert.Equal(Color.White, cellStyle.BackgroundColor);
            Assert.Equal(new Thickness(14, 20, 14, 20), cellStyle.Padding);
            try {
                ThemeManager.ThemeName = "Dark";
                Assert.Equal(Color.FromHex("#303030"), grid.BackgroundColor);
                Assert.Equal(Color.FromHex("#303030"), cellStyle.BackgroundColor);
                Assert.Equal(Color.FromHex("#E7E7E7"), cellStyle.FontColor);
                // Switching the theme replaces the merged theme dictionary instead of adding a
                // second one.
                Assert.Single(Application.Current.Resources.MergedDictionaries);
            } finally {
                ThemeManager.ThemeName = "Light";
            }
            Assert.Equal(Color.White, grid.BackgroundColor);
        }

        [Fact]
        public void StyleChangesReachTheirStyledElementMethod() {
            // The grid is created only to set up the platform and Application that the styles
            // need.
            TestApp.CreateGrid();
            var element = new StyledElement();
            var cellStyle = new CellStyle(element);
            var totalSummaryStyle = new TotalSummaryStyle(element);
            var swipeItemStyle = new SwipeItemStyle(element);
            // The list is cleared so that only calls from the three property changes below are
            // checked.
            element.Calls.Clear();
            cellStyle.FontSize = 30;
            totalSummaryStyle.BorderColor = Color.Red;
            swipeItemStyle.Width = 80;
            Assert.Equal(new[] { "cell", "total", "swipe" }, element.Calls);
        }

        [Fact]
        public void StyleSetOnGridNotifiesTheGrid() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            var first = new CellStyle();
            grid.CellStyle = first;
            Assert.Same(grid, first.StyledElement);
            int layouts = 0;
            grid.MeasureInvalidated += (s, e) => layouts++;
            // A change to a style set on the grid invalidates the grid's layout once.
            first.FontSize = 30;
            Assert.Equal(1, layouts);
            grid.CellStyle = new CellStyle();
            // Replacing the cell style detaches the old one from the grid.
            Assert.Null(first.StyledElement);
            grid.SwipeItemStyle = new SwipeItemStyle();
            grid.SwipeItemStyle.Width = 10;
            grid.BorderThickness = new Thickness(2);
            // The four later steps each add one layout, bringing the total from 1 to 5.
            Assert.Equal(5, layouts);
        }

        [Fact]
        public void CloneCopiesValuesIntoAnUnattachedStyle() {
            TestApp.CreateGrid();
            var style = new CellStyle(new StyledElement()) { FontSize = 31, CheckBoxColor = Color.Red, BottomBorderColor = Color.Blue, Padding = new Thickness(3) };
            var copy = (CellStyle)style.Clone();
            // The clone keeps the copied values but is not attached to the original's styled
            // element.
            Assert.Null(copy.StyledElement);
            Assert.Equal(31, copy.FontSize);
            Assert.Equal(Color.Red, copy.CheckBoxColor);
            Assert.Equal(new Thickness(3), copy.Padding);
            Assert.Equal(Color.Blue, copy.BottomBorderColor);
            var swipe = (SwipeItemStyle)new SwipeItemStyle() { Width = 42 }.Clone();
            Assert.Equal(42, swipe.Width);
        }

        [Fact]
        public void FontSizesFollowPlatformAndIdiom() {
            // Each StubPlatform.Init call resets the platform and idiom that the default font-size
            // extensions read.
            StubPlatform.Init(Device.iOS, TargetIdiom.Phone);
            Assert.Equal(Device.GetNamedSize(NamedSize.Micro, typeof(Label)), new FontSizeDefaultValueExtension().ProvideValue(null));
            Assert.Equal(Device.GetNamedSize(NamedSize.Small, typeof(Label)), new EditFormFontSizeDefaultValueExtension().ProvideValue(null));
            StubPlatform.Init(Device.iOS, TargetIdiom.Tablet);
            Assert.Equal(Device.GetNamedSize(NamedSize.Small, typeof(Label)), new FontSizeDefaultValueExtension().ProvideValue(null));
            Assert.Equal(Device.GetNamedSize(NamedSize.Micro, typeof(Label)), new EditFormErrorFontSizeDefaultValueExtension().ProvideValue(null));
            StubPlatform.Init(Device.Android, TargetIdiom.Tablet);
            // On Android the defaults are fixed numbers rather than named sizes: 14 and 12 on a
            // tablet, and 12 for cells on a phone.
            Assert.Equal(14d, new FontSizeDefaultValueExtension().ProvideValue(null));
            Assert.Equal(12d, new EditFormErrorFontSizeDefaultValueExtension().ProvideValue(null));
            StubPlatform.Init(Device.Android, TargetIdiom.Phone);
            Assert.Equal(12d, new FontSizeDefaultValueExtension().ProvideValue(null));
        }

        [Fact]
        public void ReplacedDynamicResourceKeyRestylesTheGridAndItsStyles() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.CellStyle = new CellStyle();
            // Replacing these resource keys restyles both the grid and its cell style at once,
            // without a theme switch.
            Application.Current.Resources["GridBackgroundColor"] = Color.Beige;
            Application.Current.Resources["GridCellFontColor"] = Color.Red;
            Assert.Equal(Color.Beige, grid.BackgroundColor);
            Assert.Equal(Color.Red, grid.CellStyle.FontColor);
        }

        [Fact]
        public void UnknownThemeNameKeepsTheLoadedTheme() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            try {
                // An unknown theme name is ignored: the light dictionary stays loaded alone and
                // the background stays white.
                ThemeManager.ThemeName = "Blue";
                Assert.Single(Application.Current.Resources.MergedDictionaries);
                Assert.Equal(Color.White, grid.BackgroundColor);
                // A known name still switches the theme after the ignored one.
                ThemeManager.ThemeName = "Dark";
                Assert.Equal(Color.FromHex("#303030"), grid.BackgroundColor);
            } finally {
                ThemeManager.ThemeName = "Light";
            }
        }
    }
}
