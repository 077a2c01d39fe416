/*
 * Checks how the selected row handle and the selected item stay in step, and how both respond to
 * source changes, selection modes and taps. It also checks the pull-to-refresh and load-more
 * commands, update locking and layout invalidation. Taps and gestures are simulated through
 * IGridDataProvider, as the renderer would call them. In an unsorted, ungrouped grid a row handle
 * equals the item's index in the source list.
 */
using System.Collections.ObjectModel;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.DataGrid.Internal;
using Xamarin.Forms;
using Xunit;

namespace DataGrid.Tests {
    public class SelectionTests {
        [Fact]
        public void SelectedRowHandleAndSelectedItemStayInStep() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            // By default the grid selects the first row as soon as items are bound.
            Assert.Same(orders[0], grid.SelectedItem);
            grid.SelectedRowHandle = 2;
            Assert.Same(orders[2], grid.SelectedItem);
            grid.SelectedItem = orders[1];
            Assert.Equal(1, grid.SelectedRowHandle);
        }

        [Fact]
        public void SelectedItemKeepsItsRowAfterRowsChange() {
            var orders = new ObservableCollection<Order>(TestApp.Orders());
            var grid = TestApp.CreateGrid(orders);
            grid.SelectedItem = orders[2];
            // Removing Chai moves the selected Konbu from handle 2 to handle 1.
            orders.RemoveAt(0);
            Assert.Equal(1, grid.SelectedRowHandle);
            // The source is now Ikura and Konbu, so RemoveAt(1) deletes the selected item itself
            // and the selection becomes null.
            orders.RemoveAt(1);
            Assert.Null(grid.SelectedItem);
        }

        [Fact]
        public void SelectionModeNoneSelectsNothing() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            grid.SelectionMode = SelectionMode.None;
            Assert.Null(grid.SelectedItem);
            grid.SelectedItem = orders[1];
            Assert.Null(grid.SelectedItem);
            // int.MinValue is the handle the grid reports when no row is selected.
            Assert.Equal(int.MinValue, grid.SelectedRowHandle);
        }

        [Fact]
        public void NoInitialSelectionWhenNotAllowed() {
            var grid = TestApp.CreateGrid(TestApp.Orders(), g => g.AllowInitiallySelectedRow = false);
            Assert.Null(grid.SelectedItem);
            Assert.Equal(int.MinValue, grid.SelectedRowHandle);
        }

        [Fact]
        public void RowTapSelectsAndRunsRowTapCommand() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            object tapped = null;
            grid.RowTapCommand = new Command(item => tapped = item, item => item != orders[0]);
            IGridDataProvider provider = grid;
            // The command's CanExecute rejects orders[0], so tapping row 0 does not run it.
            provider.OnRowTap(0);
            Assert.Null(tapped);
            provider.OnRowTap(2);
            Assert.Same(orders[2], tapped);
            Assert.Same(orders[2], grid.SelectedItem);
        }

        [Fact]
        public void PullToRefreshAndLoadMoreHonourTheirFlags() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            int refreshes = 0, loads = 0;
            grid.PullToRefreshCommand = new Command(() => refreshes++);
            grid.LoadMoreCommand = new Command(() => loads++);
            IGridDataProvider provider = grid;
            provider.OnPullToRefresh();
            provider.OnLoadMore();
            // With both feature flags off, the gestures run neither command and do not set
            // IsRefreshing.
            Assert.False(grid.IsRefreshing);
            Assert.Equal(0, refreshes + loads);
            grid.IsPullToRefreshEnabled = true;
            grid.IsLoadMoreEnabled = true;
            provider.OnPullToRefresh();
            provider.OnLoadMore();
            Assert.True(grid.IsRefreshing);
            Assert.Equal(1, refreshes);
            Assert.Equal(1, loads);
        }

        [Fact]
        public void IsUpdateLockedDefersDataChanges() {
            var orders = new ObservableCollection<Order>(TestApp.Orders());
            var grid = TestApp.CreateGrid(orders);
            grid.IsUpdateLocked = true;
            orders.Add(new Order { Product = "Tofu" });
            orders.Add(new Order { Product = "Mishi" });
            Assert.Equal(3, ((IGridDataProvider)grid).VisibleRowCount);
            int changes = 0;
            // The handler is attached after the locked adds, so it counts only what unlocking
            // triggers: the two adds are applied as one change.
            grid.Controller.DataChanged += (s, e) => changes++;
            grid.IsUpdateLocked = false;
            Assert.Equal(5, ((IGridDataProvider)grid).VisibleRowCount);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void DrawingPropertiesAskForANewLayout() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            int layouts = 0;
            grid.MeasureInvalidated += (s, e) => layouts++;
            grid.RowHeight = 40;
            grid.ShowAutoFilterRow = true;
            grid.TotalSummaryVisibility = VisibilityState.Always;
            grid.AdvancedColumnLayout = new AdvancedColumnLayout();
            // Each of the four assignments raises MeasureInvalidated once.
            Assert.Equal(4, layouts);
        }
    }
}
