/*
 * Covers editing through EditRowViewModel and the grid's provider interfaces. A view model taken
 * for a row handle collects values, runs ValidateCell on each SetValue, and ApplyEditorResults
 * writes it back into the item and the visible rows. In-place editing starts from OnCellTap only
 * when EditorShowMode is Tap, and it ends after an apply that succeeds. Further tests cover the
 * read-only rules, new rows, the flags for row drop and delete, and which kind of data change an
 * edit reports under a sort.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Data;
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.DataGrid.Internal;
using Xunit;

namespace DataGrid.Tests {
    public class EditingTests {
        static EditRowViewModel NewRow(DataGridView grid) {
            // The handle int.MinValue with true asks for a new row. The binding tests show that a
            // plain sequence source gives null here.
            return grid.GetEditRowViewModel(new CellIndex(int.MinValue, null), true);
        }

        [Fact]
        public void EditThroughViewModelWritesTheItem() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            // With false, the view model edits the existing item at handle 1, which the next
            // assertion confirms.
            EditRowViewModel viewModel = grid.GetEditRowViewModel(new CellIndex(1, string.Empty), false);
            Assert.Same(orders[1], viewModel.Item);
            Assert.Equal("Ikura", viewModel.Values["Product"]);
            viewModel.SetValue("Product", "Ikura Caviar");
            grid.ApplyEditorResults(viewModel);
            Assert.Equal("Ikura Caviar", orders[1].Product);
            // After the apply, both the order and the grid's second visible row hold the new text.
            Assert.Equal("Ikura Caviar", TestApp.VisibleRows(grid, "Product")[1]);
        }

        [Fact]
        public void ValidateCellErrorIsKeptUntilAValidValue() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            EditRowViewModel viewModel = grid.GetEditRowViewModel(new CellIndex(0, string.Empty), false);
            // SetValue returns the handler's message, or null. The error stays on the view model
            // until a value that passes replaces it.
            viewModel.ValidateCell += (s, e) => e.ErrorContent = (decimal)e.Value < 0 ? "Price must not be negative" : null;
            Assert.Equal("Price must not be negative", viewModel.SetValue("Price", -1m));
            Assert.Equal("Price must not be negative", viewModel.GetError("Price"));
            Assert.True(viewModel.HasCellErrors());
            Assert.Null(viewModel.SetValue("Price", 2m));
            Assert.Null(viewModel.GetError("Price"));
            Assert.False(viewModel.HasCellErrors());
        }

        [Fact]
        public void InPlaceEditWritesThroughCellDataProviderAndEnds() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            IGridDataProvider provider = grid;
            // In the default show mode a tap starts no edit and gives null. After switching to
            // Tap, the tap returns a view model and sets IsEditing and EditColumn.
            Assert.Null(provider.OnCellTap(0, "Product"));
            grid.EditorShowMode = EditorShowMode.Tap;
            EditRowViewModel viewModel = provider.OnCellTap(0, "Product");
            Assert.True(grid.IsEditing);
            Assert.Same(grid.Columns["Product"], grid.EditColumn);
            // Cell reads and writes through ICellDataProvider reach the active edit, and a null
            // result means the value was accepted.
            ICellDataProvider cells = grid;
            Assert.Equal("Chai", cells.GetValue("Product", 0));
            Assert.Null(cells.SetValue("Product", 0, "Chang"));
            grid.ApplyEditorResults(viewModel);
            Assert.Equal("Chang", orders[0].Product);
            // A successful apply also ends the in-place edit and clears EditColumn.
            Assert.False(grid.IsEditing);
            Assert.Null(grid.EditColumn);
        }

        [Fact]
        public void RefusedValueBecomesTheCellErrorAndKeepsTheEditOpen() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders, g => g.EditorShowMode = EditorShowMode.Tap);
            EditRowViewModel viewModel = ((IGridDataProvider)grid).OnCellTap(0, "Price");
            ((ICellDataProvider)grid).SetValue("Price", 0, "cheap");
            grid.ApplyEditorResults(viewModel);
            Assert.False(string.IsNullOrEmpty(((ICellDataProvider)grid).GetError("Price", 0)));
            Assert.True(grid.IsEditing);
            Assert.Equal(18m, orders[0].Price);
        }

        [Fact]
        public void InPlaceEditReadsAndWritesOnlyItsOwnRow() {
            var grid = TestApp.CreateGrid(TestApp.Orders(), g => g.EditorShowMode = EditorShowMode.Tap);
            EditRowViewModel viewModel = ((IGridDataProvider)grid).OnCellTap(0, "Product");
            viewModel.ValidateCell += (s, e) => e.ErrorContent = "Taken";
            ICellDataProvider cells = grid;
            // Row 0 keeps the rejected value "Chang" together with its error. Row 2 is not the row
            // being edited, so writing to it gives no error and changes nothing: it still reads
            // "Konbu".
            Assert.Equal("Taken", cells.SetValue("Product", 0, "Chang"));
            Assert.Null(cells.SetValue("Product", 2, "Kombu"));
            Assert.Equal("Chang", cells.GetValue("Product", 0));
            Assert.Equal("Konbu", cells.GetValue("Product", 2));
            Assert.Equal("Taken", cells.GetError("Product", 0));
            Assert.Null(cells.GetError("Product", 2));
        }

        [Fact]
        public void EditThatMovesARowUnderTheSortSaysDataReplacedWithSort() {
            var grid = TestApp.CreateGrid(TestApp.Orders());
            // Sorted by price, row 0 is Konbu (6). Renaming it does not move it, which is reported
            // as DataReplaced. Setting its price to 99 moves it to the end, which is reported as
            // DataReplacedWithSort, giving Chai, Ikura, Kombu.
            grid.Columns["Price"].SortOrder = ColumnSortOrder.Ascending;
            var changes = new List<DataControllerDataChangedType>();
            grid.Controller.DataChanged += (s, e) => changes.Add(e.ChangeType);
            EditRowViewModel viewModel = grid.GetEditRowViewModel(new CellIndex(0, string.Empty), false);
            viewModel.SetValue("Product", "Kombu");
            grid.ApplyEditorResults(viewModel);
            viewModel = grid.GetEditRowViewModel(new CellIndex(0, string.Empty), false);
            viewModel.SetValue("Price", 99m);
            grid.ApplyEditorResults(viewModel);
            Assert.Equal(new[] { DataControllerDataChangedType.DataReplaced, DataControllerDataChangedType.DataReplacedWithSort }, changes);
            Assert.Equal(new[] { "Chai", "Ikura", "Kombu" }, TestApp.VisibleRows(grid, "Product"));
        }

        [Fact]
        public void ReadOnlyComesFromColumnGridAndDataTable() {
            var table = new DataTable();
            // DataColumn.ReadOnly makes the column read-only, so even in Tap mode a tap on it
            // gives no edit.
            table.Columns.Add(new DataColumn("Code", typeof(int)) { ReadOnly = true });
            table.Columns.Add("Note", typeof(string));
            var grid = TestApp.CreateGrid(table, g => g.EditorShowMode = EditorShowMode.Tap);
            Assert.True(grid.Columns["Code"].ActualIsReadOnly);
            Assert.Null(((IGridDataProvider)grid).OnCellTap(0, "Code"));
            grid.Columns["Note"].IsReadOnly = true;
            Assert.True(grid.Columns["Note"].ActualIsReadOnly);
            grid.Columns["Note"].IsReadOnly = false;
            grid.IsReadOnly = true;
            // The column's own flag and the grid's flag each make ActualIsReadOnly true.
            Assert.True(grid.Columns["Note"].ActualIsReadOnly);
        }

        [Fact]
        public void NewRowsJoinListAndDataTable() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            EditRowViewModel viewModel = NewRow(grid);
            viewModel.SetValue("Product", "Tofu");
            grid.ApplyEditorResults(viewModel);
            // The new row is appended to the list as its fourth item and shows as visible row 3.
            Assert.Equal("Tofu", orders[3].Product);
            Assert.Equal("Tofu", TestApp.VisibleRows(grid, "Product")[3]);

            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add("A");
            grid = TestApp.CreateGrid(table);
            viewModel = NewRow(grid);
            viewModel.SetValue("Name", "B");
            grid.ApplyEditorResults(viewModel);
            Assert.Equal(new[] { "A", "B" }, TestApp.VisibleRows(grid, "Name"));
            // With null, EndEditNewRow gives the int.MinValue handle.
            Assert.Equal(int.MinValue, grid.Controller.EndEditNewRow(null));
        }

        [Fact]
        public void DeleteAndDropFollowTheirFlags() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            IGridDataProvider provider = grid;
            provider.OnRowDrop(0, 2);
            // The drop is ignored until AllowDragDropRows is set. Once it is, moving row 0 to row
            // 2 reorders the list itself to Ikura, Konbu, Chai.
            Assert.Equal("Chai", orders[0].Product);
            grid.AllowDragDropRows = true;
            provider.OnRowDrop(0, 2);
            Assert.Equal(new[] { "Ikura", "Konbu", "Chai" }, TestApp.VisibleRows(grid, "Product"));
            // Under the Product sort, visible row 0 is Chai. Its drop is ignored, so Chai stays at
            // list index 2, until AllowDragDropSortedRows is set. The next drop then puts Chai at
            // index 1, where Konbu, visible row 2, sat in the list.
            grid.Columns["Product"].SortOrder = ColumnSortOrder.Ascending;
            provider.OnRowDrop(0, 2);
            Assert.Equal("Chai", orders[2].Product);
            grid.AllowDragDropSortedRows = true;
            provider.OnRowDrop(0, 2);
            Assert.Equal("Chai", orders[1].Product);
            // Deleting is allowed by default, and row 0 under the sort is Chai. Once
            // AllowDeleteRows is false, the row count stays at 2.
            provider.OnRowDelete(0);
            Assert.Equal(new[] { "Ikura", "Konbu" }, TestApp.VisibleRows(grid, "Product"));
            grid.AllowDeleteRows = false;
            provider.OnRowDelete(0);
            Assert.Equal(2, provider.VisibleRowCount);

            grid = TestApp.CreateGrid(TestApp.Orders().Where(o => true));
            provider = grid;
            // A plain sequence source refuses the delete, so all three rows remain.
            provider.OnRowDelete(0);
            Assert.Equal(3, provider.VisibleRowCount);
        }
    }
}
