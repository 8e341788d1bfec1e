/*
 * Builds a Xamarin.Forms login screen with username and password fields, a login button and a
 * Spanish/English switch, then signs the user in through the auth service. InitializePhoneUI,
 * which tablets reuse, creates every control and sets IDLanguage from Settings.Language. The
 * language tap handlers change Settings.Language and AppResources.Culture, then rebuild the whole
 * view so the resource strings reload. LoginButton_Clicked reads the entries created by
 * InitializePhoneUI, so it depends on that method having run. On success it stores the token and
 * replaces the application's main page.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Garledor.Core;
using Garledor.Core.Models;
using Garledor.Core.Dependencies;
using Garledor.Core.Services;
using Garledor.UI.Controls;
using Garledor.UI.Pages;
using Newtonsoft.Json;
using NORRERA.Config;
using NORRERA.App.Models;
using NORRERA.App.Services;
using NORRERA.App.Helpers;
using Xamarin.Forms;
using Plugin.Connectivity;
using System.Globalization;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace NORRERA.App.Pages
{
	public class LoginPage : BasePage
	{
		CustomEntry _usernameEntry;
		CustomEntry _passwordEntry;
		Button _loginButton;
		private Label languageEnglishLabel;
		private Label languageSpanishLabel;

		private bool englishActive;
		private bool SpanishActive;

		/// <summary>
		/// Set to 1 for Spanish and 2 for English, then sent with the login request. It keeps its
		/// previous value, initially 0, if Settings.Language holds any other string.
		/// </summary>
		private int IDLanguage;

		public LoginPage()
		{
		}

		async void LoginButton_Clicked(object sender, EventArgs e){

			// Runs before the button is disabled, so an offline tap leaves the button enabled and
			// labelled as before.
			if (!CrossConnectivity.Current.IsConnected) {
				await Application.Current.MainPage.DisplayAlert(AppConfig.ApplicationName, AppResources.NoInternet, AppResources.Close);
				return;
			}

			// Disabling the button and changing its label during the awaited request keeps
			// repeated taps from sending more logins.
			_loginButton.IsEnabled = false;
			_loginButton.Text = AppResources.ButtonLoggingText;

			string username = _usernameEntry.Text;
			string password = _passwordEntry.Text;

			// The raw entry texts are sent unchanged, along with the chosen language id and
			// NorreraApp.UserID.
			GenericResponse<LogModel> respuesta = await RestService<AuthService, ResponseLogin>.Instance.Login(username, password, IDLanguage, NorreraApp.UserID);

			// Success needs all three conditions. A 200 status without a model falls through to
			// the error branch.
			if (respuesta != null && respuesta.Status == System.Net.HttpStatusCode.OK && respuesta.Model != null) {
				Settings.Token = respuesta.Model.Token;
				Settings.ForceLogin = false;
				// Replacing MainPage takes this page out of the app instead of pushing a new page
				// on top of it.
				Application.Current.MainPage = new MainPage();
			} else {
				// A null response shows no alert. The button is only reset, so the user can try
				// again.
				if (respuesta != null) {
					// The server's "mensaje", or the generic error for a body without one (a 200
					// without a model among them).
					await DisplayAlert(AppConfig.ApplicationName, respuesta.ErrorMessage(), AppResources.Close);
				}
				_loginButton.Text = AppResources.ButtonLoginText;
				_loginButton.IsEnabled = true;
			}
		}

		protected override string ScreenName
		{
			get
			{
				return "";
			}
		}

		protected override void InitializePhoneUI(){

			languageSpanishLabel = new Label {
				Text = "Español",
				HorizontalOptions = LayoutOptions.EndAndExpand,
				HorizontalTextAlignment = TextAlignment.End,
				VerticalOptions = LayoutOptions.Center

			};

			languageEnglishLabel = new Label {
				Text = "English",
				HorizontalOptions = LayoutOptions.StartAndExpand,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalOptions = LayoutOptions.Center

			};


			// Runs only while no language is stored. The device culture is mapped: "en-US" or "en"
			// gives English, and every other name gives Spanish. For example, "fr-FR" gives
			// Spanish, as do "es-US" and "es-ES".
			if (string.IsNullOrEmpty (Settings.Language)) {

				AppResources.Culture = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();

				if (AppResources.Culture.Name == "en-US" || AppResources.Culture.Name == "en") {
					Settings.Language = "English";
				} else if (AppResources.Culture.Name == "es-US" || AppResources.Culture.Name == "es-ES") {
					Settings.Language = "Spanish";
				} else {
					Settings.Language = "Spanish";
				}

			}

			// Only the active label is highlighted. Both labels were just created in this call, so
			// the other one keeps its default style.
			if (Settings.Language == "Spanish") {
				languageSpanishLabel.TextColor = Color.FromHex ("#00BCED");
				languageSpanishLabel.FontAttributes = FontAttributes.Bold;

				IDLanguage = 1;
			}

			if (Settings.Language == "English") {
				languageEnglishLabel.TextColor = Color.FromHex ("#00BCED");
				languageEnglishLabel.FontAttributes = FontAttributes.Bold;
				IDLanguage = 2;
			}

			BackgroundColor = Color.White;

			// Children are placed by fractions of the parent's size. On an 800-high parent the
			// background covers 0 to 480, the banner starts at 320, the form starts at 440 and is
			// 320 tall, and the language row starts at 744.
			var relativeLayout = new RelativeLayout ();

			var backgroundImage = new Image {
				Aspect = Aspect.AspectFill,
				Source = "background1.png"
			};

			var stackLayout = new StackLayout {
				Padding = new Thickness(20),
				VerticalOptions = LayoutOptions.CenterAndExpand
			};


			var userStack = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 2,
				Padding = new Thickness (0, 5)
			};

			var usernameImage = new Image { 
				Source = "ic_usuario_gris.png",
				WidthRequest = 30, HeightRequest = 30,
				Aspect = Aspect.AspectFit, 
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center
			};

			userStack.Children.Add (usernameImage);


			_usernameEntry = new CustomEntry {
				TextColor = Color.Black,
				Placeholder = AppResources.UserPlaceholder,
				PlaceholderColor = AppConfig.PlaceholderColour,
				HorizontalTextAlignment = TextAlignment.Start,
				FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Entry)),
				HorizontalOptions = LayoutOptions.FillAndExpand, 
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Keyboard = Xamarin.Forms.Keyboard.Email
			};

			userStack.Children.Add (_usernameEntry);

			var divisorUno = new BoxView { BackgroundColor = Color.FromHex("#B0B0B0") , HeightRequest = 1, Opacity = 0.5};


			var divisorDos = new BoxView { BackgroundColor = Color.FromHex("#B0B0B0"), HeightRequest = 1, Opacity = 0.5 };
			var passwordStack = new StackLayout {
				Padding = new Thickness (0, 5),
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 2,
			};

			var passwordImage = new Image { 
				Source = "ic_contrasena_gris.png",
				WidthRequest = 30, HeightRequest = 30,
				Aspect = Aspect.AspectFit,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center
			};

			passwordStack.Children.Add (passwordImage);

			_passwordEntry = new CustomEntry {
				TextColor = Color.Black,
				Placeholder = AppResources.PasswordPlaceholder,
				PlaceholderColor = AppConfig.PlaceholderColour,
				HorizontalTextAlignment = TextAlignment.Start,
				FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Entry)),
				IsPassword = true,
				Keyboard = Xamarin.Forms.Keyboard.Default,
				HorizontalOptions = LayoutOptions.FillAndExpand, 
				VerticalOptions = LayoutOptions.CenterAndExpand
			};

			passwordStack.Children.Add (_passwordEntry);


			_loginButton = new Button {
				VerticalOptions = LayoutOptions.End,
				BackgroundColor = AppConfig.SecondaryColor,
				TextColor = Color.White,
				Text = AppResources.ButtonLoginText,
				FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Button)),
				BorderRadius = 5
			};

			_loginButton.Clicked += LoginButton_Clicked;

			// Starts at the top-left corner, spans the full width and covers the upper 60% of the
			// height.
			relativeLayout.Children.Add (backgroundImage, Constraint.Constant (0), Constraint.Constant (0), Constraint.RelativeToParent ((p) => {
				return p.Width;
			}), Constraint.RelativeToParent ((p) => {
				return p.Height * .60;
			}));

			var label = new Label ();

			var texto = new FormattedString ();
			texto.Spans.Add (new Span {
				Text = AppResources.BannerText1 + "\n",
				FontAttributes = FontAttributes.Bold,
				ForegroundColor = Color.White,
		});
		texto.Spans.Add (new Span {
			Text = AppResources.BannerText2,
			ForegroundColor = Color.White,
		});
		label.FormattedText = texto;

		// Inset 8% from the left and 80% wide, so it ends 12% short of the right edge. Its y of
		// 40% puts it over the background image.
		relativeLayout.Children.Add (label, 
			Constraint.RelativeToParent ((p) => {
				return p.Width * .08;
			}),
			Constraint.RelativeToParent ((p) => {
				return p.Height * .4;
			}),
			Constraint.RelativeToParent((p) => {
				return p.Width * .8;
			}),
			Constraint.RelativeToParent((p) => {
				return p.Height * .1;
			})
		);

		stackLayout.Children.Add (userStack);
		stackLayout.Children.Add (divisorUno);
		stackLayout.Children.Add (passwordStack);
		stackLayout.Children.Add (divisorDos);
		stackLayout.Children.Add (_loginButton);

		// The form starts at 55% of the height, slightly below the background's bottom edge at
		// 60%. It is 40% tall, so it reaches 95% and overlaps the language row, which starts at
		// 93%.
		relativeLayout.Children.Add (stackLayout, 
			Constraint.Constant(0), 
			Constraint.RelativeToParent ((p) => {
				return p.Height * .55;
			}),
				Constraint.RelativeToParent((p) => {
					return p.Width;
		}), 
		Constraint.RelativeToParent ((p) => {
			return p.Height * .4;
		})
		);

		var divisor = new BoxView {
			Color = Color.Gray,
			WidthRequest = 1,
			HeightRequest = 15,
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center
		};

		var languageStack = new StackLayout {
			Orientation = StackOrientation.Horizontal,
			Children = { languageSpanishLabel, divisor, languageEnglishLabel },
			Spacing = 5,

		};

		// The taps are attached to the labels themselves, so the whole label text is the hit area.
		var spanishTap = new TapGestureRecognizer ();
		spanishTap.Tapped += SpanishTap_Tapped;
		languageSpanishLabel.GestureRecognizers.Add (spanishTap);

		var englishTap = new TapGestureRecognizer ();
		englishTap.Tapped += EnglishTap_Tapped;
		languageEnglishLabel.GestureRecognizers.Add (englishTap);

		relativeLayout.Children.Add (languageStack, 
			Constraint.RelativeToParent ((p) => {
				return 0;
			}),
			Constraint.RelativeToParent ((p) => {
				return p.Height * .93;
			}),
				Constraint.RelativeToParent((p) => {
					return p.Width;
				}),
			Constraint.RelativeToParent ((p) => {
				return p.Height * .05;
			})
		);

		// Wrapping the layout in a ScrollView lets the content scroll when it is larger than the
		// screen.
		Content = new ScrollView { Content = relativeLayout };
		}

		protected override void InitializeTabletUI ()
		{
			// Tablets get exactly the phone layout.
			InitializePhoneUI ();
		}

		/// <summary>
		/// Has no effect when Spanish is already active.
		/// </summary>
		void SpanishTap_Tapped (object sender, EventArgs e)
		{
			if (Settings.Language != "Spanish") {

				languageSpanishLabel.TextColor = Color.Aqua;
				languageSpanishLabel.FontAttributes = FontAttributes.Bold;

				languageEnglishLabel.TextColor = Color.Gray;
				languageEnglishLabel.FontAttributes = FontAttributes.None;

				Settings.Language = "Spanish";
				IDLanguage = 1;

				// "es-US" is one of the names that the first-run mapping treats as Spanish.
				AppResources.Culture = new CultureInfo ("es-US");

				// Rebuilding creates new labels, entries and a new button, so the styling set
				// above is replaced and any typed username or password is lost. The new button
				// gets its own Clicked handler.
				InitializePhoneUI ();

			}
		}

		void EnglishTap_Tapped (object sender, System.EventArgs e)
		{
			// Has no effect when English is already active. Otherwise it mirrors the Spanish
			// handler with id 2 and the "en-US" culture.
			if (Settings.Language != "English") {

				languageEnglishLabel.TextColor = Color.Aqua;
				languageEnglishLabel.FontAttributes = FontAttributes.Bold;

				languageSpanishLabel.TextColor = Color.Gray;
				languageSpanishLabel.FontAttributes = FontAttributes.None;

				Settings.Language = "English";
				IDLanguage = 2;

				AppResources.Culture = new CultureInfo ("en-US");
				InitializePhoneUI ();
			}
		}


	}
}
