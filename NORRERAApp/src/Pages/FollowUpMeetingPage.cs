/*
 * Shows one follow-up meeting as a column of caption and value pairs. The constructor starts
 * GetMeetingService without awaiting it, then calls InitializeComponents, which builds the bound
 * labels into layout. The fetch shows a loading view. On success it sets the meeting as
 * BindingContext so every bound label fills in, and it then wraps layout in a ScrollView. On a
 * failed fetch the page alerts and pops itself, and leaving the page cancels the shared REST
 * factory's requests.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Garledor.UI.Pages;
using NORRERA.App.Models;
using NORRERA.App.Services;
using Garledor.Core.Services;
using Newtonsoft.Json;
using NORRERA.App.Helpers;
using NORRERA.Config;

namespace NORRERA.App.Pages
{
	public class FollowUpMeetingPage : ContentPage
	{
		/// <summary>
		/// Holds the fetched meeting; it stays null unless the fetch returns OK.
		/// </summary>
		public Meeting Model;
		/// <summary>
		/// Built by InitializeComponents and shown by GetMeetingService only after its fetch has
		/// finished.
		/// </summary>
		StackLayout layout;

		public FollowUpMeetingPage(string meetingId)
		{
			Title = AppResources.FollowUpMeetings;
			// Not awaited: the call runs up to its first await, which shows the loading view, and
			// the constructor then goes on to build layout, which the rest of the method reads
			// after the response.
			GetMeetingService(meetingId).ConfigureAwait(false);
			InitializeComponents();
		}

		public async Task GetMeetingService(string id)
		{
			Content = new LoadingContentView();
			var result = await Garledor.Core.Services.RestService<EspacioService, Attendance>.Instance.GetSingleMeeting(Settings.StudentID, id);

			// A null result also takes the else branch, since result?.Status is then null.
			if (result?.Status == System.Net.HttpStatusCode.OK)
			{
				Model = result.Model;
				// Setting the binding context fills every value label bound in
				// InitializeComponents at once.
				BindingContext = Model;
			}
			else
			{
				// The server's message, or the generic error when the call failed or its body
				// holds none.
				await DisplayAlert(AppConfig.ApplicationName, result.ErrorMessage(), AppResources.Close);
				await Navigation.PopAsync();
			}

			// Reached after either branch, so the loading view is replaced even when the page has
			// popped itself.
			Content = new ScrollView() { Content = layout };
		}

		protected override void OnDisappearing()
		{
			// Cancels the factory's outstanding requests, so a fetch still running when the page
			// is left is stopped.
			RestService<EspacioService, Attendance>.Factory.CancelRequests();
			base.OnDisappearing();
		}

		void InitializeComponents()
		{
			// Seven caption-over-value pairs follow, each followed by a one-unit grey rule:
			// teacher, attendee, reason, then the teacher, parent and student comments, then
			// agreements.
			layout = new StackLayout() { BackgroundColor = Color.White, Padding = new Thickness(25, 20), Spacing = 10 };

			var LblTeacher = GetLabel(AppResources.AppointmentWith);
			var LblNameTeacher = GetLabel();
			// Value labels carry no text of their own; each binds to a property of the meeting set
			// as BindingContext, here Responsible.
			LblNameTeacher.SetBinding(Label.TextProperty, new Binding("Responsible"));
			layout.Children.Add(GetLayout(LblTeacher, LblNameTeacher));
			layout.Children.Add(new BoxView() { BackgroundColor = Color.Gray.AddLuminosity(0.3), HeightRequest = 1 });

			var LblAttended = GetLabel(AppResources.Attended);
			var LblAssisted = GetLabel();
			LblAssisted.SetBinding(Label.TextProperty, new Binding("Attendant"));
			layout.Children.Add(GetLayout(LblAttended, LblAssisted));
			layout.Children.Add(new BoxView() { BackgroundColor = Color.Gray.AddLuminosity(0.3), HeightRequest = 1 });

			var LblReason = GetLabel(AppResources.Reason);
			var LblReasonText = GetLabel();
			// The string overload binds the path just as new Binding("Reason") would.
			LblReasonText.SetBinding(Label.TextProperty, "Reason");
			layout.Children.Add(GetLayout(LblReason, LblReasonText));
			layout.Children.Add(new BoxView() { BackgroundColor = Color.Gray.AddLuminosity(0.3), HeightRequest = 1 });

			var LblProfessorComment = GetLabel(AppResources.TeacherComment);
			var LblCommentTeacher = GetLabel();
			LblCommentTeacher.SetBinding(Label.TextProperty, new Binding("TeacherComment"));
			layout.Children.Add(GetLayout(LblProfessorComment, LblCommentTeacher));
			layout.Children.Add(new BoxView() { BackgroundColor = Color.Gray.AddLuminosity(0.3), HeightRequest = 1 });

			var LblParentComment = GetLabel(AppResources.ParentComment);
			var LblCommentParent = GetLabel();
			LblCommentParent.SetBinding(Label.TextProperty, new Binding("ParentComment"));
			layout.Children.Add(GetLayout(LblParentComment, LblCommentParent));
			layout.Children.Add(new BoxView() { BackgroundColor = Color.Gray.AddLuminosity(0.3), HeightRequest = 1 });

			var LblComment = GetLabel(AppResources.StudentComment);
			var LblTextComment = GetLabel();
			LblTextComment.SetBinding(Label.TextProperty, new Binding("StudentComment"));
			layout.Children.Add(GetLayout(LblComment, LblTextComment));
			layout.Children.Add(new BoxView() { BackgroundColor = Color.Gray.AddLuminosity(0.3), HeightRequest = 1 });

			var LblAgreement = GetLabel(AppResources.Agreements);
			var LblAgreementText = GetLabel();
			LblAgreementText.SetBinding(Label.TextProperty, "Agreement");
			layout.Children.Add(GetLayout(LblAgreement, LblAgreementText));
			layout.Children.Add(new BoxView() { BackgroundColor = Color.Gray.AddLuminosity(0.3), HeightRequest = 1 });
		}

		/// <summary>
		/// Stacks a caption directly above its value with no spacing, indented ten units on each
		/// side.
		/// </summary>
		StackLayout GetLayout(Label Key, Label Value)
		{
			var layout = new StackLayout() { Padding = new Thickness(10, 0), Spacing = 0 };
			layout.Children.Add(Key);
			layout.Children.Add(Value);
			return layout;
		}

		/// <summary>
		/// Empty text marks a value label, which is grey and regular weight, while any text marks a
		/// caption, which is black and bold. For example, GetLabel(AppResources.Reason) gives a
		/// bold caption, and GetLabel() gives the grey label that a binding fills in later.
		/// </summary>
		Label GetLabel(string text = "")
		{
			return new Label()
			{
				TextColor = string.IsNullOrEmpty(text) ? Color.Gray : Color.Black,
				FontAttributes = string.IsNullOrEmpty(text) ? FontAttributes.None : FontAttributes.Bold,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				Text = text
			};
		}
	}
}
