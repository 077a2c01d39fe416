// Stand-in for the vendor's editors (DevExpress.XamarinForms.Editors): the auto-complete editor
// that edit form items hold, and the option and event types that grid columns hand on to data form
// items. Drawing the editors and the calendar is the native renderer's part and is not rebuilt.
using System;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors {
    public enum AutoCompleteEditTextChangeReason {
        UserInput
    }
    public enum LoadingProgressMode {
        Auto,
        Manual
    }
    public enum IconVisibility {
        Auto,
        Always,
        Never
    }
    public enum CalendarViewType {
        Day,
        Month,
        Year
    }
    public abstract class ItemsSourceProviderBase {
    }

    public class AutoCompleteEditTextChangedEventArgs : EventArgs {
        public AutoCompleteEditTextChangedEventArgs(AutoCompleteEditTextChangeReason reason) {
            Reason = reason;
        }
        public AutoCompleteEditTextChangeReason Reason { get; }
    }
    public class CalendarCellStyleEventArgs : EventArgs {
        public DateTime Date { get; set; }
        public Color TextColor { get; set; }
        public Color BackgroundColor { get; set; }
    }
    public class DisableDateEventArgs : EventArgs {
        public DateTime Date { get; set; }
        public bool IsDisabled { get; set; }
    }

    /// <summary>
    /// Every text set here counts as typed by the user.
    /// </summary>
    public class AutoCompleteEdit : View {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(AutoCompleteEdit), null,
            propertyChanged: (bindable, oldValue, newValue) => ((AutoCompleteEdit)bindable).TextChanged?.Invoke(bindable, new AutoCompleteEditTextChangedEventArgs(AutoCompleteEditTextChangeReason.UserInput)));
        public string Text {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public event EventHandler<AutoCompleteEditTextChangedEventArgs> TextChanged;
    }
}
