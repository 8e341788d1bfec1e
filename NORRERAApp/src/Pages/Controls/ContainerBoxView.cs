/*
 * Builds one calendar day cell as a RelativeLayout whose children stack in the order they are
 * added: a rounded background box, the day number, optional event icons, then a full-size front
 * box. hasEvent picks the primary-color background and white text, and countEvent chooses between
 * a single icon or an icon plus a "more" image. The front box goes on last so it covers the whole
 * cell and can dim days outside the displayed month.
 */
using System;
using Garledor.UI.Controls;
using NORRERA.Config;
using Xamarin.Forms;

namespace NORRERA.App.Pages.Controls
{
	public class ContainerBoxView : ContentView
	{
		public CustomBoxView BoxViewBackground { get; set; }

		public BoxView boxFront { get; set; }

		public ContainerBoxView(System.DateTime date, System.DateTime firstDayOfTheMonth, bool hasEvent = false, string iconMainSource = "", int countEvent = 0)
		{
			var gridContainerBox = new RelativeLayout();

			// Days with events use the app primary color; others use gray lightened by 0.3.
			Xamarin.Forms.Color backgroundColor = hasEvent ? AppConfig.PrimaryColor : Xamarin.Forms.Color.Gray.AddLuminosity(0.3d);

            var boxViewBackground = this.GetUnitGridBox(backgroundColor, date);
			gridContainerBox.Children.Add(boxViewBackground,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => p.Height));


			// Screens wider than 400 units get the Small font size; narrower ones get Micro.
			var day = new Label
			{
				TextColor = (hasEvent) ? Xamarin.Forms.Color.White : Xamarin.Forms.Color.Black,
				FontSize = (AppConfig.ScreenWidth > 400) ? (Device.GetNamedSize(NamedSize.Small, typeof(Label))) : Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				Text = date.Day.ToString()
			};
			gridContainerBox.Children.Add(day,
                Constraint.RelativeToParent((p) => p.Width * 0.1),
                Constraint.RelativeToParent((p) => p.Height * 0.06),
                Constraint.RelativeToParent((p) => p.Width * 0.52),
                Constraint.RelativeToParent((p) => p.Height * 0.46));


			if (hasEvent)
			{
				// A countEvent of zero or less still colors the cell when hasEvent is true but
				// adds no icon.
				if (countEvent == 1)
				{
					Image iconMain = new Image
					{
						Aspect = Aspect.AspectFit,
						Source = iconMainSource
					};
					// Icons sit just below the day number: with a parent 100 high the label spans
					// Y 6 to 52, so the icon starts at 6 + 46 × 1.05 = 54.3 and, being 42 high,
					// ends at 96.3.
					gridContainerBox.Children.Add(iconMain,
                        Constraint.RelativeToParent((p) => p.Width * 0.53),
                        Constraint.RelativeToView(day, (p, v) => (v.Y + (v.Height * 1.05))),
                        Constraint.RelativeToParent((p) => p.Width * 0.42),
						Constraint.RelativeToParent((p) => p.Height * 0.42));
				}
				else if (countEvent > 1)
				{
					// With several events the type icon moves to the left half so the "more" image
					// can take the right half.
					var imgEventSchool = new Image
					{
						Aspect = Aspect.AspectFit,
						Source = iconMainSource
					};
					gridContainerBox.Children.Add(imgEventSchool,
                        Constraint.RelativeToParent((p) => p.Width * 0.05),
                        Constraint.RelativeToView(day, (p, v) => (v.Y + (v.Height * 1.05))),
                        Constraint.RelativeToParent((p) => p.Width * 0.42),
                        Constraint.RelativeToParent((p) => p.Height * 0.42));

					Image imgMore = new Image
					{
						Aspect = Aspect.AspectFit,
						Source = "ic_add_white.png"
					};
					// Takes its Y from the event icon so both images share one row.
					gridContainerBox.Children.Add(imgMore,
                        Constraint.RelativeToParent((p) => p.Width * 0.53),
                        Constraint.RelativeToView(imgEventSchool, (p, v) => (v.Y)),
                        Constraint.RelativeToParent((p) => p.Width * 0.42),
						Constraint.RelativeToParent((p) => p.Height * 0.42));
				}
			}

			this.boxFront = new BoxView
			{
				BackgroundColor = Xamarin.Forms.Color.Transparent
			};

			// Compares only month numbers, not years; a mismatch turns the overlay white at 0.7
			// opacity and disables the layout so the cell takes no input.
			if (date.Month != firstDayOfTheMonth.Month)
			{
				this.boxFront.BackgroundColor = Xamarin.Forms.Color.White;
				this.boxFront.Opacity = 0.7d;
				gridContainerBox.IsEnabled = false;
			}

			gridContainerBox.Children.Add(this.boxFront,
				Constraint.Constant(0),
				Constraint.Constant(0),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => p.Height));

			if (date.Month != firstDayOfTheMonth.Month)
			{
				this.boxFront.BackgroundColor = Xamarin.Forms.Color.White;
				this.boxFront.Opacity = 0.7d;
				gridContainerBox.IsEnabled = false;
			}

			this.Content = gridContainerBox;
		}

		/// <summary>
		/// Creates the bordered background and also stores it in BoxViewBackground, so it stays
		/// reachable after construction.
		/// </summary>
		private CustomBoxView GetUnitGridBox(Xamarin.Forms.Color backgroundColor, System.DateTime date)
		{
			var boxView = new Garledor.UI.Controls.CustomBoxView();
			boxView.BackgroundColor = backgroundColor;
			boxView.CornerRadius = 2;
			boxView.BorderWidth = 1;

			this.BoxViewBackground = boxView;

			// Comparing formatted yyyy/MM/dd strings ignores the time of day, so any time on
			// today's date gets the lighter primary-color border.
			if (date.ToString("yyyy/MM/dd") == System.DateTime.Now.ToString("yyyy/MM/dd"))
			{
				this.BoxViewBackground.BorderColor = AppConfig.PrimaryColor.AddLuminosity(0.2d);
			}

			return this.BoxViewBackground;
		}
	}
}
