/*
 * Tests unbound grid columns, whose cell values come from a CustomUnboundColumnData handler
 * instead of the row item. They cover display, summing, sorting, editing, and a column with no
 * handler. The shared helper keeps edited totals in a dictionary that later reads consult, so an
 * edit shows up on the next read.
 */
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.DataGrid.Internal;
using Xunit;

namespace DataGrid.Tests {
    public class UnboundTests {
        static DataGridView CreateGridWithTotal(Dictionary<Order, decimal> totals) {
            var grid = TestApp.CreateGrid(TestApp.Orders(), g => g.Columns.Add(new NumberColumn() { FieldName = "Total", IsUnbound = true }));
            grid.Columns.Add(new TextColumn() { FieldName = "Product" });
            grid.CustomUnboundColumnData += (s, e) => {
                var order = (Order)e.Item;
                // A get request returns the stored override or falls back to Price * 10. Any other
                // request stores the edited value, so later gets return it.
                if(e.IsGetData)
                    e.Value = totals.TryGetValue(order, out decimal total) ? total : order.Price * 10;
                else
                    totals[order] = (decimal)e.Value;
            };
            return grid;
        }

        [Fact]
        public void UnboundColumnShowsAndSumsTheAppsValues() {
            var grid = CreateGridWithTotal(new Dictionary<Order, decimal>());
            grid.TotalSummaries.Add(new GridColumnSummary() { FieldName = "Total", Type = DataSummaryType.Sum });
            Assert.Equal(new[] { "180", "310", "60" }, TestApp.VisibleRows(grid, "Total"));
            // The sum is 180 + 310 + 60 = 550, matching the fallback totals shown above.
            Assert.Equal("Sum: 550", ((IGridDataProvider)grid).GetTotalSummaryModel(0).Summary);
        }

        [Fact]
        public void SortsByUnboundColumn() {
            var grid = CreateGridWithTotal(new Dictionary<Order, decimal>());
            grid.Columns["Total"].SortOrder = ColumnSortOrder.Ascending;
            // Ascending totals 60, 180 and 310 reorder the rows to Konbu, Chai, Ikura.
            Assert.Equal(new[] { "Konbu", "Chai", "Ikura" }, TestApp.VisibleRows(grid, "Product"));
        }

        [Fact]
        public void EditHandsTheNewValueToTheApp() {
            var totals = new Dictionary<Order, decimal>();
            var grid = CreateGridWithTotal(totals);
            EditRowViewModel viewModel = grid.GetEditRowViewModel(new CellIndex(1, string.Empty), false);
            // The dictionary is still empty here, so row 1's total is its Price * 10.
            Assert.Equal(310m, viewModel.Values["Total"]);
            viewModel.SetValue("Total", 5m);
            // Applying the results reaches the handler's set path, which writes 5 into totals; the
            // next read of row 1 returns 5.
            grid.ApplyEditorResults(viewModel);
            Assert.Equal(5m, totals[(Order)viewModel.Item]);
            Assert.Equal(new[] { "180", "5", "60" }, TestApp.VisibleRows(grid, "Total"));
        }

        [Fact]
        public void ColumnTheAppGivesNoValueForIsEmpty() {
            var grid = TestApp.CreateGrid(TestApp.Orders(), g => g.Columns.Add(new TextColumn() { FieldName = "Note", IsUnbound = true }));
            // No handler is attached, so every cell is empty, and the edited note below has
            // nowhere to go.
            Assert.Equal(new[] { "", "", "" }, TestApp.VisibleRows(grid, "Note"));
            EditRowViewModel viewModel = grid.GetEditRowViewModel(new CellIndex(0, string.Empty), false);
            viewModel.SetValue("Note", "kept nowhere");
            grid.ApplyEditorResults(viewModel);
            Assert.Equal("", TestApp.VisibleRows(grid, "Note")[0]);
        }
    }
}
