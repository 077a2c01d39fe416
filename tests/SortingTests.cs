/*
 * Checks how column SortOrder, SortIndex and SortMode order the three sample orders. Sorting by
 * one ungrouped column clears the sort on the column that was sorted before it, while a grouped
 * column keeps its own sort. Header taps go through IGridDataProvider.OnHeaderTap using the
 * column's visible index.
 */
using System;
using DevExpress.Data;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.DataGrid.Internal;
using Xunit;

namespace DataGrid.Tests {
    public class SortingTests {
        [Fact]
        public void SortsBoundListByColumnSortOrder() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.Columns["Price"].SortOrder = ColumnSortOrder.Descending;
            // The prices sorted in descending order are 31, 18 and 6.
            Assert.Equal(new[] { "Ikura", "Chai", "Konbu" }, TestApp.VisibleRows(grid, "Product"));
        }

        [Fact]
        public void AnotherColumnTakesOverTheSort() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.Columns["Price"].SortOrder = ColumnSortOrder.Ascending;
            grid.Columns["Product"].SortOrder = ColumnSortOrder.Descending;
            // Sorting Product clears the sort on Price: its order resets to None and its SortIndex
            // to -1.
            Assert.Equal(ColumnSortOrder.None, grid.Columns["Price"].SortOrder);
            Assert.Equal(-1, grid.Columns["Price"].SortIndex);
            Assert.Equal(new[] { "Konbu", "Ikura", "Chai" }, TestApp.VisibleRows(grid, "Product"));
        }

        [Fact]
        public void LowestSortIndexWinsAndSortsAscendingByDefault() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.Columns["Product"].SortOrder = ColumnSortOrder.Descending;
            // Giving Price SortIndex 0 takes the sort over from Product and defaults to ascending:
            // 6, 18, 31.
            grid.Columns["Price"].SortIndex = 0;
            Assert.Equal(ColumnSortOrder.None, grid.Columns["Product"].SortOrder);
            Assert.Equal(ColumnSortOrder.Ascending, grid.Columns["Price"].SortOrder);
            Assert.Equal(new[] { "Konbu", "Chai", "Ikura" }, TestApp.VisibleRows(grid, "Product"));
        }

        [Fact]
        public void GroupedColumnKeepsItsSort() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.Columns["Shipped"].SortOrder = ColumnSortOrder.Descending;
            grid.Columns["Shipped"].IsGrouped = true;
            grid.Columns["Price"].SortOrder = ColumnSortOrder.Ascending;
            Assert.Equal(ColumnSortOrder.Descending, grid.Columns["Shipped"].SortOrder);
            // The descending sort on Shipped puts True first, and within that group the ascending
            // price sort gives Konbu (6) before Chai (18).
            Assert.Equal(new[] { "Shipped: True", "Konbu", "Chai", "Shipped: False", "Ikura" }, TestApp.VisibleRows(grid, "Product"));
        }

        [Fact]
        public void GroupIntervalOfAnUngroupedColumnLeavesItsSortByValue() {
            var orders = TestApp.Orders();
            // Ikura now falls on 25 February, after Konbu's 20 February. Month grouping would tie
            // them, so the expected order shows that the full date is used.
            orders[1].Date = new DateTime(2026, 2, 25);
            var grid = TestApp.CreateGrid(orders);
            grid.Columns["Date"].GroupInterval = ColumnGroupInterval.DateMonth;
            grid.Columns["Date"].SortOrder = ColumnSortOrder.Ascending;
            Assert.Equal(new[] { "Chai", "Konbu", "Ikura" }, TestApp.VisibleRows(grid, "Product"));
        }

        [Fact]
        public void DisplayTextSortModeSortsByFormattedText() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            GridColumn price = grid.Columns["Price"];
            price.DisplayFormat = "{0:0}";
            price.SortMode = ColumnSortMode.DisplayText;
            price.SortOrder = ColumnSortOrder.Ascending;
            // The prices are compared as text, "18" < "31" < "6", so Konbu's 6 sorts last.
            Assert.Equal(new[] { "18", "31", "6" }, TestApp.VisibleRows(grid, "Price"));
        }

        [Fact]
        public void HeaderTapTogglesOrderOnlyWhileAllowSort() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            IGridDataProvider provider = grid;
            // Index 2 is the Price column. The first tap sorts ascending and the second switches
            // to descending.
            provider.OnHeaderTap(2);
            Assert.Equal(ColumnSortOrder.Ascending, grid.Columns["Price"].SortOrder);
            provider.OnHeaderTap(2);
            Assert.Equal(new[] { "Ikura", "Chai", "Konbu" }, TestApp.VisibleRows(grid, "Product"));
            grid.AllowSort = false;
            // With AllowSort off, the tap is ignored and Price stays descending.
            provider.OnHeaderTap(2);
            Assert.Equal(ColumnSortOrder.Descending, grid.Columns["Price"].SortOrder);
        }
    }
}
