/*
 * Declares one Visit overload for each of ten grid column types, so an implementation handles each
 * type in its own method, picked at compile time by the argument's type.
 */
namespace DevExpress.XamarinForms.DataGrid.Model {
    public interface IGridColumnVisitor {
        void Visit(AutoCompleteColumn column);
        void Visit(CheckBoxColumn column);
        void Visit(ComboBoxColumn column);
        void Visit(DateColumn column);
        void Visit(ImageColumn column);
        void Visit(NumberColumn column);
        void Visit(PickerColumn column);
        void Visit(TemplateColumn column);
        void Visit(TextColumn column);
        void Visit(TimeColumn column);
    }
}
