/*
 * Lists the student's follow-up meetings under a two-heading header and opens one in
 * FollowUpMeetingPage when tapped. The constructor starts LoadData without awaiting it. LoadData
 * shows a retry view when offline and a loading view otherwise, fetches the list, copies it into a
 * fresh collection and puts back mainLayout, which InitializePhoneUI builds. Selecting a row
 * pushes the detail page and then clears the selection. Requests of the shared REST factory are
 * cancelled only once this page is no longer on the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Xamarin.Forms;
using Garledor.UI.Pages;
using Garledor.Core.Services;
using NORRERA.App.Models;
using NORRERA.App.Services;
using NORRERA.App.Helpers;
using Newtonsoft.Json;
using Plugin.Connectivity;
using NORRERA.App.Cells;
using NORRERA.Config;
using Garledor.Core.Models;

namespace NORRERA.App.Pages
{
	public class FollowUpMeetingsPage : BasePage
	{
		ListView listView;
		StackLayout layout;
		StackLayout mainLayout;
		/// <summary>
		/// Replaced on every LoadData call, so a retry never appends to an earlier list.
		/// </summary>
		ObservableCollection<ListMeetingModel> model;

		protected override string ScreenName
		{
			get
			{
				return AppResources.FollowUpMeetings;
			}
		}

		protected override void InitializePhoneUI()
		{
			mainLayout = new StackLayout()
			{
				Padding = new Thickness(20),
			};

			layout = new StackLayout()
			{
				BackgroundColor = Color.FromHex("#F5F5F5"),
				Spacing = 0,
				Padding = new Thickness(20, 0)
			};

			var HeaderLayout = new StackLayout()
			{
				Padding = new Thickness(0, 5),
			};
			// Three equal star columns: the teacher heading spans the first two and the schedule
			// heading takes the third.
			Grid gridHeader = new Grid()
			{
				Padding = new Thickness(10, 0, 25, 0),
				ColumnDefinitions = {
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}
				},
				RowDefinitions = {
					new RowDefinition { Height = GridLength.Auto }
				},
				VerticalOptions = LayoutOptions.FillAndExpand,
			};

			var LblNameTeacher = new Label()
			{
				Text = AppResources.AppointmentWith,
				TextColor = Color.Black,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

			var LblDate = new Label()
			{
				Text = AppResources.Schedule,
				TextColor = Color.Black,
				HorizontalTextAlignment = TextAlignment.Start,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};
			var layoutTimes = new StackLayout();
			var LayoutTeacher = new StackLayout();

			layoutTimes.Children.Add(LblDate);
			LayoutTeacher.Children.Add(LblNameTeacher);
			// Left 0 and right 2 cover columns 0 and 1 in row 0.
			gridHeader.Children.Add(LayoutTeacher, 0, 2, 0, 1);
			gridHeader.Children.Add(layoutTimes, 2, 0);

			var boxview = new BoxView
			{
				BackgroundColor = Color.Gray.AddLuminosity(0.3),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 2
			};
			var layoutBoxview = new StackLayout();
			layoutBoxview.Children.Add(boxview);
			HeaderLayout.Children.Add(gridHeader);
			layout.Children.Add(HeaderLayout);
			layout.Children.Add(layoutBoxview);

			// Each row comes from MeetingCell and may differ in height from the others.
			listView = new ListView()
			{
				BackgroundColor = Color.FromHex("#F5F5F5"),
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			listView.ItemSelected += ListView_ItemSelected;
			listView.ItemTemplate = new DataTemplate(typeof(MeetingCell));
			layout.Children.Add(listView);

			mainLayout.Children.Add(layout);
			Content = mainLayout;
		}

		protected override void InitializeTabletUI()
		{
			// Tablets get the same layout as phones.
			InitializePhoneUI();
		}

		public FollowUpMeetingsPage()
		{
			// Not awaited; LoadData swaps Content itself as the fetch proceeds.
			LoadData().ConfigureAwait(false);
		}

		async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing SelectedItem below raises ItemSelected again with null, and this check
			// returns on that second event.
			if (e.SelectedItem == null)
			{
				return;
			}

			var Model = e.SelectedItem as ListMeetingModel;
			// The push is awaited before the selection is cleared, which lets the same row be
			// tapped again on return.
			await Navigation.PushAsync(new FollowUpMeetingPage(Model.MeetingId), true);
			(sender as ListView).SelectedItem = null;
		}

		async Task LoadData()
		{
			// When offline, the page shows a NoDataView whose action reruns LoadData, so each
			// retry repeats this connectivity check.
			if (!CrossConnectivity.Current.IsConnected)
			{
				Action<object> action = async delegate
				{
					await LoadData();
				};
				Content = new NoDataView(action);
				return;
			}

			Content = new LoadingContentView();
			model = new ObservableCollection<ListMeetingModel>();
			// Fetches the current student's meeting list through the shared RestService instance.
			var result = await Garledor.Core.Services.RestService<EspacioService, Attendance>.Instance.GetMeetingList(Settings.StudentID, 0);

			if (result?.Status == System.Net.HttpStatusCode.OK)
			{
				// Copies each meeting of CurrentList into the collection bound below.
				foreach (var meeting in result.Model.CurrentList)
					model.Add(meeting);
			}
			else
			{
				// The server's message, or the generic error when there is none.
				await DisplayAlert(AppConfig.ApplicationName, result.ErrorMessage(), AppResources.Close);
				await Navigation.PopAsync();
			}
			// Runs after either branch, so the list (empty on failure) and mainLayout replace the
			// loading view.
			listView.ItemsSource = model;
			Content = mainLayout;
		}

		protected override void OnDisappearing()
		{
			// Only once the list has been left: the meeting it opens has already started its request.
			if (!System.Linq.Enumerable.Contains(Navigation.NavigationStack, this))
				RestService<EspacioService, Attendance>.Factory.CancelRequests();
			base.OnDisappearing();
		}
	}
}
