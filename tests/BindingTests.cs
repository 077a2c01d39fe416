/*
 * Checks how the grid binds its ItemsSource: which columns it makes from an item type or a
 * DataTable, how rows follow collection changes or a new source, how an item is found, what a
 * plain sequence allows, and how display text is formatted. Each test builds a grid with
 * TestApp.CreateGrid and then reads its columns or its visible rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.DataGrid.Internal;
using Xamarin.Forms;
using Xunit;

namespace DataGrid.Tests {
    public class BindingTests {
        /// <summary>
        /// Each property has a type whose column kind is checked below: Tags gets no column at all,
        /// and the getter-only Computed still gets a column, but a read-only one.
        /// </summary>
        class Rejected {
            public string Name { get; set; }
            public List<int> Tags { get; set; }
            public TimeSpan Duration { get; set; }
            public ImageSource Photo { get; set; }
            public DayOfWeek Day { get; set; }
            public double? Weight { get; set; }
            public int Computed { get { return 1; } }
        }

        [Fact]
        public void BindsListAndDataTable() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            // Columns keep the order in which Order declares its properties, and with no sort the
            // rows keep the list order.
            Assert.Equal(new[] { "Id", "Product", "Price", "Date", "Shipped" }, grid.Columns.Select(c => c.FieldName));
            Assert.Equal(new[] { "Chai", "Ikura", "Konbu" }, TestApp.VisibleRows(grid, "Product"));

            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add("A");
            table.Rows.Add("B");
            grid = TestApp.CreateGrid(table);
            Assert.Equal(new[] { "A", "B" }, TestApp.VisibleRows(grid, "Name"));
            // For a DataTable source, the item for a row handle is that table's DataRow instance.
            Assert.Same(table.Rows[1], ((IGridDataProvider)grid).GetRowItem(1));
        }

        [Fact]
        public void GeneratesColumnKindsAndLeavesOutRejectedTypes() {
            var grid = TestApp.CreateGrid(new List<Rejected> { new Rejected() });
            Assert.Equal(new[] { "Name", "Duration", "Photo", "Day", "Weight", "Computed" }, grid.Columns.Select(c => c.FieldName));
            // The types map as follows: string gives TextColumn, TimeSpan gives TimeColumn,
            // ImageSource gives ImageColumn, an enum gives ComboBoxColumn, and both double? and
            // int give NumberColumn.
            Assert.Equal(new[] { typeof(TextColumn), typeof(TimeColumn), typeof(ImageColumn), typeof(ComboBoxColumn), typeof(NumberColumn), typeof(NumberColumn) }, grid.Columns.Select(c => c.GetType()));
            // DayOfWeek has seven members, so the enum column offers seven values.
            Assert.Equal(7, ((ComboBoxColumn)grid.Columns["Day"]).ActualValues.Cast<object>().Count());
            Assert.True(grid.Columns["Computed"].ActualIsReadOnly);
        }

        [Fact]
        public void KeepsDataTableCaptionAndReadOnlyAndAppColumns() {
            var table = new DataTable();
            // The DataColumn's Caption and ReadOnly settings carry over to the grid column's
            // ActualCaption and ActualIsReadOnly.
            table.Columns.Add(new DataColumn("Code", typeof(int)) { Caption = "Item code", ReadOnly = true });
            table.Columns.Add("Note", typeof(string));
            var grid = TestApp.CreateGrid(table);
            Assert.Equal("Item code", grid.Columns["Code"].ActualCaption);
            Assert.True(grid.Columns["Code"].ActualIsReadOnly);
            Assert.False(grid.Columns["Note"].ActualIsReadOnly);

            grid = TestApp.CreateGrid(TestApp.Orders(), g => g.Columns.Add(new TextColumn() { FieldName = "Product" }));
            // Because the configure callback adds a column, the grid generates none, and only that
            // one column remains.
            Assert.Single(grid.Columns);
        }

        [Fact]
        public void FollowsObservableCollectionAddAndRemove() {
            var orders = new ObservableCollection<Order>(TestApp.Orders());
            var grid = TestApp.CreateGrid(orders);
            orders.Add(new Order { Id = 4, Product = "Tofu" });
            orders.RemoveAt(0);
            // Tofu is appended and Chai is removed. The expected rows show that the grid picked up
            // both changes without a new ItemsSource.
            Assert.Equal(new[] { "Ikura", "Konbu", "Tofu" }, TestApp.VisibleRows(grid, "Product"));
        }

        [Fact]
        public void NullOrReplacedSourceReplacesRows() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.ItemsSource = new List<Order> { new Order { Product = "Pavlova" } };
            Assert.Equal(new[] { "Pavlova" }, TestApp.VisibleRows(grid, "Product"));
            grid.ItemsSource = null;
            // A null source leaves the grid with no rows rather than failing.
            Assert.Empty(TestApp.VisibleRows(grid, "Product"));
        }

        [Fact]
        public void FindRowByItemGivesNoRowForAnItemNotBound() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            // With no sort, the handle of the third order is its list index, 2. An item that is
            // not in the source gives int.MinValue, the same handle the edit tests pass to ask for
            // a new row.
            Assert.Equal(2, grid.FindRowByItem(orders[2]));
            Assert.Equal(int.MinValue, grid.FindRowByItem(new Order()));
        }

        [Fact]
        public void SequenceSourcesServeRowsButRefuseNewRows() {
            // Where gives a sequence with nothing to add to. Prices over 10 keep only Chai and
            // Ikura, which fits Konbu's price of 6 in the edit form tests.
            var grid = TestApp.CreateGrid(TestApp.Orders().Where(o => o.Price > 10));
            Assert.Equal(new[] { "Chai", "Ikura" }, TestApp.VisibleRows(grid, "Product"));
            // A new-row request (handle int.MinValue) gives null for a source that cannot take new
            // items.
            Assert.Null(grid.GetEditRowViewModel(new CellIndex(int.MinValue, null), true));

            // Hashtable.Values is a non-generic collection, yet its single order still shows up as
            // a row.
            IEnumerable untyped = new Hashtable { { "k", new Order { Product = "Tofu" } } }.Values;
            grid = TestApp.CreateGrid(untyped);
            Assert.Equal(new[] { "Tofu" }, TestApp.VisibleRows(grid, "Product"));
            Assert.Null(grid.GetEditRowViewModel(new CellIndex(int.MinValue, null), true));
        }

        [Fact]
        public void FormatsDisplayTextWithTheColumnFormat() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            grid.Columns["Price"].DisplayFormat = "{0:0.0} EUR";
            Assert.Equal("18.0 EUR", grid.GetDisplayText(18m, 0, "Price"));
            // The format is bypassed for null: string.Format would give " EUR", but the grid gives
            // an empty string.
            Assert.Equal(string.Empty, grid.GetDisplayText(null, 0, "Price"));
        }
    }
}
