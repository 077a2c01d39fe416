// Stand-in for the vendor's data form items (DevExpress.XamarinForms.DataForm): one per editor
// kind, holding the field, caption, value and the editor options a grid column hands on.
using System;
using System.Collections;
using DevExpress.XamarinForms.Editors;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataForm {
    public abstract class DataFormItem : BindableObject {
        public static readonly BindableProperty EditorValueProperty = BindableProperty.Create(nameof(EditorValue), typeof(object), typeof(DataFormItem), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((DataFormItem)bindable).OnEditorValueChanged());
        public object EditorValue {
            get { return GetValue(EditorValueProperty); }
            set { SetValue(EditorValueProperty, value); }
        }
        public string FieldName { get; set; }
        public string LabelText { get; set; }
        public bool IsReadOnly { get; set; }
        public string ErrorText { get; internal set; }
        internal DataFormView Owner { get; set; }
        protected virtual void OnEditorValueChanged() {
            Owner?.OnItemValueChanged(this);
        }
    }

    public class DataFormAutoCompleteItem : DataFormItem {
        public DataFormAutoCompleteItem() {
            var editor = new AutoCompleteEdit();
            editor.TextChanged += (s, e) => EditorValue = editor.Text;
            InnerEditor = editor;
        }
        public View InnerEditor { get; }
        public string DisplayMember { get; set; }
        public string NoSuggestionsText { get; set; }
        public LoadingProgressMode LoadingProgressMode { get; set; }
        public ItemsSourceProviderBase ItemsSourceProvider { get; set; }
        public IconVisibility SubmitIconVisibility { get; set; }
    }
    public class DataFormCheckBoxItem : DataFormItem {
        public bool AllowIndeterminateInput { get; set; }
    }
    /// <summary>
    /// The choices come from the form's picker source provider by field name.
    /// </summary>
    public class DataFormComboBoxItem : DataFormItem {
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public IEnumerable ItemsSource { get { return Owner?.PickerSourceProvider?.GetSource(FieldName); } }
    }
    public class DataFormDateItem : DataFormItem {
        public bool UseNativePicker { get; set; }
        public CalendarViewType PickerActiveViewType { get; set; }
        public DateTime PickerDisplayDate { get; set; }
        public DayOfWeek PickerFirstDayOfWeek { get; set; }
        public bool PickerShowTrailingDays { get; set; }
        public event EventHandler<CalendarCellStyleEventArgs> PickerCustomDayCellStyle;
        public event EventHandler<CalendarCellStyleEventArgs> PickerCustomDayOfWeekCellStyle;
        public event EventHandler<CalendarCellStyleEventArgs> PickerCustomMonthCellStyle;
        public event EventHandler<CalendarCellStyleEventArgs> PickerCustomYearCellStyle;
        public event EventHandler<DisableDateEventArgs> PickerDisableDate;
    }
    public class DataFormCustomItem : DataFormItem {
        public View EditorView { get; set; }
    }
    public class DataFormNumericItem : DataFormItem {
    }
    public class DataFormMultilineItem : DataFormItem {
    }
    public class DataFormMaskedItem : DataFormItem {
        public string Mask { get; set; }
    }
    public class DataFormTimeItem : DataFormItem {
    }
}
