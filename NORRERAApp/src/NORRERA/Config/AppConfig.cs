/*
 * App-wide settings plus helpers that build tile-like RelativeLayout views. The static fields hold
 * the service base URL, colours, the app name, the MinimumForApprove value, writable screen
 * metrics and a tab icon list. All three builder methods accept only a length of 1 or 2. That
 * value picks the background image and, in createContainer and _createContainer, the icon's size
 * and offset. Any other length shows an alert on Application.Current.MainPage and returns an empty
 * container, so that path needs a main page to be set.
 */
using Xamarin.Forms;
using NORRERA.App.Models;
using Config;

namespace NORRERA.Config{
	public static class AppConfig{
		
		/// <summary>
		/// Read once, when the type is initialised, and falls back to the built-in default when
		/// NORRERA_BASE_URL is unset; changing the variable later has no effect.
		/// </summary>
		public static readonly string BaseUrl = System.Environment.GetEnvironmentVariable("NORRERA_BASE_URL") ?? "http://services.example/app/service";

		public static readonly Color TitleColour = Color.FromHex("#f7941d");

		public static readonly Color LightGrey = Color.FromHex("#888888");


		public static readonly Color SeparatorColour = Color.FromHex("#d1d1d1");
		public static readonly Color PlaceholderColour = Color.FromHex("#b1b1b1");

		public static readonly Color PrimaryColor = Color.FromHex("#00AAE3");
		public static readonly Color AccentColor = Color.FromHex("#A5D03B");
		public static readonly Color SecondaryColor = Color.FromHex("#9CD119");




		public static readonly string ApplicationName = "Services App";
				
		public static readonly float MinimumForApprove = 6.0f;
		/// <summary>
		/// These start at 0 and are public writable fields, so anything that reads them before they
		/// are assigned gets zero.
		/// </summary>
		public static float ScreenWidth = 0;
		public static float ScreenHeight = 0; 
		public static float scaleRetina = 0;
		/// <summary>
		/// Starts empty; entries must be added before anything reads icons from it.
		/// </summary>
		public static System.Collections.Generic.List<string> TabIcons = new System.Collections.Generic.List<string>{};


		/// <summary>
		/// Layers a centred StackLayout holding the icon above its caption over a background image.
		/// Both the image and the stack are pinned at (0,0) and sized to the container, so they
		/// overlap completely.
		/// </summary>
		public static RelativeLayout createContainer2(string title, string sourceIcon, int length)
		{
			RelativeLayout container = new RelativeLayout();

			// Length 1 selects bt_naranja.png and length 2 selects bt_verde.png. Zero, negative
			// values or 3 and above fall through to the alert branch.
			if (length > 0 && length <= 2) {
				var typeContainer = length == 1 ? "bt_naranja.png" : "bt_verde.png";

				Image bgContainer = new Image{
					Aspect = Aspect.AspectFit,
					Source = typeContainer
				};
								
				container.Children.Add( 
				      bgContainer, 
				      Constraint.Constant(0), 
				      Constraint.Constant(0),
				      Constraint.RelativeToParent((p) => { return p.Width; }),
				      Constraint.RelativeToParent((p) => { return p.Height; })
				);

				StackLayout contentLayout = new StackLayout { 
					BackgroundColor = Color.Transparent,
					Spacing = 0, VerticalOptions = 
					LayoutOptions.CenterAndExpand, 
					HorizontalOptions = LayoutOptions.CenterAndExpand
				};

				Image icon = new Image { 
					Source = sourceIcon,
					VerticalOptions = LayoutOptions.CenterAndExpand, 
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					Aspect = Aspect.Fill
				};

				Label captionLabel = new Label{
					Text = title,
					HorizontalTextAlignment = TextAlignment.Center,
					TextColor = Color.White,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Micro, typeof(Label))
				};

				contentLayout.Children.Add(icon);
				contentLayout.Children.Add(captionLabel);

				container.Children.Add(contentLayout, 
				      Constraint.Constant(0),
				      Constraint.Constant(0),
				      Constraint.RelativeToParent((p) => { return p.Width; }),
				      Constraint.RelativeToParent((p) => { return p.Height; })
				);

			} else {
				// The alert task is not awaited, so the empty container is returned immediately
				// while the alert is showing.
				Application.Current.MainPage.DisplayAlert(ApplicationName, "Solo puedes crear elementos entre 1 y 2", "Aceptar");
			}

			return container;
		}

		/// <summary>
		/// Builds the tile from a Service model. The icon and caption are positioned by fractions
		/// of the background image's size rather than by a stack layout.
		/// </summary>
		public static RelativeLayout createContainer(Service model, int length)
		{
			RelativeLayout container = new RelativeLayout();

			if (length > 0 && length <= 2) {
				var typeContainer = length == 1 ? "bt_naranja.png" : "bt_verde.png";

				Image bgContainer = new Image{
					Aspect = Aspect.Fill,
					Source = typeContainer
				};

				container.Children.Add( 
					bgContainer, 
					Constraint.Constant(0), 
					Constraint.Constant(0),
					Constraint.RelativeToParent((p) => { return p.Width; }),
					Constraint.RelativeToParent((p) => { return p.Height; })
				);

				Image icon = new Image { 
					Source = model.Icon,
					Aspect = Aspect.AspectFit,
				};

				// For length 2 the icon takes 40% of the width and 50% of the height, 15% down;
				// for length 1 it takes 60%, 45% and 20%. xImage centres it horizontally: 0.5 −
				// 0.6/2 = 0.2 for length 1, and 0.5 − 0.4/2 = 0.3 for length 2.
				double widthImage = (length == 2) ? 0.4 : 0.6;
				double heightImage = (length == 2) ? 0.5 : 0.45;
				double yImage = (length == 2) ? 0.15 : 0.2;

				double xImage = 0.5 - widthImage / 2;

				container.Children.Add(
					icon, 
					Constraint.RelativeToView(bgContainer, (p, v) => v.Width * (xImage) ),
					Constraint.RelativeToView(bgContainer, (p, v) => v.Height * yImage ),
					Constraint.RelativeToView(bgContainer, (p, v) => v.Width * widthImage ),
					Constraint.RelativeToView(bgContainer, (p, v) => v.Height * heightImage)
				);


				Label captionLabel = new Label{
					Text = model.Name,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Start,
					TextColor = Color.White,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Micro, typeof(Label))
				};

				StackLayout contentLayout = new StackLayout();


				contentLayout.Children.Add(captionLabel);

				// The caption box is FontSize×8 wide and FontSize+3 tall, and its left edge is
				// FontSize×4 left of the icon's centre, which centres it under the icon. For
				// example, FontSize 10 gives an 80-wide box starting 40 left of centre. For length
				// 2 the box is raised by 5% of the parent height. The width and height are
				// constants taken from FontSize at build time.
				container.Children.Add(
					contentLayout, 
					Constraint.RelativeToView(icon, (p, v) => v.X + (v.Width * 0.5) - captionLabel.FontSize * 4),
					Constraint.RelativeToView(icon, (p, v) => v.Y + v.Height - (p.Height * ((length == 2) ? 0.05 : 0 ))),
					Constraint.Constant(captionLabel.FontSize * 8),
					Constraint.Constant(captionLabel.FontSize + 3)
				);
			} else {
				Application.Current.MainPage.DisplayAlert(ApplicationName, "Solo puedes crear elementos entre 1 y 2", "Aceptar");
			}

			return container;
		}

		/// <summary>
		/// Same layout as createContainer, but it takes the title and icon source directly. The
		/// caption spans the background's full width, starting at its X, instead of using a
		/// font-based width.
		/// </summary>
		public static RelativeLayout _createContainer(string title, string sourceIcon, int length)
		{
			RelativeLayout container = new RelativeLayout();

			if (length > 0 && length <= 2) {
				var typeContainer = length == 1 ? "bt_naranja.png" : "bt_verde.png";

				Image bgContainer = new Image{
					Aspect = Aspect.Fill,
					Source = typeContainer
				};

				container.Children.Add( 
					bgContainer, 
					Constraint.Constant(0), 
					Constraint.Constant(0),
					Constraint.RelativeToParent((p) => { return p.Width; }),
					Constraint.RelativeToParent((p) => { return p.Height; })
				);

				Image icon = new Image { 
					Source = sourceIcon,
					Aspect = Aspect.AspectFit,
				};

				double widthImage = (length == 2) ? 0.4 : 0.6;
				double heightImage = (length == 2) ? 0.5 : 0.45;
				double yImage = (length == 2) ? 0.15 : 0.2;

				double xImage = 0.5 - widthImage / 2;

				container.Children.Add(
					icon, 
					Constraint.RelativeToView(bgContainer, (p, v) => v.Width * (xImage) ),
					Constraint.RelativeToView(bgContainer, (p, v) => v.Height * yImage ),
					Constraint.RelativeToView(bgContainer, (p, v) => v.Width * widthImage ),
					Constraint.RelativeToView(bgContainer, (p, v) => v.Height * heightImage)
				);


				Label captionLabel = new Label{
					Text = title,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Start,
					TextColor = Color.White,
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize (NamedSize.Micro, typeof(Label))
				};

				StackLayout contentLayout = new StackLayout();


				contentLayout.Children.Add(captionLabel);

				container.Children.Add(
					contentLayout, 
					Constraint.RelativeToView(bgContainer, (p, v) => v.X),
					Constraint.RelativeToView(icon, (p, v) => v.Y + v.Height - (p.Height * (length == 2 ? 0.05 : 0 ))),
					Constraint.RelativeToView(bgContainer, (p, v) => v.Width),
					Constraint.Constant(captionLabel.FontSize + 3)
				);
			} else {
				Application.Current.MainPage.DisplayAlert(ApplicationName, "Solo puedes crear elementos entre 1 y 2", "Aceptar");
			}

			return container;
		}
	}
}
