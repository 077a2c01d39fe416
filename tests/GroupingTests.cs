/*
 * Checks that grouping turns the sample orders into group rows followed by their data rows, and
 * how those rows respond to taps. Most tests read the rows through TestApp.VisibleRows and the
 * IGridDataProvider interface that the renderer uses. Collapsing and expanding goes through
 * OnGroupRowTap, and the grid's collapse events can observe or refuse it. Other tests cover
 * date-interval captions, nested groups, groups that start collapsed and the column visible
 * indexes while grouped.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.DataGrid.Internal;
using Xunit;

namespace DataGrid.Tests {
    public class GroupingTests {
        /// <summary>
        /// In a grouped grid the first visible row is always a group row, so this returns that
        /// group's handle for tapping.
        /// </summary>
        static int FirstGroupRow(DataGridView grid) {
            return ((IGridDataProvider)grid).GetRowHandle(0);
        }

        [Fact]
        public void GroupsBoundListWithGroupRows() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            int rebuilt = 0;
            // The count records each rebuild of the group list; both the grouping change and the
            // sort change below trigger one, which gives 2.
            grid.Controller.GroupsCollectionChanged += (s, e) => rebuilt++;
            grid.Columns["Shipped"].IsGrouped = true;
            grid.Columns["Price"].SortOrder = ColumnSortOrder.Descending;
            Assert.Equal(2, rebuilt);
            // Groups are ordered False before True, and the descending price sort applies within
            // each group: Chai (18) before Konbu (6).
            Assert.Equal(new[] { "Shipped: False", "Ikura", "Shipped: True", "Chai", "Konbu" }, TestApp.VisibleRows(grid, "Product"));
            IGridDataProvider provider = grid;
            Assert.True(provider.IsGroupRow(FirstGroupRow(grid)));
            Assert.False(provider.IsGroupRow(provider.GetRowHandle(1)));
        }

        [Fact]
        public void DateIntervalsGiveLocalizedCaptions() {
            DateTime today = DateTime.Today;
            var orders = new List<Order> {
                new Order { Product = "a", Date = new DateTime(2025, 11, 3) },
                new Order { Product = "b", Date = today },
                new Order { Product = "c", Date = today.AddDays(-1) }
            };
            var grid = TestApp.CreateGrid(orders);
            GridColumn date = grid.Columns["Date"];
            date.IsGrouped = true;
            date.GroupInterval = ColumnGroupInterval.DateRange;
            // The groups run from oldest to newest dates, and the captions come from
            // invariant-culture settings made by TestApp.CreateGrid.
            Assert.Equal(new[] { "Date: Older", "a", "Date: Yesterday", "c", "Date: Today", "b" }, TestApp.VisibleRows(grid, "Product"));

            // Both dates in the replacement source fall in November 2025, so each coarser interval
            // below yields a single group whose caption is checked.
            grid.ItemsSource = new List<Order> { orders[0], new Order { Product = "d", Date = new DateTime(2025, 11, 28) } };
            date.GroupInterval = ColumnGroupInterval.DateMonth;
            Assert.Equal(new[] { "Date: November 2025", "a", "d" }, TestApp.VisibleRows(grid, "Product"));
            date.GroupInterval = ColumnGroupInterval.DateQuarter;
            Assert.Equal("Date: Q4 2025", TestApp.VisibleRows(grid, "Product")[0]);
            date.GroupInterval = ColumnGroupInterval.DateYear;
            Assert.Equal("Date: 2025", TestApp.VisibleRows(grid, "Product")[0]);
        }

        [Fact]
        public void GroupRowTapCollapsesAndExpandsThroughTheHooks() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.Columns["Shipped"].IsGrouped = true;
            var events = new List<string>();
            grid.GroupCollapsed += (s, e) => events.Add("collapsed");
            grid.GroupExpanded += (s, e) => events.Add("expanded");
            IGridDataProvider provider = grid;
            // The first tap collapses the False group and hides Ikura, leaving four rows.
            provider.OnGroupRowTap(FirstGroupRow(grid));
            Assert.Equal(new[] { "Shipped: False", "Shipped: True", "Chai", "Konbu" }, TestApp.VisibleRows(grid, "Product"));
            // A second tap on the same group expands it again and restores all five rows. The
            // event list shows one collapse followed by one expand.
            provider.OnGroupRowTap(FirstGroupRow(grid));
            Assert.Equal(5, provider.VisibleRowCount);
            Assert.Equal(new[] { "collapsed", "expanded" }, events);
        }

        [Fact]
        public void CollapsedGroupHidesItsNestedGroups() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.Columns["Shipped"].IsGrouped = true;
            // Shipped was grouped first, yet the expected rows show the Date months as the outer
            // level with the Shipped groups nested inside each month.
            grid.Columns["Date"].GroupInterval = ColumnGroupInterval.DateMonth;
            grid.Columns["Date"].IsGrouped = true;
            Assert.Equal(new[] { "Date: January 2026", "Shipped: True", "Chai", "Date: February 2026", "Shipped: False", "Ikura", "Shipped: True", "Konbu" },
                TestApp.VisibleRows(grid, "Product"));
            IGridDataProvider provider = grid;
            // Collapsing January 2026 hides its nested Shipped group together with Chai, cutting
            // the rows from eight to six.
            provider.OnGroupRowTap(provider.GetRowHandle(0));
            Assert.Equal(new[] { "Date: January 2026", "Date: February 2026", "Shipped: False", "Ikura", "Shipped: True", "Konbu" }, TestApp.VisibleRows(grid, "Product"));
        }

        [Fact]
        public void RefusedCollapseAndAllowGroupCollapseFalseKeepGroupsOpen() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.Columns["Shipped"].IsGrouped = true;
            IGridDataProvider provider = grid;
            RowAllowEventHandler refuse = (s, e) => e.Allow = false;
            // The handler refuses the collapse, so the tap leaves all five rows visible.
            grid.GroupCollapsing += refuse;
            provider.OnGroupRowTap(FirstGroupRow(grid));
            Assert.Equal(5, provider.VisibleRowCount);
            // The handler is removed first, so the second check shows that AllowGroupCollapse =
            // false alone blocks the collapse.
            grid.GroupCollapsing -= refuse;
            grid.AllowGroupCollapse = false;
            provider.OnGroupRowTap(FirstGroupRow(grid));
            Assert.Equal(5, provider.VisibleRowCount);
        }

        [Fact]
        public void GroupsStartCollapsedWhenNotInitiallyExpanded() {
            // The setUp callback runs before the page and items are attached, so the flag is in
            // place when groups are first built.
            var grid = TestApp.CreateGrid(TestApp.Orders(), g => g.GroupsInitiallyExpanded = false);
            grid.Columns["Shipped"].IsGrouped = true;
            Assert.Equal(new[] { "Shipped: False", "Shipped: True" }, TestApp.VisibleRows(grid, "Product"));
            ((IGridDataProvider)grid).OnGroupRowTap(FirstGroupRow(grid));
            Assert.Equal(new[] { "Shipped: False", "Ikura", "Shipped: True" }, TestApp.VisibleRows(grid, "Product"));
        }

        [Fact]
        public void GroupedColumnsHaveNoVisibleIndexUnlessShown() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.Columns["Price"].IsGrouped = true;
            // With Price grouped and hidden, Date moves up from index 3 to 2, and index 4 is empty
            // because only four columns remain visible.
            Assert.Same(grid.Columns["Date"], grid.GetColumnByVisibleIndex(2));
            Assert.Null(grid.GetColumnByVisibleIndex(4));
            // Grouped columns shown again take back their normal places, Id, Product, Price, Date,
            // Shipped, at indexes 0 to 4.
            grid.ShowGroupedColumns = true;
            Assert.Same(grid.Columns["Price"], grid.GetColumnByVisibleIndex(2));
            Assert.Same(grid.Columns["Shipped"], grid.GetColumnByVisibleIndex(4));
        }
    }
}
