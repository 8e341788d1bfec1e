/*
 * Renders one row of a user list: profile picture, bold name, and a gray close icon, with a
 * one-pixel silver divider underneath. Tapping the close icon first checks connectivity and then
 * reads the row's BindingContext as a user. If that user's Id equals the stored representative id,
 * it only shows an advice alert. Otherwise it asks for confirmation, has the account admin page
 * delete the user and then rebuilds the menu. The bindings expect the BindingContext to expose
 * SourceProfilePicture and Name.
 */
using System;
using NORRERA.App.Pages;
using Xamarin.Forms;
using Plugin.Connectivity;


namespace NORRERA.App.Cells
{
	public class AdminCell : ViewCell
	{
		Garledor.UI.Controls.CustomImage pictureProfileImage;
		Label nameLabel, detailLabel;

		public AdminCell()
		{
			pictureProfileImage = new Garledor.UI.Controls.CustomImage
			{
				HeightRequest = 40,
				WidthRequest = 40,
				Source = "ic_usuario_blanco.png",
				PlaceHolder="ic_usuario_blanco.png",
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Aspect = Aspect.AspectFit
			};
			// The fixed Source above is replaced by this binding once a BindingContext with
			// SourceProfilePicture is set.
			pictureProfileImage.SetBinding (Image.SourceProperty, "SourceProfilePicture");

			nameLabel = new Label {
				TextColor = Color.Black.AddLuminosity(0.4),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				FontAttributes = FontAttributes.Bold,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				VerticalOptions=LayoutOptions.Center,VerticalTextAlignment=TextAlignment.Center
			};
			nameLabel.SetBinding(Label.TextProperty, "Name");

			// The recognizer is attached to the stack wrapping the close icon, not to the 20x20
			// image, so the whole stack is the tap target.
			var closeTap = new TapGestureRecognizer();
			closeTap.Tapped += XPictureTap_Tapped;

			View = new StackLayout
			{
				Padding = new Thickness(10, 5, 10, 0),
				Children = {
					new StackLayout {
						VerticalOptions = LayoutOptions.StartAndExpand,
						Orientation=StackOrientation.Horizontal,
						HeightRequest=60,
						Padding = new Thickness(20,0,15,0),
						Children = {
							pictureProfileImage,
							new StackLayout {
								Padding=new Thickness(10,10,0,10),
								HorizontalOptions=LayoutOptions.FillAndExpand,
								VerticalOptions=LayoutOptions.Center,
								Children={
									nameLabel
								}
							},
							new StackLayout{
								 VerticalOptions=LayoutOptions.Center,
								 HorizontalOptions=LayoutOptions.EndAndExpand,
								 Children=
								 {
									 new Image{Source="ic_close_gray.png",Aspect=Aspect.AspectFit,VerticalOptions=LayoutOptions.Center,HorizontalOptions=LayoutOptions.Center,HeightRequest=20,WidthRequest=20,BackgroundColor=Color.White}
								 },
								 GestureRecognizers={
									 closeTap
								 }
							}
						}
					},
					new BoxView {
						HorizontalOptions = LayoutOptions.FillAndExpand,
						BackgroundColor = Color.Silver,
						HeightRequest = 1
					}
				}
			};
		}

		/// <summary>
		/// Connectivity is checked before the model, so an offline tap shows the alert even when
		/// the context is not a user.
		/// </summary>
		async void XPictureTap_Tapped(object sender, EventArgs e)
		{
			var model = BindingContext as Models.User;
			if (!CrossConnectivity.Current.IsConnected)
			{
				await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Config.AppConfig.ApplicationName, AppResources.NoInternet, AppResources.Close);
				return;
			}
			if (model != null)
			{
				// The account whose Id matches the stored representative id is never deleted from
				// this cell; only an explanatory alert appears.
				if (model.Id == Helpers.Settings.RepresentantID)
				{
					await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Config.AppConfig.ApplicationName, AppResources.AddminAccAdvice, AppResources.OK);
				}
				else {
					// With two buttons DisplayAlert returns true for the accept button (OK) and
					// false for Close, so only OK proceeds.
					var Answer=   await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("NorreRa-App", AppResources.AddminAccAdviceDeleted, AppResources.OK, AppResources.Close);
					if (Answer) {
						// Deletion is awaited first, so the menu is rebuilt only after it
						// completes.
						await AccAdminPage.Instance.DeleteAcc(model);
						await MenuPage.Instance.MenuLayout();
					}
				}
			}
		}
	}
}
