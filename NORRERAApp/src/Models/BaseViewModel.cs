/*
 * Base for view models: setting Title or IsBusy raises PropertyChanged every time, even when the
 * new value equals the old one.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NORRERA.App.Models
{
	public class BaseViewModel : INotifyPropertyChanged
	{
		string title;

		public string Title
		{
			get { return title; }
			set { title = value; RaisePropertyChanged(); }
		}

		bool isBusy;

		public bool IsBusy
		{
			get { return isBusy; }
			set { isBusy = value; RaisePropertyChanged(); }
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// CallerMemberName fills in the calling property's name; when nothing is subscribed, no
		/// event is raised.
		/// </summary>
		protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
