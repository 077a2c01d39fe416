/*
 * Builds an edit form for one row. When the view model is assigned, it reads each grid column's
 * current value through an EditFormCellDataProvider. For each column it lays out a caption, a
 * check box or text entry, and a hidden error label. Editors and error labels are kept by field
 * name so that Commit and UpdateValidation can walk them later. Commit converts each edited value
 * back to the stored value's type and writes only values that differ; UpdateValidation then reads
 * each field's error text from the same provider.
 */
using System;
using System.Collections.Generic;
using DevExpress.XamarinForms.Core.Internal;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid {
    /// <summary>
    /// An edit form template's root: a caption, an editor and an error text per grid column over the
    /// edit view model. Editor values reach the view model only on Commit.
    /// </summary>
    public class EditFormView : ContentView {
        /// <summary>
        /// Every generated item binds to these properties rather than copying them, so a later
        /// change restyles a form that is already built. Defaults are no padding, size 14 for body
        /// text and size 12 for error text.
        /// </summary>
        public static readonly BindableProperty ItemPaddingProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Thickness>(o => o.ItemPadding, new Thickness(0));
        public static readonly BindableProperty FontSizeProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, double>(o => o.FontSize, 14d);
        public static readonly BindableProperty FontColorProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Color>(o => o.FontColor, DevExpress.Utils.DXColor.Default);
        public static readonly BindableProperty FontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, string>(o => o.FontFamily, null);
        public static readonly BindableProperty CheckBoxColorProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Color>(o => o.CheckBoxColor, DevExpress.Utils.DXColor.Default);
        public static readonly BindableProperty CheckedCheckBoxColorProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Color>(o => o.CheckedCheckBoxColor, DevExpress.Utils.DXColor.Default);
        public static readonly BindableProperty ErrorFontSizeProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, double>(o => o.ErrorFontSize, 12d);
        public static readonly BindableProperty ErrorFontColorProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Color>(o => o.ErrorFontColor, DevExpress.Utils.DXColor.Default);
        public static readonly BindableProperty ErrorFontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, string>(o => o.ErrorFontFamily, null);

        /// <summary>
        /// Both dictionaries are keyed by column field name and refilled on each CreateEditors run.
        /// If two columns share a field name, the later column's entries replace the earlier ones
        /// here, though both stay on screen.
        /// </summary>
        readonly Dictionary<string, View> editors = new Dictionary<string, View>();
        readonly Dictionary<string, Label> errorLabels = new Dictionary<string, Label>();
        EditRowViewModel viewModel;
        ICellDataProvider cellDataProvider;

        public Thickness ItemPadding {
            get { return (Thickness)GetValue(ItemPaddingProperty); }
            set { SetValue(ItemPaddingProperty, value); }
        }
        public double FontSize {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }
        public Color FontColor {
            get { return (Color)GetValue(FontColorProperty); }
            set { SetValue(FontColorProperty, value); }
        }
        public string FontFamily {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }
        public Color CheckBoxColor {
            get { return (Color)GetValue(CheckBoxColorProperty); }
            set { SetValue(CheckBoxColorProperty, value); }
        }
        public Color CheckedCheckBoxColor {
            get { return (Color)GetValue(CheckedCheckBoxColorProperty); }
            set { SetValue(CheckedCheckBoxColorProperty, value); }
        }
        public double ErrorFontSize {
            get { return (double)GetValue(ErrorFontSizeProperty); }
            set { SetValue(ErrorFontSizeProperty, value); }
        }
        public Color ErrorFontColor {
            get { return (Color)GetValue(ErrorFontColorProperty); }
            set { SetValue(ErrorFontColorProperty, value); }
        }
        public string ErrorFontFamily {
            get { return (string)GetValue(ErrorFontFamilyProperty); }
            set { SetValue(ErrorFontFamilyProperty, value); }
        }
        /// <summary>
        /// Must be set before ViewModel, because assigning the view model walks the grid's Columns
        /// at once.
        /// </summary>
        public DataGridView DataGridView { get; set; }
        public object Item { get; set; }
        /// <summary>
        /// Setting the view model lays out the editors for the grid's columns.
        /// </summary>
        public EditRowViewModel ViewModel {
            get { return viewModel; }
            // Each assignment, even of the same view model, rebuilds the whole form and discards
            // any editor text not yet committed.
            set {
                viewModel = value;
                cellDataProvider = new EditFormCellDataProvider(value);
                CreateEditors();
            }
        }

        /// <summary>
        /// The dictionaries are cleared first so they match the new layout. The new layout replaces
        /// Content only after every column is built.
        /// </summary>
        void CreateEditors() {
            editors.Clear();
            errorLabels.Clear();
            var layout = new StackLayout();
            foreach(GridColumn column in DataGridView.Columns) {
                object value = cellDataProvider.GetValue(column.FieldName, 0);
                View editor;
                if(column is CheckBoxColumn) {
                    // Only a boxed true checks the box; null or a non-bool value shows it
                    // unchecked. Read-only columns get a disabled box rather than a hidden one.
                    var checkBox = new CheckBox() { IsChecked = value is bool isChecked && isChecked, IsEnabled = !column.ActualIsReadOnly };
                    BindCheckBoxColor(checkBox);
                    // A binding has a fixed path, so on each toggle the color binding is replaced
                    // to follow either CheckedCheckBoxColor or CheckBoxColor.
                    checkBox.CheckedChanged += (s, e) => BindCheckBoxColor(checkBox);
                    editor = checkBox;
                } else {
                    // Convert.ToString turns null into an empty text. A read-only column keeps its
                    // entry but blocks typing.
                    var entry = new Entry() { Text = Convert.ToString(value), IsReadOnly = column.ActualIsReadOnly };
                    BindFont(entry, Entry.FontSizeProperty, Entry.TextColorProperty, Entry.FontFamilyProperty, false);
                    editor = entry;
                }
                // Falls back from EditFormCaption to ActualCaption, which falls back to FieldName.
                // For example, field "Price" with no captions shows "Price".
                var caption = new Label() { Text = string.IsNullOrEmpty(column.EditFormCaption) ? column.ActualCaption : column.EditFormCaption };
                BindFont(caption, Label.FontSizeProperty, Label.TextColorProperty, Label.FontFamilyProperty, false);
                var error = new Label() { IsVisible = false };
                BindFont(error, Label.FontSizeProperty, Label.TextColorProperty, Label.FontFamilyProperty, true);
                var item = new StackLayout() { Children = { caption, editor, error } };
                item.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding(nameof(ItemPadding), source: this));
                layout.Children.Add(item);
                editors[column.FieldName] = editor;
                errorLabels[column.FieldName] = error;
            }
            Content = layout;
        }
        void BindCheckBoxColor(CheckBox checkBox) {
            checkBox.SetBinding(CheckBox.ColorProperty, new Binding(checkBox.IsChecked ? nameof(CheckedCheckBoxColor) : nameof(CheckBoxColor), source: this));
        }
        /// <summary>
        /// isError selects the three Error* properties for error labels and the plain three for
        /// captions and entries.
        /// </summary>
        void BindFont(View view, BindableProperty fontSize, BindableProperty fontColor, BindableProperty fontFamily, bool isError) {
            view.SetBinding(fontSize, new Binding(isError ? nameof(ErrorFontSize) : nameof(FontSize), source: this));
            view.SetBinding(fontColor, new Binding(isError ? nameof(ErrorFontColor) : nameof(FontColor), source: this));
            view.SetBinding(fontFamily, new Binding(isError ? nameof(ErrorFontFamily) : nameof(FontFamily), source: this));
        }
        /// <summary>
        /// Hands each changed editor value to the view model, which validates it; a text that does
        /// not convert to the field's type is handed on as text. The errors are shown.
        /// </summary>
        public void Commit() {
            foreach(var pair in editors) {
                // Read-only columns are skipped even if their editor text changed, so their values
                // are never written.
                if(DataGridView.Columns[pair.Key].ActualIsReadOnly) continue;
                object oldValue = cellDataProvider.GetValue(pair.Key, 0);
                // A check box yields a boxed bool, which skips the text conversion below; an entry
                // yields its text.
                object value = (pair.Value as CheckBox)?.IsChecked ?? (object)((Entry)pair.Value).Text;
                // Conversion targets the current value's runtime type, so a null current value
                // leaves the text as a string. For example, with current 5 (int), text "5"
                // converts to 5 and matches, so nothing is written. Text "abc" throws
                // FormatException and "abc" is passed on as a string. Other exception types are
                // not caught here.
                if(oldValue != null && value is string text) {
                    try {
                        value = PropertyAccessorCache.ConvertValue(text, oldValue.GetType());
                    } catch(FormatException) {
                    }
                }
                // Skips unchanged values, and also an empty entry over a null value, so committing
                // without edits writes nothing for such fields.
                if(!Equals(value, oldValue) && !(oldValue == null && string.Empty.Equals(value)))
                    cellDataProvider.SetValue(pair.Key, 0, value);
            }
            // Runs after all writes, so each label shows the error for the final values.
            UpdateValidation();
        }
        /// <summary>
        /// Public, so errors can be refreshed without committing. A label whose error text is null
        /// or empty is hidden.
        /// </summary>
        public void UpdateValidation() {
            foreach(var pair in errorLabels) {
                pair.Value.Text = cellDataProvider.GetError(pair.Key, 0);
                pair.Value.IsVisible = !string.IsNullOrEmpty(pair.Value.Text);
            }
        }
    }
}
