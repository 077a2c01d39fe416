/*
 * Edits one grid row on its own page, using either a generated data form with one item per column
 * or a view built from a supplied template. Both paths route checks through the page's
 * ValidateCell and ValidateForm events, and the page's view model for the row is shared by them.
 * On save the page checks cell errors before form errors, writes the values back to the row, and
 * pops itself from navigation only if nothing failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DevExpress.XamarinForms.DataForm;

namespace DevExpress.XamarinForms.DataGrid {
    public partial class EditFormPage : ContentPage {
        DataGridView dataGridView;
        object item;
        DataTemplate template;
        /// <summary>
        /// Assigned in CreateContent during construction; the validation and save methods all read
        /// it, so they depend on that having run first.
        /// </summary>
        EditRowViewModel ViewModel { get; set; }
        public EditFormPage(DataGridView dataGridView, object item, DataTemplate template = null) {
            InitializeComponent();
            this.dataGridView = dataGridView;
            this.item = item;
            this.template = template;
            Content = CreateContent();
        }
        public event EditFormValidationEventHandler ValidateForm;
        /// <summary>
        /// Hands the form's values and the edited item to ValidateForm subscribers; the caller
        /// reads whatever errors they put into the returned args.
        /// </summary>
        EditFormValidationEventArgs RaiseValidateForm(IReadOnlyDictionary<string, object> values, object source) {
            EditFormValidationEventArgs e = new EditFormValidationEventArgs(values, source);
            ValidateForm?.Invoke(this, e);
            return e;
        }
        public event DataGridValidationEventHandler ValidateCell;
        internal DataGridValidationEventArgs RaiseValidateCell(string propertyName, object value) {
            // The args carry both the proposed value and the view model's current value for the
            // property, plus the row handle, so a handler can compare old and new values.
            DataGridValidationEventArgs e = new DataGridValidationEventArgs(value, ViewModel.Values[propertyName], 
                ViewModel.Item, propertyName, ViewModel.CellIndex.RowHandle);
            ValidateCell?.Invoke(this, e);
            return e;
        }
        View CreateContent() {
            var rowHandle = dataGridView.FindRowByItem(item);
            ViewModel = dataGridView.GetEditRowViewModel(new CellIndex(rowHandle, string.Empty), false);
            // Without a template the page falls back to the generated data form.
            if(template == null) return CreateDefaultContent(rowHandle);
            return CreateContentFromTemplate();
        }
        View CreateContentFromTemplate() {
            View view = (View)template.CreateContent();
            EditFormView editFormView = view as EditFormView;
            if(editFormView != null) {
                editFormView.DataGridView = dataGridView;
                editFormView.Item = item;
                editFormView.ViewModel = ViewModel;
                // The lambda reads ValidateCell each time it fires, so handlers added to the page
                // after construction still receive the template's cell checks.
                ViewModel.ValidateCell += (s, e) => ValidateCell?.Invoke(this, e);
            }
            else {
                // Any other template root gets the view model as its binding context instead.
                view.BindingContext = ViewModel;
            }
            return view;
        }
        View CreateDefaultContent(int rowHandle) {
            var pickerSourceProvider = new DataFormComboBoxDataProvider();
            var dataFormView = new DataForm.DataFormView {
                DataObject = item,
                IsAutoGenerationEnabled = false,
                PickerSourceProvider = pickerSourceProvider
            };
            dataFormView.ValidateProperty += OnDataFormViewValidateProperty;
            // Property checks run when an editor loses focus rather than on each keystroke.
            dataFormView.ValidationMode = CommitMode.LostFocus;
            dataFormView.ValidateForm += OnDataFormViewValidateForm;
            var itemFactory = new DataFormItemFactory(pickerSourceProvider, rowHandle, ViewModel.DataSourceRow, dataGridView);
            foreach(GridColumn column in dataGridView.Columns) {
                var item = itemFactory.CreateDataFormItem(column);
                // The factory can return null for a column, and that column then gets no editor.
                if(item != null) dataFormView.Items.Add(item);
            }
            return dataFormView;
        }
        void OnDataFormViewValidateForm(object sender, DataFormValidationEventArgs e) {
            // Read-only columns are dropped first, so neither cell nor form handlers ever see
            // values that cannot be written.
            var writableValues = FilterWritableValues(e.NewValues);
            // If any cell fails, the form-level event is skipped and only the cell errors are
            // reported.
            if(!ValidateAllWritableProperties(writableValues, e)) return;
            var result = RaiseValidateForm(writableValues, ViewModel.Item);
            e.HasErrors = result.Errors.Any();
            foreach(var kvp in result.Errors) {
                e.Errors[kvp.Key] = kvp.Value;
            }
        }
        /// <summary>
        /// Raises ValidateCell once per writable property and records each non-empty error text
        /// under its property name, so every failing cell is reported, not only the first.
        /// </summary>
        bool ValidateAllWritableProperties(IReadOnlyDictionary<string, object> writableValues, DataFormValidationEventArgs e) {
            foreach(var pair in writableValues) {
                var propertyName = pair.Key;
                var propertyValue = pair.Value;
                var result = RaiseValidateCell(propertyName, propertyValue);
                var errorContent = result.ErrorContent;
                if(!string.IsNullOrEmpty(errorContent)) {
                    e.HasErrors = true;
                    e.Errors[propertyName] = errorContent;
                }
            }
            return !e.HasErrors;
        }
        IReadOnlyDictionary<string, object> FilterWritableValues(IReadOnlyDictionary<string, object> currentValues) {
            var newDictionary = new Dictionary<string, object>();
            foreach(var kvp in currentValues) {
                // Each value is matched to its grid column by key.
                if(!dataGridView.Columns[kvp.Key].ActualIsReadOnly)
                    newDictionary[kvp.Key] = kvp.Value;
            }
            return newDictionary;
        }
        void OnDataFormViewValidateProperty(object sender, DataFormPropertyValidationEventArgs e) {
            var result = RaiseValidateCell(e.PropertyName, e.NewValue);
            var errorContent = result.ErrorContent;
            e.ErrorText = errorContent;
            e.HasError = !string.IsNullOrEmpty(errorContent);
        }
        void OnSaveClicked(object sender, EventArgs e) {
            bool succeeded;
            var dataFormView = Content as DataForm.DataFormView;
            if(dataFormView != null) {
                succeeded = SaveFromDataForm(dataFormView);
            }
            else {
                succeeded = SaveFromTemplate();
            }
            if(succeeded) Navigation.PopAsync();
        }
        bool SaveFromDataForm(DataForm.DataFormView dataForm) {
            // While detached, checks during Validate come only from the form handler, which raises
            // ValidateCell itself for each writable property.
            dataForm.ValidateProperty -= OnDataFormViewValidateProperty;
            if(!dataForm.Validate()) {
                // On failure the handler is restored so lost-focus checks keep working while the
                // user corrects the form.
                dataForm.ValidateProperty += OnDataFormViewValidateProperty;
                return false;
            }
            // Removed before Commit so committing does not invoke form validation again.
            dataForm.ValidateForm -= OnDataFormViewValidateForm;
            dataForm.Commit();
            // The grid is refreshed so it shows the committed values.
            dataGridView.RefreshData();
            return true;
        }
        private bool SaveFromTemplate() {
            var editFormView = Content as EditFormView;
            editFormView?.Commit();
            // Errors found while committing the template's editors stop the save before any
            // form-level check.
            if(ViewModel.HasCellErrors()) {
                return false;
            }
            var result = RaiseValidateForm(ViewModel.InternalValues, ViewModel.Item);
            // Errors from an earlier attempt are cleared, so only this attempt's form errors
            // remain.
            ViewModel.Errors.Clear();
            foreach(var kvp in result.Errors) {
                ViewModel.Errors[kvp.Key] = kvp.Value;
            }
            // Values the row refuses become errors of the view model and keep the edit open.
            if(result.Errors.Count == 0)
                dataGridView.ApplyEditorResults(ViewModel);
            if(result.Errors.Count > 0 || ViewModel.HasErrors()) {
                // Lets the template show the new errors before the page stays open.
                editFormView?.UpdateValidation();
                return false;
            }
            return true;
        }
    }
}
