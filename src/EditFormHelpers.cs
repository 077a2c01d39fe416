/*
 * Turns grid columns into data form editor items for a single row's edit form, and lets that form
 * read and write values through the row's edit view model. DataFormItemFactory is a visitor:
 * CreateDataFormItem makes the column dispatch to the matching Visit overload, which leaves the
 * new item in a shared result field. The factory then adds the caption and field name. Combo box
 * and picker columns register their value lists in a shared DataFormComboBoxDataProvider keyed by
 * field name. EditFormCellDataProvider routes cell value and error calls to the view model by
 * field name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XamarinForms.DataForm;
using DevExpress.XamarinForms.DataGrid.Internal;
using DevExpress.XamarinForms.DataGrid.Model;
using DevExpress.XamarinForms.Editors;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid {
	/// <summary>
	/// Holds one items source per property name. SetSource replaces any earlier source for the same
	/// name, and GetSource throws KeyNotFoundException for a name never set.
	/// </summary>
	public class DataFormComboBoxDataProvider : IPickerSourceProvider {
		Dictionary<string, IEnumerable> itemsSources = new Dictionary<string, IEnumerable>();
		public void SetSource(string propertyName, IEnumerable itemsSource) {
			itemsSources[propertyName] = itemsSource;
		}
		public IEnumerable GetSource(string propertyName) {
			return itemsSources[propertyName];
		}
	}

	/// <summary>
	/// Captures one row's handle, data and grid when it is built, so each item it creates reflects
	/// that row only.
	/// </summary>
	class DataFormItemFactory : IGridColumnVisitor {
		DataFormItem result;
		int rowHandle;
		DataFormComboBoxDataProvider dataFormComboBoxDataProvider;
		Core.Internal.IDataSourceRow dataSourceRow;
		DataGridView dataGridView;

		public DataFormItemFactory(DataFormComboBoxDataProvider dataFormComboBoxDataProvider, int rowHandle, Core.Internal.IDataSourceRow dataSourceRow, DataGridView dataGridView) {
			this.rowHandle = rowHandle;
			this.dataFormComboBoxDataProvider = dataFormComboBoxDataProvider;
			this.dataSourceRow = dataSourceRow;
			this.dataGridView = dataGridView;
		}

		public DataFormItem CreateDataFormItem(GridColumn column) {
			// Cleared first so that, if no Visit overload assigns result, the previous column's
			// item is not returned again.
			result = null;
			column.Accept(this);
			if(result != null) {
				// The edit form caption wins when set; with an empty EditFormCaption and
				// ActualCaption "Price", the label becomes "Price".
				result.LabelText = string.IsNullOrEmpty(column.EditFormCaption) ? column.ActualCaption : column.EditFormCaption;
				result.FieldName = column.FieldName;
			}
			return result;
		}

		void IGridColumnVisitor.Visit(AutoCompleteColumn column) {
			var autoCompleteItem = new DataFormAutoCompleteItem() {
				DisplayMember = column.DisplayMember,
				NoSuggestionsText = column.NoSuggestionsText,
				LoadingProgressMode = column.LoadingProgressMode,
				ItemsSourceProvider = column.ItemsSourceProvider,
				SubmitIconVisibility = column.SubmitIconVisibility,
				IsReadOnly = column.IsReadOnly
			};
			// The inner editor is cast so its TextChanged can be forwarded to the column with the
			// change reason.
			var innerEditor = (AutoCompleteEdit)autoCompleteItem.InnerEditor;
			innerEditor.TextChanged += (s, e) => {
				column.RaiseTextChanged(innerEditor, e.Reason);
			};
			result = autoCompleteItem;
		}
		void IGridColumnVisitor.Visit(CheckBoxColumn column) {
			result = new DataFormCheckBoxItem() {
				AllowIndeterminateInput = column.AllowIndeterminateInput
			};
		}
		void IGridColumnVisitor.Visit(ComboBoxColumn column) {
			result = new DataFormComboBoxItem() {
				DisplayMember = column.DisplayMember,
				ValueMember = column.ValueMember,
				IsReadOnly = column.IsReadOnly
			};
			// Keyed by FieldName, so GetSource with that property name returns these values;
			// another column with the same field name overwrites them.
			dataFormComboBoxDataProvider.SetSource(column.FieldName, column.ActualValues);
		}
		void IGridColumnVisitor.Visit(DateColumn column) {
			var dateItem = new DataFormDateItem() {
				IsReadOnly = column.IsReadOnly,
				UseNativePicker = column.UseNativePicker,
				PickerActiveViewType = column.PickerActiveViewType,
				PickerDisplayDate = column.PickerDisplayDate,
				PickerFirstDayOfWeek = column.PickerFirstDayOfWeek,
				PickerShowTrailingDays = column.PickerShowTrailingDays,
			};
			// The column's handlers are subscribed to the item's picker events so the column
			// handles styling and disabled dates in the form's picker.
			dateItem.PickerCustomDayCellStyle += column.OnPickerCustomDayCellStyle;
			dateItem.PickerCustomDayOfWeekCellStyle += column.OnPickerCustomDayOfWeekCellStyle;
			dateItem.PickerCustomMonthCellStyle += column.OnPickerCustomMonthCellStyle;
			dateItem.PickerCustomYearCellStyle += column.OnPickerCustomYearCellStyle;
			dateItem.PickerDisableDate += column.OnPickerDisableDate;
			result = dateItem;
		}
		void IGridColumnVisitor.Visit(ImageColumn column) {
			// Shows the row's current value in an Image; a value that is not an ImageSource leaves
			// Source null.
			result = new DataFormCustomItem() {
				EditorView = new Image() { Source = dataSourceRow.GetFieldValue(column.FieldName) as ImageSource }
			};
		}
		void IGridColumnVisitor.Visit(NumberColumn column) {
			result = new DataFormNumericItem() {
				IsReadOnly = column.IsReadOnly
			};
		}
		void IGridColumnVisitor.Visit(PickerColumn column) {
			result = new DataFormComboBoxItem() {
				DisplayMember = column.DisplayMember,
				ValueMember = column.ValueMember,
				IsReadOnly = column.IsReadOnly
			};
			dataFormComboBoxDataProvider.SetSource(column.FieldName, column.ActualValues);
		}
		void IGridColumnVisitor.Visit(TemplateColumn column) {
			// A fresh CellData snapshot of the row's value is used both for choosing the template
			// and as its binding context.
			var cellData = GetCellData(column.FieldName);
			var actualTemplate = GetActualTemplate(column, cellData);
			if(actualTemplate != null) {
				var editorView = actualTemplate.CreateContent() as View;
				editorView.BindingContext = cellData;
				var customItem = new DataFormCustomItem() { EditorView = editorView };
				// A two-way binding to the CellData's Value lets edits inside the template reach
				// the item's EditorValue, and the reverse.
				customItem.SetBinding(DataFormCustomItem.EditorValueProperty, new Binding("Value", BindingMode.TwoWay, null, null, null, cellData));
				result = customItem;
			}
			else {
				// Without an edit template, the field falls back to a multiline text editor.
				result = new DataFormMultilineItem() {
					IsReadOnly = column.IsReadOnly
				};
			}
		}
		DataTemplate GetActualTemplate(TemplateColumn column, CellData cellData) {
			// A selector picks the template per cell, given the cell data and the grid view; a
			// plain template is used as is.
			var selector = column.EditTemplate as DataTemplateSelector;
			if(selector != null) {
				return selector.SelectTemplate(cellData, dataGridView);
			}
			else {
				return column.EditTemplate;
			}
		}
		void IGridColumnVisitor.Visit(TextColumn column) {
			// Single-line text uses a masked editor with the column's mask; otherwise a multiline
			// editor is used.
			if(column.IsSingleLine) {
				result = new DataFormMaskedItem() {
					Mask = column.Mask,
					IsReadOnly = column.IsReadOnly
				};
			}
			else {
				result = new DataFormMultilineItem() {
					IsReadOnly = column.IsReadOnly
				};
			}
		}
		void IGridColumnVisitor.Visit(TimeColumn column) {
			result = new DataFormTimeItem() {
				IsReadOnly = column.IsReadOnly
			};
		}

		CellData GetCellData(string fieldName) {
			// IsValueChanged starts false because the value comes straight from the data source
			// row.
			return new CellData() {
				Index = new CellIndex(rowHandle, fieldName),
				Item = dataSourceRow.DataObject,
				Value = dataSourceRow.GetFieldValue(fieldName),
				IsValueChanged = false
			};
		}
	}

	/// <summary>
	/// Ignores visibleIndex because the edit form shows one row; every call is resolved by field
	/// name on the view model.
	/// </summary>
	class EditFormCellDataProvider : ICellDataProvider {
		EditRowViewModel viewModel;
		public EditFormCellDataProvider(EditRowViewModel viewModel) {
			this.viewModel = viewModel;
		}
		object ICellDataProvider.GetValue(string fieldName, int visibleIndex) {
			return viewModel.Values[fieldName];
		}
		string ICellDataProvider.SetValue(string fieldName, int visibleIndex, object value) {
			return viewModel.SetValue(fieldName, value);
		}
		string ICellDataProvider.GetError(string fieldName, int visibleIndex) {
			return viewModel.GetError(fieldName);
		}
	}
}
