/*
 * Declares the option sets for grid sorting, column generation, editor showing, full swipes,
 * collection restore and visibility, plus an empty AdvancedColumnLayout class.
 */
namespace DevExpress.XamarinForms.DataGrid {
    public enum GridSortMode {
        Single
    }
    public enum AutoGenerateColumnsMode {
        Auto,
        None
    }
    public enum EditorShowMode {
        Never,
        Tap
    }
    public enum FullSwipeMode {
        None,
        Start,
        End,
        Both
    }
    public enum RestoreCollectionsMode {
        Reset
    }
    public enum VisibilityState {
        Default,
        Always,
        Never
    }
    public class AdvancedColumnLayout {
    }
}
