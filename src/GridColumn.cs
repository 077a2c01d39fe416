/*
 * Defines the column model. An abstract GridColumn holds field, caption, format, read-only, sort
 * and group settings; there is one subclass per editor kind, a collection with lookup by field
 * name, and a total-summary descriptor. Each subclass's Accept calls the visitor overload for its
 * own type, so per-kind code dispatches without type tests. ActualCaption, ActualIsReadOnly and
 * ActualSortMode resolve defaults when read, partly from the owning grid held in Grid. Only the
 * sort and group setters notify listeners; every other property is plain and raises nothing.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Data;
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.DataGrid.Internal;
using DevExpress.XamarinForms.DataGrid.Model;
using DevExpress.XamarinForms.Editors;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid {
    /// <summary>
    /// A column shows one field of the rows. Changes of its sort and group settings are raised
    /// through PropertyChanged for the grid's sorting manager.
    /// </summary>
    public abstract class GridColumn : NotificationObject, IFieldValueVisitor {
        ColumnSortOrder sortOrder;
        /// <summary>
        /// Starts at -1 rather than 0.
        /// </summary>
        int sortIndex = -1;
        bool isGrouped;
        ColumnGroupInterval groupInterval;

        public string FieldName { get; set; }
        public string Caption { get; set; }
        /// <summary>
        /// An empty Caption counts as missing, the same as null.
        /// </summary>
        public string ActualCaption { get { return string.IsNullOrEmpty(Caption) ? FieldName : Caption; } }
        public string EditFormCaption { get; set; }
        public string DisplayFormat { get; set; }
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// Until Grid is set, only the column's own flag counts; afterwards a read-only grid makes
        /// every column read-only.
        /// </summary>
        public bool ActualIsReadOnly { get { return IsReadOnly || (Grid != null && Grid.IsReadOnly); } }
        public bool IsUnbound { get; set; }
        public ColumnSortMode SortMode { get; set; }
        /// <summary>
        /// Default resolves to Value; any other mode is returned as set.
        /// </summary>
        public ColumnSortMode ActualSortMode { get { return SortMode == ColumnSortMode.Default ? ColumnSortMode.Value : SortMode; } }
        public ColumnSortOrder SortOrder {
            get { return sortOrder; }
            // Raises PropertyChanged on every assignment, even when the value is unchanged. The
            // other three notifying setters behave the same way.
            set {
                sortOrder = value;
                OnPropertyChanged();
            }
        }
        public int SortIndex {
            get { return sortIndex; }
            set {
                sortIndex = value;
                OnPropertyChanged();
            }
        }
        public bool IsGrouped {
            get { return isGrouped; }
            set {
                isGrouped = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Only DateTime values are grouped by an interval; other values group by value.
        /// </summary>
        public ColumnGroupInterval GroupInterval {
            get { return groupInterval; }
            set {
                groupInterval = value;
                OnPropertyChanged();
            }
        }
        internal DataGridView Grid { get; set; }
        /// <summary>
        /// Builds a new descriptor on each read from the current field, order and interval, and
        /// passes the column itself as the third argument.
        /// </summary>
        internal SortDescriptor<IDataSourceRow> SortComparer {
            get { return new SortDescriptor<IDataSourceRow>(FieldName, SortOrder, this) { GroupInterval = GroupInterval }; }
        }
        /// <summary>
        /// Each override passes this, so overload resolution picks the visitor method for the
        /// subclass's own type. PickerColumn overrides it again so that it does not reach
        /// ComboBoxColumn's overload.
        /// </summary>
        public abstract void Accept(IGridColumnVisitor visitor);
        /// <summary>
        /// Reads the row's value for FieldName and formats it with DisplayFormat. For example,
        /// "{0:N2} kg" with 3.5 gives "3.50 kg" in a culture using a dot, and a null value gives an
        /// empty text.
        /// </summary>
        public string GetFormattedFieldValue(IDataSourceRow row) {
            return DisplayTextHelper.Instance.GetDisplayText(DisplayFormat, row.GetFieldValue(FieldName));
        }
    }

    public class AutoCompleteColumn : GridColumn {
        public string DisplayMember { get; set; }
        public string NoSuggestionsText { get; set; }
        public LoadingProgressMode LoadingProgressMode { get; set; }
        public ItemsSourceProviderBase ItemsSourceProvider { get; set; }
        public IconVisibility SubmitIconVisibility { get; set; }
        public event EventHandler<AutoCompleteEditTextChangedEventArgs> TextChanged;
        /// <summary>
        /// The editor, not the column, is raised as the event's sender.
        /// </summary>
        internal void RaiseTextChanged(AutoCompleteEdit editor, AutoCompleteEditTextChangeReason reason) {
            TextChanged?.Invoke(editor, new AutoCompleteEditTextChangedEventArgs(reason));
        }
        public override void Accept(IGridColumnVisitor visitor) { visitor.Visit(this); }
    }
    public class CheckBoxColumn : GridColumn {
        public bool AllowIndeterminateInput { get; set; }
        public override void Accept(IGridColumnVisitor visitor) { visitor.Visit(this); }
    }
    /// <summary>
    /// Without an ItemsSource the choices are the distinct values the column holds.
    /// </summary>
    public class ComboBoxColumn : GridColumn {
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public IEnumerable ItemsSource { get; set; }
        /// <summary>
        /// Gives null when there is no ItemsSource and no grid is attached yet. Distinct values are
        /// requested again on every read.
        /// </summary>
        public IEnumerable ActualValues { get { return ItemsSource ?? Grid?.GetDistinctValues(FieldName); } }
        public override void Accept(IGridColumnVisitor visitor) { visitor.Visit(this); }
    }
    public class PickerColumn : ComboBoxColumn {
        public override void Accept(IGridColumnVisitor visitor) { visitor.Visit(this); }
    }
    public class DateColumn : GridColumn {
        public bool UseNativePicker { get; set; }
        public CalendarViewType PickerActiveViewType { get; set; }
        /// <summary>
        /// Takes today's date when the column is constructed.
        /// </summary>
        public DateTime PickerDisplayDate { get; set; } = DateTime.Today;
        public DayOfWeek PickerFirstDayOfWeek { get; set; }
        public bool PickerShowTrailingDays { get; set; } = true;
        public event EventHandler<CalendarCellStyleEventArgs> PickerCustomDayCellStyle;
        public event EventHandler<CalendarCellStyleEventArgs> PickerCustomDayOfWeekCellStyle;
        public event EventHandler<CalendarCellStyleEventArgs> PickerCustomMonthCellStyle;
        public event EventHandler<CalendarCellStyleEventArgs> PickerCustomYearCellStyle;
        public event EventHandler<DisableDateEventArgs> PickerDisableDate;
        /// <summary>
        /// These members forward the picker's events with the original sender kept.
        /// </summary>
        internal void OnPickerCustomDayCellStyle(object sender, CalendarCellStyleEventArgs e) { PickerCustomDayCellStyle?.Invoke(sender, e); }
        internal void OnPickerCustomDayOfWeekCellStyle(object sender, CalendarCellStyleEventArgs e) { PickerCustomDayOfWeekCellStyle?.Invoke(sender, e); }
        internal void OnPickerCustomMonthCellStyle(object sender, CalendarCellStyleEventArgs e) { PickerCustomMonthCellStyle?.Invoke(sender, e); }
        internal void OnPickerCustomYearCellStyle(object sender, CalendarCellStyleEventArgs e) { PickerCustomYearCellStyle?.Invoke(sender, e); }
        internal void OnPickerDisableDate(object sender, DisableDateEventArgs e) { PickerDisableDate?.Invoke(sender, e); }
        public override void Accept(IGridColumnVisitor visitor) { visitor.Visit(this); }
    }
    public class ImageColumn : GridColumn {
        public override void Accept(IGridColumnVisitor visitor) { visitor.Visit(this); }
    }
    public class NumberColumn : GridColumn {
        public override void Accept(IGridColumnVisitor visitor) { visitor.Visit(this); }
    }
    public class TemplateColumn : GridColumn {
        public DataTemplate EditTemplate { get; set; }
        public override void Accept(IGridColumnVisitor visitor) { visitor.Visit(this); }
    }
    public class TextColumn : GridColumn {
        /// <summary>
        /// True unless set otherwise.
        /// </summary>
        public bool IsSingleLine { get; set; } = true;
        public string Mask { get; set; }
        public override void Accept(IGridColumnVisitor visitor) { visitor.Visit(this); }
    }
    public class TimeColumn : GridColumn {
        public override void Accept(IGridColumnVisitor visitor) { visitor.Visit(this); }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn> {
        /// <summary>
        /// Null when no column has the field name.
        /// </summary>
        public GridColumn this[string fieldName] {
            // Returns the first match by case-sensitive, ordinal comparison.
            get { return this.FirstOrDefault(c => c.FieldName == fieldName); }
        }
    }

    public class GridColumnSummary {
        public string FieldName { get; set; }
        public DataSummaryType Type { get; set; }
        internal DataGridView Grid { get; set; }
        /// <summary>
        /// Needs Grid to be set, and builds a new summary over the grid's controller on each call.
        /// </summary>
        public DataSummary GetDataSummary() {
            return new DataSummary(Grid.Controller, FieldName, Type);
        }
    }
}
