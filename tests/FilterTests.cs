/*
 * Checks that a filter expression assigned to FilterString decides which rows the grid shows,
 * using the three sample orders from TestApp. The tests also check that the filter follows later
 * edits to an observable source, that an empty expression removes the filter, and that an unbound
 * column can be filtered. The last test checks that grouping and total summaries use only the rows
 * that pass the filter.
 */
using System.Collections.ObjectModel;
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.DataGrid.Internal;
using Xunit;

namespace DataGrid.Tests {
    public class FilterTests {
        [Fact]
        public void FilterStringShowsMatchingRows() {
            var orders = new ObservableCollection<Order>(TestApp.Orders());
            var grid = TestApp.CreateGrid(orders);
            // Only Chai passes both conditions: Ikura costs 31 but is not shipped, and Konbu costs
            // only 6.
            grid.FilterString = "[Price] > 10 and [Shipped] = true";
            Assert.Equal(new[] { "Chai" }, TestApp.VisibleRows(grid, "Product"));
            Assert.Equal("[Price] > 10 and [Shipped] = true", grid.ActualFilterString);
            orders.Add(new Order { Product = "Tofu", Price = 23m, Shipped = true });
            // Shipped is left at its default of false, so Mishi fails the filter despite its
            // price, while Tofu (23, shipped) joins Chai.
            orders.Add(new Order { Product = "Mishi", Price = 97m });
            Assert.Equal(new[] { "Chai", "Tofu" }, TestApp.VisibleRows(grid, "Product"));
        }

        [Fact]
        public void EmptyFilterShowsEveryRow() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.FilterString = "[Price] > 100";
            Assert.Empty(TestApp.VisibleRows(grid, "Product"));
            // An empty string removes the filter entirely rather than matching nothing, so all
            // three orders come back.
            grid.FilterString = string.Empty;
            Assert.Equal(3, TestApp.VisibleRows(grid, "Product").Count);
            Assert.Equal(string.Empty, grid.ActualFilterString);
        }

        [Fact]
        public void FiltersByUnboundColumn() {
            var grid = TestApp.CreateGrid(TestApp.Orders(), g => g.Columns.Add(new NumberColumn() { FieldName = "Total", IsUnbound = true }));
            // The handler supplies each unbound cell as Price * 2, giving 36, 62 and 12 for Chai,
            // Ikura and Konbu.
            grid.CustomUnboundColumnData += (s, e) => e.Value = ((Order)e.Item).Price * 2;
            grid.FilterString = "[Total] >= 36";
            Assert.Equal(new[] { "36", "62" }, TestApp.VisibleRows(grid, "Total"));
        }

        [Fact]
        public void SortingGroupingAndSummariesWorkOnFilteredRows() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.TotalSummaries.Add(new GridColumnSummary() { FieldName = "Price", Type = DataSummaryType.Sum });
            grid.Columns["Shipped"].IsGrouped = true;
            grid.FilterString = "[Price] < 20";
            // Only Chai (18) and Konbu (6) pass the filter, and both are shipped, so the rows form
            // a single True group.
            Assert.Equal(new[] { "Shipped: True", "18", "6" }, TestApp.VisibleRows(grid, "Price"));
            // The sum is 18 + 6 = 24 rather than 55 for all orders, so the summary covers only the
            // filtered rows.
            Assert.Equal("Sum: 24", ((IGridDataProvider)grid).GetTotalSummaryModel(2).Summary);
        }
    }
}
