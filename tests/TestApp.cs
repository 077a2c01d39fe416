using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.DataGrid.Internal;
using DevExpress.XamarinForms.Stubs;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataGrid.Tests {
    public class Order {
        public int Id { get; set; }
        public string Product { get; set; }
        public decimal Price { get; set; }
        public DateTime Date { get; set; }
        public bool Shipped { get; set; }
    }

    /// <summary>
    /// Joins a grid as an app does: the stand-in platform, an Application, the grid's Init and a
    /// page holding the grid.
    /// </summary>
    static class TestApp {
        public static DataGridView CreateGrid(object itemsSource = null, Action<DataGridView> setUp = null) {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            StubPlatform.Init();
            var app = new Application();
            Initializer.Init();
            var grid = new DataGridView();
            setUp?.Invoke(grid);
            app.MainPage = new NavigationPage(new ContentPage() { Content = grid });
            if(itemsSource != null)
                grid.ItemsSource = itemsSource;
            return grid;
        }
        public static List<Order> Orders() {
            return new List<Order> {
                new Order { Id = 1, Product = "Chai", Price = 18m, Date = new DateTime(2026, 1, 10), Shipped = true },
                new Order { Id = 2, Product = "Ikura", Price = 31m, Date = new DateTime(2026, 2, 3), Shipped = false },
                new Order { Id = 3, Product = "Konbu", Price = 6m, Date = new DateTime(2026, 2, 20), Shipped = true }
            };
        }
        /// <summary>
        /// The visible rows as the renderer reads them: a group row's text or the row's values of a
        /// field.
        /// </summary>
        public static List<string> VisibleRows(DataGridView grid, string fieldName) {
            IGridDataProvider provider = grid;
            return Enumerable.Range(0, provider.VisibleRowCount).Select(provider.GetRowHandle)
                .Select(h => provider.IsGroupRow(h) ? provider.GetGroupRowText(h) : Convert.ToString(provider.GetCellValue(h, fieldName))).ToList();
        }
    }
}
