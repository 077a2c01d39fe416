/*
 * Checks the footer text that IGridDataProvider.GetTotalSummaryModel returns for a column's
 * visible index. It covers formatting, several summary types on one column, custom values from a
 * handler, recalculation after an edit, and an index with no column. Index 1 is Product and index
 * 2 is Price.
 */
using System;
using System.Linq;
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.DataGrid.Internal;
using Xunit;

namespace DataGrid.Tests {
    public class SummaryTests {
        /// <summary>
        /// Returns only the footer text of the column at the given visible index.
        /// </summary>
        static string Footer(DataGridView grid, int columnVisibleIndex) {
            return ((IGridDataProvider)grid).GetTotalSummaryModel(columnVisibleIndex).Summary;
        }

        [Fact]
        public void FooterShowsTotalSummaryUnderItsColumn() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.Columns["Price"].DisplayFormat = "N2";
            grid.TotalSummaries.Add(new GridColumnSummary() { FieldName = "Price", Type = DataSummaryType.Sum });
            TotalSummaryData footer = ((IGridDataProvider)grid).GetTotalSummaryModel(2);
            Assert.Same(grid.Columns["Price"], footer.Column);
            // The sum 18 + 31 + 6 = 55 uses the column's N2 format, and the invariant culture set
            // by TestApp writes it as 55.00.
            Assert.Equal("Sum: 55.00", footer.Summary);
            // A column with no summary gives an empty string, unlike the null that an index with
            // no column gives.
            Assert.Equal(string.Empty, Footer(grid, 1));
        }

        [Fact]
        public void EachSummaryTypeIsComputedAndNamed() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            foreach(DataSummaryType type in new[] { DataSummaryType.Min, DataSummaryType.Max, DataSummaryType.Count, DataSummaryType.Average })
                grid.TotalSummaries.Add(new GridColumnSummary() { FieldName = "Price", Type = type });
            // Summaries on the same column are joined with new lines in the order they were added,
            // and the average is 55 / 3 as a decimal.
            Assert.Equal(string.Join(Environment.NewLine, "Min: 6", "Max: 31", "Count: 3", "Average: " + (55m / 3)), Footer(grid, 2));
        }

        [Fact]
        public void CustomSummaryComesFromTheHandler() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.TotalSummaries.Add(new GridColumnSummary() { FieldName = "Product", Type = DataSummaryType.Custom });
            grid.CalculateCustomSummary += (s, e) => e.TotalValue = string.Join(",", e.Values.Select(v => ((string)v)[0]));
            Assert.Equal("Custom: C,I,K", Footer(grid, 1));
        }

        [Fact]
        public void SummaryIsRecomputedAfterAnEdit() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.TotalSummaries.Add(new GridColumnSummary() { FieldName = "Price", Type = DataSummaryType.Max });
            Assert.Equal("Max: 31", Footer(grid, 2));
            // The edit model wraps row 0, Chai. Setting its price to 40 and applying the result
            // makes Chai the new maximum.
            EditRowViewModel viewModel = grid.GetEditRowViewModel(new CellIndex(0, string.Empty), false);
            viewModel.SetValue("Price", 40m);
            grid.ApplyEditorResults(viewModel);
            Assert.Equal("Max: 40", Footer(grid, 2));
        }

        [Fact]
        public void IndexWithNoColumnGivesEmptyFooter() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.TotalSummaries.Add(new GridColumnSummary() { FieldName = "Price", Type = DataSummaryType.Sum });
            // No column has visible index 9, so both the column and the summary come back null.
            TotalSummaryData footer = ((IGridDataProvider)grid).GetTotalSummaryModel(9);
            Assert.Null(footer.Column);
            Assert.Null(footer.Summary);
        }
    }
}
