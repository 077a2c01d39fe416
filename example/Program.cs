/*
 * Builds a small grid app over three orders and prints it to the console the way a renderer would
 * read it: header captions, then one line per visible row, then the total summaries. All reads go
 * through the grid's IGridDataProvider interface, except cell formatting, which uses
 * GetDisplayText. The platform is initialised first, then the app, whose constructor fills and
 * configures the grid before Main reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data;
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.DataGrid.Internal;
using DevExpress.XamarinForms.Stubs;
using Xamarin.Forms;

namespace Example {
    /// <summary>
    /// Item type of the rows; the field names used below ("Price", "Date", "Id") are its property
    /// names.
    /// </summary>
    public class Order {
        public int Id { get; set; }
        public string Product { get; set; }
        public decimal Price { get; set; }
        public DateTime Date { get; set; }
        public bool Shipped { get; set; }
    }

    public class App : Application {
        public App() {
            Initializer.Init();
            Grid = new DataGridView() {
                ItemsSource = new List<Order> {
                    new Order { Id = 1, Product = "Chai", Price = 18m, Date = new DateTime(2026, 3, 2), Shipped = true },
                    new Order { Id = 2, Product = "Ikura", Price = 31m, Date = new DateTime(2026, 3, 9), Shipped = false },
                    new Order { Id = 3, Product = "Konbu", Price = 6m, Date = new DateTime(2026, 4, 1), Shipped = true }
                }
            };
            // "N2" prints two decimals with group separators, so 18 shows as 18.00 (separators
            // follow the current culture); "d" is the culture's short date pattern.
            Grid.Columns["Price"].DisplayFormat = "N2";
            Grid.Columns["Date"].DisplayFormat = "d";
            // The sum over Price adds 18 + 31 + 6 = 55; the count over Id counts the three rows.
            Grid.TotalSummaries.Add(new GridColumnSummary() { FieldName = "Price", Type = DataSummaryType.Sum });
            Grid.TotalSummaries.Add(new GridColumnSummary() { FieldName = "Id", Type = DataSummaryType.Count });
            MainPage = new NavigationPage(new ContentPage() { Title = "Orders", Content = Grid });
        }
        public DataGridView Grid { get; }
    }

    /// <summary>
    /// The host's part: starts the stand-in platform and the app, then prints the grid the way the
    /// native renderer reads it.
    /// </summary>
    public static class Program {
        public static void Main() {
            // Runs before App is created, because App's constructor already builds the grid and
            // its page.
            StubPlatform.Init();
            var app = new App();
            DataGridView grid = app.Grid;
            // The grid implements the provider members explicitly, so they are reached only
            // through this interface-typed reference.
            IGridDataProvider provider = grid;
            var columns = new List<GridColumn>();
            // Column list taken from the summary models: the loop stops at the first visible index
            // whose model has no column, and asks for each model twice.
            for(int i = 0; provider.GetTotalSummaryModel(i).Column != null; i++)
                columns.Add(provider.GetTotalSummaryModel(i).Column);
            Console.WriteLine(string.Join(" | ", columns.Select(c => c.ActualCaption)));
            for(int visibleIndex = 0; visibleIndex < provider.VisibleRowCount; visibleIndex++) {
                int rowHandle = provider.GetRowHandle(visibleIndex);
                // Group rows have no cells, so they print their caption line and skip the cell
                // formatting.
                if(provider.IsGroupRow(rowHandle)) {
                    Console.WriteLine(provider.GetGroupRowText(rowHandle));
                    continue;
                }
                // Each cell value is formatted with its column's DisplayFormat, so Price 6 prints
                // as 6.00.
                Console.WriteLine(string.Join(" | ", columns.Select(c => grid.GetDisplayText(provider.GetCellValue(rowHandle, c.FieldName), rowHandle, c.FieldName))));
            }
            // The position of a column in the list is reused as its visible index; a summary that
            // spans several lines is joined with " / " to keep the footer on one console line.
            Console.WriteLine(string.Join(" | ", columns.Select((c, i) => provider.GetTotalSummaryModel(i).Summary.Replace(Environment.NewLine, " / "))));
        }
    }
}
