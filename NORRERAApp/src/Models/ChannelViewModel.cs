/*
 * Adds channel and student names to BaseViewModel; each setter raises PropertyChanged under its
 * own name, even when unchanged.
 */
namespace NORRERA.App.Models
{
    public class ChannelViewModel : BaseViewModel
    {
		string channelName;
		public string ChannelName
		{
			get { return channelName; }
			set { channelName = value; RaisePropertyChanged(); }
		}

		string studentName;
		public string StudentName
		{
			get { return studentName; }
			set { studentName = value; RaisePropertyChanged(); }
		}
    }
}
