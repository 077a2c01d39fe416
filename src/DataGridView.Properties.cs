/*
 * Registers the bindable properties of the grid view with the BindingUtils.Instance factory: each
 * static field passes a getter lambda that names the property, a default value and
 * BindingMode.OneWay, and many pass a static handler of the class that the factory receives with
 * each registration. Several properties share one handler, so a change to any of them goes through
 * the same method. IsEditing, EditColumn and ActualFilterString are built as read-only properties
 * from private BindablePropertyKey fields. Their public BindableProperty fields read those keys
 * during static initialization, so the declaration order of these fields matters.
 */
using System.Windows.Input;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Serializing.Helpers;
using DevExpress.XamarinForms.Core;
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.DataGrid.Internal;
using Xamarin.Forms;
namespace DevExpress.XamarinForms.DataGrid {
    public partial class DataGridView : View, ICustomCellTextProvider, IGridDataProvider, ICellDataProvider, IXtraSerializableLayoutEx, IXtraSupportDeserializeCollection, IStyledElement {
        /// <summary>
        /// ItemsSource is typed as object with a null default, so any value can be bound and no
        /// type check happens at registration. Every property in this class uses OneWay as its
        /// default mode. A XAML binding therefore never writes a grid-side change back to the
        /// source unless the binding itself sets Mode=TwoWay.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, object>(o => o.ItemsSource, null, BindingMode.OneWay, null, OnItemsSourceChanged, null, null, null);
        public static readonly BindableProperty ReduceHeightToContentProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.ReduceHeightToContent, false, BindingMode.OneWay, null, OnReduceHeightToContentChanged, null, null, null);
        /// <summary>
        /// RowHeight defaults to -1, a negative value that cannot be confused with any zero or
        /// positive height a caller sets. The other size properties in this class (GroupRowHeight,
        /// ColumnHeaderHeight, AutoFilterRowHeight, TotalSummaryHeight, FixedColumnSeparatorWidth
        /// and VerticalLineThickness) use the same -1 default.
        /// </summary>
        public static readonly BindableProperty RowHeightProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.RowHeight, -1, BindingMode.OneWay, null, OnRowHeightChanged, null, null, null);
        /// <summary>
        /// GroupRowHeight is registered with the same OnRowHeightChanged handler as RowHeight, so
        /// that handler runs for both properties. It must cope with either property being the one
        /// that changed.
        /// </summary>
        public static readonly BindableProperty GroupRowHeightProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.GroupRowHeight, -1, BindingMode.OneWay, null, OnRowHeightChanged, null, null, null);
        public static readonly BindableProperty SortModeProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, GridSortMode>(o => o.SortMode, GridSortMode.Single, BindingMode.OneWay, null, OnSortModeChanged, null, null, null);
        public static readonly BindableProperty AllowCascadeUpdateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowCascadeUpdate, true, BindingMode.OneWay, null, OnAllowCascadeUpdateChanged, null, null, null);
        /// <summary>
        /// AllowCascadeTreeCreation passes null where AllowCascadeUpdate passes a handler, so no
        /// callback is registered here for a change to it. A new value takes effect only where
        /// other code reads the property.
        /// </summary>
        public static readonly BindableProperty AllowCascadeTreeCreationProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowCascadeTreeCreation, false, BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty AllowVirtualHorizontalScrollingProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowVirtualHorizontalScrolling, false, BindingMode.OneWay, null, OnAllowVirtualHorizontalScrollingChanged, null, null, null);
        public static readonly BindableProperty AutoGenerateColumnsModeProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, AutoGenerateColumnsMode>(o => o.AutoGenerateColumnsMode, AutoGenerateColumnsMode.Auto, BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty IsReadOnlyProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsReadOnly, false, BindingMode.OneWay, null, OnReadOnlyChanged, null, null, null);
        /// <summary>
        /// The selection can be set through two properties, SelectedRowHandle (default 0) and
        /// SelectedItem (default null), and each has its own handler. Handle 0 is the default, not
        /// a value derived from the items, so it is already set before any ItemsSource is bound.
        /// </summary>
        public static readonly BindableProperty SelectedRowHandleProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, int>(o => o.SelectedRowHandle, 0, BindingMode.OneWay, null, OnSelectedRowHandleChanged, null, null, null);
        public static readonly BindableProperty SelectedItemProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, object>(o => o.SelectedItem, null, BindingMode.OneWay, null, OnSelectedItemChanged, null, null, null);
        public static readonly BindableProperty ColumnHeaderHeightProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.ColumnHeaderHeight, -1, BindingMode.OneWay, null, OnColumnHeaderHeightChanged, null, null, null);
        public static readonly BindableProperty IsColumnHeaderVisibleProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsColumnHeaderVisible, true, BindingMode.OneWay, null, OnIsColumnHeaderVisibleChanged, null, null, null);
        public static readonly BindableProperty ShowGroupedColumnsProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.ShowGroupedColumns, false, BindingMode.OneWay, null, OnShowGroupedColumnsChanged, null, null, null);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsPullToRefreshEnabled, false, BindingMode.OneWay, null, OnIsPullToRefreshEnabledChanged, null, null, null);
        /// <summary>
        /// PullToRefreshCommand and LoadMoreCommand default to null and each has a change handler.
        /// Their matching IsPullToRefreshEnabled and IsLoadMoreEnabled flags are separate
        /// properties with their own handlers.
        /// </summary>
        public static readonly BindableProperty PullToRefreshCommandProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, ICommand>(o => o.PullToRefreshCommand, null, BindingMode.OneWay, null, OnPullToRefreshCommandChanged, null, null, null);
        public static readonly BindableProperty LoadMoreCommandProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, ICommand>(o => o.LoadMoreCommand, null, BindingMode.OneWay, null, OnLoadMoreCommandChanged, null, null, null);
        public static readonly BindableProperty IsLoadMoreEnabledProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsLoadMoreEnabled, false, BindingMode.OneWay, null, OnIsLoadMoreEnabledChanged, null, null, null);
        public static readonly BindableProperty IsRefreshingProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsRefreshing, false, BindingMode.OneWay, null, OnIsRefreshingChanged, null, null, null);
        public static readonly BindableProperty IsUpdateLockedProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsUpdateLocked, false, BindingMode.OneWay, null, OnIsUpdateLockedChanged, null, null, null);
        /// <summary>
        /// AllowSort, AllowGroupCollapse, RowTapCommand, EditorShowMode, FullSwipeMode and
        /// SwipeItemTemplate have no change handler registered. They take effect only when other
        /// code reads them.
        /// </summary>
        public static readonly BindableProperty AllowSortProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowSort, true, BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty AllowGroupCollapseProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowGroupCollapse, true, BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty RowTapCommandProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, ICommand>(o => o.RowTapCommand, null, BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty SelectionModeProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, SelectionMode>(o => o.SelectionMode, SelectionMode.Single, BindingMode.OneWay, null, OnSelectionModeChanged, null, null, null);
        public static readonly BindableProperty EditorShowModeProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, EditorShowMode>(o => o.EditorShowMode, EditorShowMode.Never, BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty GroupRowTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.GroupRowTemplate, null, BindingMode.OneWay, null, OnGroupRowTemplateChanged, null, null, null);
        public static readonly BindableProperty ColumnHeaderContentTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.ColumnHeaderContentTemplate, null, BindingMode.OneWay, null, OnColumnHeaderContentTemplateChanged, null, null, null);
        public static readonly BindableProperty FullSwipeModeProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, FullSwipeMode>(o => o.FullSwipeMode, FullSwipeMode.Both, BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty TotalSummaryTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.TotalSummaryTemplate, null, BindingMode.OneWay, null, OnTotalSummaryTemplateChanged, null, null, null);
        public static readonly BindableProperty GroupCaptionTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.GroupCaptionTemplate, null, BindingMode.OneWay, null, OnGroupCaptionTemplateChanged, null, null, null);
        public static readonly BindableProperty SwipeItemTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.SwipeItemTemplate, null, BindingMode.OneWay, null, null, null, null, null);
        /// <summary>
        /// Both scroll bar visibility properties share OnScrollBarVisibilityChanged and default to
        /// true.
        /// </summary>
        public static readonly BindableProperty IsVerticalScrollBarVisibleProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsVerticalScrollBarVisible, true, BindingMode.OneWay, null, OnScrollBarVisibilityChanged, null, null, null);
        public static readonly BindableProperty IsHorizontalScrollBarVisibleProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.IsHorizontalScrollBarVisible, true, BindingMode.OneWay, null, OnScrollBarVisibilityChanged, null, null, null);
        /// <summary>
        /// The key is private, so only code inside this class can set IsEditing, by calling
        /// SetValue with the key. Outside callers can read the property or bind to it but cannot
        /// assign it. The key must be declared above IsEditingProperty: static fields initialize in
        /// textual order, and reading the key before it is set would store null in the public
        /// field.
        /// </summary>
        static readonly BindablePropertyKey IsEditingPropertyKey = BindingUtils.Instance.CreateBindablePropertyReadOnly<DataGridView, bool>(o => o.IsEditing, false, BindingMode.OneWay, null, null, null);
        /// <summary>
        /// Exposes the key's BindableProperty so that bindings and GetValue can see the read-only
        /// IsEditing value.
        /// </summary>
        public static readonly BindableProperty IsEditingProperty = IsEditingPropertyKey.BindableProperty;
        /// <summary>
        /// Works like the IsEditing pair: the private key controls writes to EditColumn, it
        /// defaults to null, and the key must stay above the public field that reads it.
        /// </summary>
        static readonly BindablePropertyKey EditColumnPropertyKey = BindingUtils.Instance.CreateBindablePropertyReadOnly<DataGridView, GridColumn>(o => o.EditColumn, null, BindingMode.OneWay, null, null, null);
        public static readonly BindableProperty EditColumnProperty = EditColumnPropertyKey.BindableProperty;
        /// <summary>
        /// AllowInitiallySelectedRow defaults to true and has no change handler registered here.
        /// </summary>
        public static readonly BindableProperty AllowInitiallySelectedRowProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowInitiallySelectedRow, true, BindingMode.OneWay, null, null, null, null, null);
        /// <summary>
        /// These three fields have no access modifier, so they are private static. Code outside the
        /// class can reach these properties only through their CLR accessors, not through a
        /// BindableProperty field. All three default to true with no change handler.
        /// </summary>
        static readonly BindableProperty AllowDeleteRowsProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowDeleteRows, true, BindingMode.OneWay, null, null, null, null, null);
        static readonly BindableProperty AllowResizeColumnsProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowResizeColumns, true, BindingMode.OneWay, null, null, null, null, null);
        static readonly BindableProperty AllowGroupProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowGroup, true, BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty AdvancedColumnLayoutProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, AdvancedColumnLayout>(o => o.AdvancedColumnLayout, null, BindingMode.OneWay, null, OnAdvancedColumnLayoutChanged, null, null, null);
        public static readonly BindableProperty GroupsInitiallyExpandedProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.GroupsInitiallyExpanded, true, BindingMode.OneWay, null, OnGroupsInitiallyExpandedPropertyChanged, null, null, null);
        /// <summary>
        /// AllowDragDropRows and AllowDragDropSortedRows are separate flags, both false by default,
        /// and neither registers a handler.
        /// </summary>
        public static readonly BindableProperty AllowDragDropRowsProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowDragDropRows, false, BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty AllowDragDropSortedRowsProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.AllowDragDropSortedRows, false, BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty RowDragPreviewTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.RowDragPreviewTemplate, null, BindingMode.OneWay, null, null, null, null, null);
        /// <summary>
        /// Marked internal, so the drop preview template property is visible only inside the
        /// assembly, unlike the public drag preview template above.
        /// </summary>
        internal static readonly BindableProperty RowDropPreviewTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.RowDropPreviewTemplate, null, BindingMode.OneWay, null, null, null, null, null);
        static readonly BindablePropertyKey ActualFilterStringPropertyKey = BindingUtils.Instance.CreateBindablePropertyReadOnly<DataGridView, string>(o => o.ActualFilterString, string.Empty, BindingMode.OneWay, null, null, null);
        /// <summary>
        /// FilterString defaults to string.Empty, so code that reads the default value gets an
        /// empty string rather than null.
        /// </summary>
        public static readonly BindableProperty FilterStringProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, string>(o => o.FilterString, string.Empty, BindingMode.OneWay, null, OnFilterStringChanged, null, null, null);
        public static readonly BindableProperty ActualFilterStringProperty = ActualFilterStringPropertyKey.BindableProperty;
        public static readonly BindableProperty AutoFilterRowHeightProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.AutoFilterRowHeight, -1, BindingMode.OneWay, null, OnAutoFilterRowHeightChanged, null, null, null);
        public static readonly BindableProperty ShowAutoFilterRowProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.ShowAutoFilterRow, false, BindingMode.OneWay, null, OnShowAutoFilterRowChanged, null, null, null);
        public static readonly BindableProperty ShowFilterIconProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, bool>(o => o.ShowFilterIcon, true, BindingMode.OneWay, null, OnShowFilterIconChanged, null, null, null);
        /// <summary>
        /// RestoreCollectionsMode defaults to Reset and registers no handler.
        /// </summary>
        public static readonly BindableProperty RestoreCollectionsModeProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, RestoreCollectionsMode>(o => o.RestoreCollectionsMode, RestoreCollectionsMode.Reset, BindingMode.OneWay, null, null, null, null, null);
        /// <summary>
        /// Builds a format string of the form "&lt;namespace of GridColumn&gt;.{0}, &lt;assembly
        /// name&gt;", the assembly-qualified type name form that Type.GetType accepts. The {0} must
        /// be filled with string.Format before use. For example, formatting it with "X" gives
        /// "&lt;namespace&gt;.X, &lt;assembly&gt;".
        /// </summary>
        static readonly string ColumnTypeQualifiedName = typeof(GridColumn).Namespace + ".{0}, " + typeof(GridColumn).Assembly.GetName().Name;
        public static readonly BindableProperty ColumnHeaderStyleProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, ColumnHeaderStyle>(o => o.ColumnHeaderStyle, null, BindingMode.OneWay, null, OnCustomStyleObjectChanged, null, null, null);
        public static readonly BindableProperty CellStyleProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, CellStyle>(o => o.CellStyle, null, BindingMode.OneWay, null, OnCustomStyleObjectChanged, null, null, null);
        public static readonly BindableProperty TotalSummaryStyleProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, TotalSummaryStyle>(o => o.TotalSummaryStyle, null, BindingMode.OneWay, null, OnCustomStyleObjectChanged, null, null, null);
        public static readonly BindableProperty GroupRowStyleProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, GroupRowStyle>(o => o.GroupRowStyle, null, BindingMode.OneWay, null, OnCustomStyleObjectChanged, null, null, null);
        public static readonly BindableProperty SwipeItemStyleProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, SwipeItemStyle>(o => o.SwipeItemStyle, null, BindingMode.OneWay, null, OnCustomSwipeItemStyleObjectChanged, null, null, null);
        /// <summary>
        /// The properties on these lines share OnGridStylePropertyChanged:
        /// FixedColumnSeparatorWidth, BorderThickness, BorderColor, VerticalLineThickness,
        /// IndicatorColor and RowDragPreviewShadowColor. Their defaults mix two kinds of values:
        /// the sizes use -1 or Thickness(0), and the colors use DXColor.Default.
        /// </summary>
        public static readonly BindableProperty FixedColumnSeparatorWidthProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.FixedColumnSeparatorWidth, -1, BindingMode.OneWay, null, OnGridStylePropertyChanged, null, null, null);
        /// <summary>
        /// BorderThickness defaults to a zero Thickness on all four sides rather than -1, because
        /// Thickness is a struct with no negative default here.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, Thickness>(o => o.BorderThickness, new Thickness(0), BindingMode.OneWay, null, OnGridStylePropertyChanged, null, null, null);
        public static readonly BindableProperty BorderColorProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, Color>(o => o.BorderColor, DXColor.Default, BindingMode.OneWay, null, OnGridStylePropertyChanged, null, null, null);
        public static readonly BindableProperty VerticalLineThicknessProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.VerticalLineThickness, -1, BindingMode.OneWay, null, OnGridStylePropertyChanged, null, null, null);
        public static readonly BindableProperty IndicatorColorProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, Color>(o => o.IndicatorColor, DXColor.Default, BindingMode.OneWay, null, OnGridStylePropertyChanged, null, null, null);
        public static readonly BindableProperty RowDragPreviewShadowColorProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, Color>(o => o.RowDragPreviewShadowColor, DXColor.Default, BindingMode.OneWay, null, OnGridStylePropertyChanged, null, null, null);
        public static readonly BindableProperty TotalSummaryHeightProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, double>(o => o.TotalSummaryHeight, -1, BindingMode.OneWay, null, OnTotalSummaryHeightChanged, null, null, null);
        /// <summary>
        /// default(VisibilityState) is the enum member whose value is 0, so reordering that enum's
        /// members would change this default.
        /// </summary>
        public static readonly BindableProperty TotalSummaryVisibilityProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, VisibilityState>(o => o.TotalSummaryVisibility, default(VisibilityState), BindingMode.OneWay, null, OnTotalSummaryVisibilityChanged, null, null, null);
        /// <summary>
        /// GroupSummaryTemplate has its own handler, apart from the one for TotalSummaryTemplate
        /// and the one for GroupCaptionTemplate.
        /// </summary>
        public static readonly BindableProperty GroupSummaryTemplateProperty = BindingUtils.Instance.CreateBindableProperty<DataGridView, DataTemplate>(o => o.GroupSummaryTemplate, null, BindingMode.OneWay, null, OnGroupSummaryTemplateChanged, null, null, null);
    }
}
