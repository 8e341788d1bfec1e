/*
 * Shows the contact details of the current student's institution, fetched once when the page is
 * built. GetData swaps the page content between an offline retry view, a loading view and finally
 * mainLayout, which must already exist when a response arrives. Each detail becomes one CreateRow
 * block of icon, bold title, grey value and thin separator. On a failed request the user sees an
 * alert and the page removes itself from the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Garledor.Core.Models;
using Garledor.Core.Services;
using Garledor.UI.Pages;
using Newtonsoft.Json;
using Plugin.Connectivity;
using NORRERA.App.Cells;
using NORRERA.App.Helpers;
using NORRERA.App.Models;
using NORRERA.App.Services;
using NORRERA.Config;
using Xamarin.Forms;

namespace NORRERA.App.Pages {
    public class GeneralInformationPage : BasePage {
        StackLayout mainLayout;
        protected override string ScreenName => AppResources.GeneralInformation;

        public GeneralInformationPage () {
            // The returned task is not awaited, so the constructor finishes before the request
            // does.
            GetData ().ConfigureAwait (false);
        }

        protected override void InitializePhoneUI () {
            mainLayout = new StackLayout ();
            // Rows are added to this layout only after a successful response; until then it stays
            // empty.
            mainLayout.Padding = new Thickness (0, 20);
        }

        //createRow
        private StackLayout CreateRow (string iconSource, string key, string value) {
            // Returns a vertical block: a horizontal line of icon plus title and value labels,
            // followed by a one-unit high separator in grey at 30% opacity.
            var backViewMain = new StackLayout{
                Padding = new Thickness(20, 0),
                Spacing = 10
            };
            var separator = new BoxView
			{
				BackgroundColor = Color.Gray.MultiplyAlpha(0.3),
				HeightRequest = 1,
				VerticalOptions = LayoutOptions.EndAndExpand
			};

            var backViewTitle = new StackLayout{
                Orientation = StackOrientation.Horizontal
            };

            var icon = new Image {
				Aspect = Aspect.AspectFit,
				Source = iconSource,
				HorizontalOptions = LayoutOptions.End
			};

            var titleLabel = new Label {
				Text = key,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.Black,
				HorizontalOptions = LayoutOptions.Start
			};

            var finalValue = new Label
			{
				Text = value,
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				TextColor = Color.Gray,
				HorizontalOptions = LayoutOptions.Start
			};

            
			var iconView = new StackLayout{
                VerticalOptions = LayoutOptions.Center,
                
            };
			// The key is compared with the localized Address text, so only the address row gets 7
			// units of side padding around its icon; every other row gets 5.
			if (key == AppResources.Address) {
				iconView.Padding = new Thickness (7, 0);
			} else {
				iconView.Padding = new Thickness (5, 0);
			}
            iconView.Children.Add (icon);

            var labelView = new StackLayout{
                Spacing = 3,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            labelView.Children.Add (titleLabel);
            labelView.Children.Add(finalValue);

            backViewTitle.Children.Add(iconView);
            backViewTitle.Children.Add(labelView);

            backViewMain.Children.Add (backViewTitle);
            backViewMain.Children.Add(separator);

            return backViewMain;
        }
        protected override void InitializeTabletUI () {
            InitializePhoneUI ();
        }
        public async Task GetData () {
            if (!CrossConnectivity.Current.IsConnected) {
                // Retrying runs the whole method again, including this connectivity check.
                Action<object> tryAgainAction = async (obj) => await GetData ();
                this.Content = new NoDataView (tryAgainAction);
                return;
            }

            this.Content = new LoadingContentView ();
            var response = await RestService<CentroService, Notification>.Instance.GetContactInfo (Settings.StudentID);
          
            // A null response fails this test too, since the lifted comparison of null with OK is
            // false.
            if (response?.Status == HttpStatusCode.OK) {
                // Each row's title is the localized label and its value the matching model field,
                // in the fixed order institution, address, phone, email.
                this.mainLayout.Children.Add (CreateRow ("ic_centroedu_azul.png", AppResources.Institution, response.Model.Name));
                this.mainLayout.Children.Add (CreateRow ("ic_direccion_azul.png", AppResources.Address, response.Model.Address));
                this.mainLayout.Children.Add (CreateRow ("ic_telefono_azul.png", AppResources.Phone, response.Model.Phone));
                this.mainLayout.Children.Add (CreateRow ("ic_correo_azul.png", AppResources.Email, response.Model.Mail));

            } else {
                // The server's message, or the generic error when the call failed or its body
                // holds none.
				await DisplayAlert(AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
				await Navigation.PopAsync();
            }
            // Runs after both branches, so a page being popped also ends with mainLayout as its
            // content.
            this.Content = mainLayout;
        }

        protected override void OnDisappearing () {
            // Asks the CentroService factory to cancel its outstanding requests whenever the page
            // goes off screen.
            RestService<CentroService, Notification>.Factory.CancelRequests ();
            base.OnDisappearing ();
        }
    }
}
