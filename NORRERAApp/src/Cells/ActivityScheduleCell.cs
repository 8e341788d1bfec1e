/*
 * Builds a list cell for a scheduled activity: a rounded, colored header strip with an icon, kind
 * title and start date, then a bold title, a row of label/value pairs and a summary, closed by a
 * thin gray separator. The constructor sets most of the content through bindings. Only the row of
 * pairs is rebuilt in code, each time the binding context becomes an Events item, because which
 * pairs appear depends on the activity kind. The headerDetailLayout field is the container that
 * the constructor creates and that rebuild refills.
 */
using Garledor.UI.Controls;
using NORRERA.App.Models;
using NORRERA.App.Models.Enums;
using Xamarin.Forms;
using NORRERA.Config;

namespace NORRERA.App.Cells
{
    public class ActivityScheduleCell : ViewCell
    {
		StackLayout headerDetailLayout;

        public ActivityScheduleCell()
        {
			var mainStackLayout = new StackLayout { Spacing = 0, Padding = new Thickness(20, 10, 20, 0) };

			var relativeLayout = new RelativeLayout { HeightRequest = 40 };

			var kindBoxView = new CustomBoxView { CornerRadius = 5 };
			// The strip's fill comes from the item's KindColor, so each activity kind can have its
			// own header color.
			kindBoxView.SetBinding(CustomBoxView.BackgroundColorProperty, new Binding("KindColor", BindingMode.TwoWay));

			var kindImage = new Image { WidthRequest = 20, HeightRequest = 20 };
			kindImage.SetBinding(Image.SourceProperty, new Binding("Icon"));

			var kindTitleLabel = new Label
			{
                TextColor = Color.White,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start,
			};

			kindTitleLabel.SetBinding(Label.TextProperty, new Binding("KindTitle"));

			var startDateLabel = new Label
			{
                TextColor = Color.White,
				FontSize = AppConfig.ScreenWidth > 400 ? Device.GetNamedSize(NamedSize.Micro, typeof(Label)) : Device.OnPlatform<int>(10, 8, 10),
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.End,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				WidthRequest = 100
			};

			startDateLabel.SetBinding(Label.TextProperty, new Binding("StartDate"));

			var kindLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(10, 0),
				Children =
				{
					new StackLayout { Padding = new Thickness(0,12,0,0), Children = { kindImage } }, kindTitleLabel, startDateLabel
				}
			};

			// The box view is added first and sized to the parent's full width and height.
			// kindLayout is then added with the same constraints, so the order of adding keeps the
			// colored box behind the icon and text.
			relativeLayout.Children.Add(
				kindBoxView,
				Constraint.Constant(0),
				Constraint.Constant(0),
				Constraint.RelativeToParent((parent) => { return parent.Width; }),
				Constraint.RelativeToParent((parent) => { return parent.Height; }));

			relativeLayout.Children.Add(
				kindLayout,
				Constraint.Constant(0),
				Constraint.Constant(0),
				Constraint.RelativeToParent((parent) => { return parent.Width; }),
				Constraint.RelativeToParent((parent) => { return parent.Height; }));

			var detailStackLayout = new StackLayout { Padding = new Thickness(10, 9) };

			var titleActivityLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				TextColor = Color.Gray.AddLuminosity(0.1),
				FontAttributes = FontAttributes.Bold,
				VerticalOptions = LayoutOptions.StartAndExpand,
			};

			titleActivityLabel.SetBinding(Label.TextProperty, new Binding("Title"));

			// This layout starts empty and is filled only in OnBindingContextChanged.
			headerDetailLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

			var descriptionActivityLabel = new CustomLabel
			{
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				TextColor = Color.Gray.AddLuminosity(0.1),
				VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                LineSpacing = 1.3f
			};

			descriptionActivityLabel.SetBinding(CustomLabel.TextProperty, new Binding("Summary"));

			detailStackLayout.Children.Add(titleActivityLabel);
			detailStackLayout.Children.Add(headerDetailLayout);
			detailStackLayout.Children.Add(descriptionActivityLabel);

			mainStackLayout.Children.Add(relativeLayout);
			mainStackLayout.Children.Add(detailStackLayout);

			// EndAndExpand pushes the one-unit separator to the bottom of the cell.
			mainStackLayout.Children.Add(new BoxView { VerticalOptions = LayoutOptions.EndAndExpand, HeightRequest = 1, BackgroundColor = Color.Gray.MultiplyAlpha(0.3) });

			View = mainStackLayout;
        }

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// A null context or one of another type returns before anything is cleared, so the
			// pairs from the previous item stay in place.
			var item = BindingContext as Events;

			if (item == null)
			{
				return;
			}

			// Cells are reused as the list scrolls, so the old pairs must be removed before new
			// ones are added, or they would pile up.
			if (headerDetailLayout.Children.Count > 0)
			{
				headerDetailLayout.Children.Clear();
			}

			// The caption for the date depends on the kind: Homework uses DueDate, CallSession
			// uses Date, and every other kind uses StartingDate.
			if (item.StartDate != null)
			{
				if (item.Kind == KindActivity.Homework)
				{
					headerDetailLayout.Children.Add(this.pairLabel(AppResources.DueDate, item.StartDate));
				}
				else if (item.Kind == KindActivity.CallSession)
				{
					headerDetailLayout.Children.Add(this.pairLabel(AppResources.Date, item.StartDate));
				}
				else
				{
					headerDetailLayout.Children.Add(this.pairLabel(AppResources.StartingDate, item.StartDate));
				}
			}
			
			// Homework never shows a starting hour. A CallSession with both a date and a time gets
			// two pairs side by side.
			if (item.StartTime != null && item.Kind != KindActivity.Homework)
			{
				headerDetailLayout.Children.Add(this.pairLabel(AppResources.StartingHour, item.StartTime));
			}		
		}

		/// <summary>
		/// Returns a horizontal stack holding a bold gray key label followed by a plain gray value
		/// label. Both use the Micro size, with 1 unit of spacing between them.
		/// </summary>
		StackLayout pairLabel(string key, string value)
		{
			var stackLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand, Orientation = StackOrientation.Horizontal, Spacing = 1 };

			stackLayout.Children.Add(new Label { Text = key, TextColor = Color.Gray, FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), FontAttributes = FontAttributes.Bold});
			stackLayout.Children.Add(new Label { Text = value, FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = Color.Gray });

			return stackLayout;
		}
	}
}
