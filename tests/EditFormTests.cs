/*
 * Exercises EditFormPage, which edits one bound item on a page pushed onto the app's
 * NavigationPage. By default the page holds a DataFormView with one item per column. With an
 * EditFormView template it holds a stack of field rows instead, each with a label, an editor and
 * an error label. Its single toolbar item saves. The tests check three things: a successful save
 * writes the item, refreshes the grid and pops the page; a cell error, a form error or a value the
 * field type refuses keeps the page open and leaves the item as it was; and the template's check
 * box follows its colours. The helpers count the navigation stack to tell whether the page is
 * still open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data;
using DevExpress.XamarinForms.DataForm;
using DevExpress.XamarinForms.DataGrid;
using Xamarin.Forms;
using Xunit;

namespace DataGrid.Tests {
    public class EditFormTests {
        /// <summary>
        /// Shows the cell's value in a Label, so a test can read which value a selector-chosen edit
        /// template was given.
        /// </summary>
        class ValueTemplateSelector : DataTemplateSelector {
            protected override DataTemplate OnSelectTemplate(object item, BindableObject container) {
                return new DataTemplate(() => new Label() { Text = ((CellData)item).Value?.ToString() });
            }
        }
        static EditFormPage Push(DataGridView grid, object item, DataTemplate template = null) {
            // The cast at the next step throws unless MainPage is a NavigationPage. After the push
            // the stack holds two pages, and a successful save brings it back to one.
            var page = new EditFormPage(grid, item, template);
            ((NavigationPage)Application.Current.MainPage).PushAsync(page);
            return page;
        }
        static void Save(EditFormPage page) {
            ((IMenuItemController)page.ToolbarItems.Single()).Activate();
        }
        static DataFormItem Item(EditFormPage page, string fieldName) {
            // The default page content is a DataFormView, and Single throws unless exactly one
            // item has the field.
            return ((DataFormView)page.Content).Items.Single(i => i.FieldName == fieldName);
        }
        static List<StackLayout> TemplateFormItems(EditFormPage page) {
            // Child 1 of each field row is its editor and child 2 its error label, as the
            // assertions further down read them.
            return ((StackLayout)((EditFormView)page.Content).Content).Children.Cast<StackLayout>().ToList();
        }
        static int PageCount() {
            return ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
        }

        [Fact]
        public void SaveOnDefaultPageWritesItemRefreshesGridAndCloses() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            // Sorted by price, the rows are Konbu (6), Chai (18), Ikura (31). After Konbu is saved
            // at 50 the expected order is Chai, Ikura, Konbu, so the save re-sorted the grid.
            grid.Columns["Price"].SortOrder = ColumnSortOrder.Ascending;
            EditFormPage page = Push(grid, orders[2]);
            Assert.Equal(2, PageCount());
            Assert.Equal(6m, Item(page, "Price").EditorValue);
            // The bool Shipped column gets a check box item.
            Assert.IsType<DataFormCheckBoxItem>(Item(page, "Shipped"));
            Item(page, "Price").EditorValue = 50m;
            Save(page);
            Assert.Equal(50m, orders[2].Price);
            Assert.Equal(new[] { "Chai", "Ikura", "Konbu" }, TestApp.VisibleRows(grid, "Product"));
            Assert.Equal(1, PageCount());
        }

        [Fact]
        public void ItemFactoryGivesTemplateAndComboBoxItemsTheirSources() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders, g => {
                // EditFormCaption becomes the item's LabelText. A template column gives a
                // DataFormCustomItem whose EditorView is the template's content, and the binding
                // path "Value" points at the cell value.
                g.Columns.Add(new TemplateColumn() { FieldName = "Product", EditFormCaption = "Name", EditTemplate = new DataTemplate(() => {
                    var entry = new Entry();
                    entry.SetBinding(Entry.TextProperty, "Value");
                    return entry;
                }) });
                // No values are set on this combo box column, yet the assertion expects the three
                // Ids from the bound rows as its choices.
                g.Columns.Add(new ComboBoxColumn() { FieldName = "Id" });
                // A DataTemplateSelector also serves as an EditTemplate: it receives a CellData,
                // so the price 18 shows as "18".
                g.Columns.Add(new TemplateColumn() { FieldName = "Price", EditTemplate = new ValueTemplateSelector() });
            });
            EditFormPage page = Push(grid, orders[0]);
            var custom = (DataFormCustomItem)Item(page, "Product");
            Assert.Equal("Name", custom.LabelText);
            Assert.Equal(new object[] { 1, 2, 3 }, ((DataFormComboBoxItem)Item(page, "Id")).ItemsSource);
            var entryView = (Entry)custom.EditorView;
            Assert.Equal("Chai", entryView.Text);
            Assert.Equal("18", ((Label)((DataFormCustomItem)Item(page, "Price")).EditorView).Text);
            // Text typed into the templated Entry flows through its binding to the form item, so
            // the save writes it into the order.
            entryView.Text = "Chai Tea";
            Save(page);
            Assert.Equal("Chai Tea", orders[0].Product);
        }

        [Fact]
        public void ValidateCellErrorKeepsThePageOpen() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            EditFormPage page = Push(grid, orders[0]);
            // A null ErrorContent clears the error. The error text is checked before any save, so
            // the handler runs as soon as the value changes.
            page.ValidateCell += (s, e) => e.ErrorContent = e.FieldName == "Product" && string.IsNullOrEmpty((string)e.Value) ? "Required" : null;
            Item(page, "Product").EditorValue = "";
            Assert.Equal("Required", Item(page, "Product").ErrorText);
            // With a cell error pending, the save neither writes Product nor closes the page.
            Save(page);
            Assert.Equal("Chai", orders[0].Product);
            Assert.Equal(2, PageCount());
        }

        [Fact]
        public void ValidateFormErrorKeepsThePageOpenAndSkipsReadOnlyColumns() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            // A read-only column is left out of the form validation, so the keys expected below
            // skip Id.
            grid.Columns["Id"].IsReadOnly = true;
            EditFormPage page = Push(grid, orders[0]);
            string[] validated = null;
            page.ValidateForm += (s, e) => {
                validated = e.Values.Keys.ToArray();
                // An error added in ValidateForm lands on the item's ErrorText and blocks the
                // save, so the price stays 18.
                e.Errors["Price"] = "Too cheap";
            };
            Item(page, "Price").EditorValue = 1m;
            Save(page);
            Assert.Equal(new[] { "Product", "Price", "Date", "Shipped" }, validated);
            Assert.Equal("Too cheap", Item(page, "Price").ErrorText);
            Assert.Equal(18m, orders[0].Price);
            Assert.Equal(2, PageCount());
        }

        [Fact]
        public void EditFormViewTemplateSavesThroughTheViewModel() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            // Passing an EditFormView template replaces the data form with the stacked field rows.
            EditFormPage page = Push(grid, orders[1], new DataTemplate(typeof(EditFormView)));
            var view = (EditFormView)page.Content;
            Assert.Equal(new Thickness(18, 31, 18, 31), view.Padding);
            var layout = (StackLayout)view.Content;
            // The Entry editors run Id, Product, Price, so ElementAt(2) is the Price row's editor,
            // showing the second order's price of 31.
            Entry price = layout.Children.Cast<StackLayout>().Select(item => item.Children[1]).OfType<Entry>().ElementAt(2);
            Assert.Equal("31", price.Text);
            // The cast to decimal shows that the handler receives the typed text already converted
            // to the field type.
            page.ValidateCell += (s, e) => e.ErrorContent = (decimal)e.Value > 100 ? "Too dear" : null;
            price.Text = "500";
            Save(page);
            Assert.Equal(2, PageCount());
            // The message appears in the error label of the third field row, which is Price.
            Assert.Equal("Too dear", ((Label)((StackLayout)layout.Children[2]).Children[2]).Text);
            // A valid value clears the error, so this save writes 35 and pops the page.
            price.Text = "35";
            Save(page);
            Assert.Equal(35m, orders[1].Price);
            Assert.Equal(1, PageCount());
        }

        [Fact]
        public void TemplateFormStaysOpenOnAValueTheRowRefuses() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            EditFormPage page = Push(grid, orders[0], new DataTemplate(typeof(EditFormView)));
            List<StackLayout> items = TemplateFormItems(page);
            ((Entry)items[3].Children[1]).Text = "not a date";
            Save(page);
            Assert.Equal(2, PageCount());
            Assert.True(items[3].Children[2].IsVisible);
            Assert.Equal(new DateTime(2026, 1, 10), orders[0].Date);
        }

        [Fact]
        public void TemplateFormCheckBoxTakesTheColourOfItsState() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders);
            EditFormPage page = Push(grid, orders[0], new DataTemplate(typeof(EditFormView)));
            var view = (EditFormView)page.Content;
            var checkBox = (CheckBox)TemplateFormItems(page)[4].Children[1];
            // The first order's check box starts checked and takes CheckedCheckBoxColor. Once
            // unchecked it takes CheckBoxColor, and it follows a later change to that colour.
            Assert.Equal(view.CheckedCheckBoxColor, checkBox.Color);
            checkBox.IsChecked = false;
            Assert.Equal(view.CheckBoxColor, checkBox.Color);
            view.CheckBoxColor = Color.Red;
            Assert.Equal(Color.Red, checkBox.Color);
        }

        [Fact]
        public void DefaultFormConvertsTemplateTextToTheFieldType() {
            var orders = TestApp.Orders();
            var grid = TestApp.CreateGrid(orders, g => g.Columns.Add(new TemplateColumn() { FieldName = "Price", EditTemplate = new DataTemplate(() => {
                var entry = new Entry();
                entry.SetBinding(Entry.TextProperty, "Value");
                return entry;
            }) }));
            EditFormPage page = Push(grid, orders[0]);
            var entryView = (Entry)((DataFormCustomItem)Item(page, "Price")).EditorView;
            // "cheap" cannot convert to decimal. In the DataFormView shown here, the message of
            // the failed conversion becomes the item's ErrorText, and the page stays open. "40"
            // then converts to 40m, and the save closes the page.
            entryView.Text = "cheap";
            Save(page);
            Assert.False(string.IsNullOrEmpty(Item(page, "Price").ErrorText));
            Assert.Equal(2, PageCount());
            entryView.Text = "40";
            Save(page);
            Assert.Equal(40m, orders[0].Price);
            Assert.Equal(1, PageCount());
        }
    }
}
