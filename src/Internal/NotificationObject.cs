/*
 * Base for objects that raise PropertyChanged; the caller's member name fills propertyName when no
 * name is passed.
 */
using System.ComponentModel;

namespace DevExpress.XamarinForms.DataGrid.Internal {
	public class NotificationObject : INotifyPropertyChanged {
		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) {
			if (PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
