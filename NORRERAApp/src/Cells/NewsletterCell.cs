/*
 * Builds a list cell for newsletter items: the constructor stacks a cover image, a title-and-date
 * row, a truncated description and a thin separator. The image, title and description are bound to
 * CoverUrl, Title and Detail on the binding context. When the context changes, a NewsLetters item
 * gets a local fallback image if CoverUrl is null, and its DatePublished is formatted into the
 * date label, which has no binding of its own.
 */
using System;
using Garledor.UI.Controls;
using Xamarin.Forms;

namespace NORRERA.App.Cells
{
	public class NewsletterCell : ViewCell
	{
		CustomImage _pictureImage;
		Label _dateLabel;
		Label _titleLabel;

		CustomLabel _descriptionLabel;

		public NewsletterCell ()
		{
			_pictureImage = new CustomImage
			{
				Aspect = Aspect.AspectFill,
				HeightRequest = 150,
				BorderRadius = 0.04
			};
			_pictureImage.SetBinding (CustomImage.SourceProperty, new Binding ("CoverUrl"));

			_dateLabel = new Label{
				Text = "...",
				FontSize = NORRERA.Config.AppConfig.ScreenWidth > 400 ? Device.GetNamedSize (NamedSize.Micro, typeof(Label)) : Device.OnPlatform<int> (10, 8, 10),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.End,
				TextColor = Color.Gray,
				WidthRequest = 150
			};

			_titleLabel = new Label {
				Text = "...",
				FontAttributes = FontAttributes.Bold,
				FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.FillAndExpand,
				TextColor = Color.Gray
			};
			_titleLabel.SetBinding (Label.TextProperty, new Binding ("Title"));

			// The title sits at the left, and the date label fills the remaining width with end
			// alignment, so the date lands at the right edge.
			var details = new StackLayout {
				Orientation = StackOrientation.Horizontal, 
				Children = { _titleLabel, _dateLabel},
			};

			_descriptionLabel = new CustomLabel {
				Text = "...",
				TextColor = Color.Gray,
				LineBreakMode = LineBreakMode.TailTruncation,
				LineSpacing = 1.3f,
				FontSize = Device.GetNamedSize (NamedSize.Micro, typeof(Label)),
			};
			_descriptionLabel.SetBinding (Label.TextProperty, new Binding ("Detail", BindingMode.Default));

			var boxviewbottom = new BoxView
			{
				BackgroundColor = Color.Gray.AddLuminosity(0.3),
				HeightRequest = 1,
				VerticalOptions = LayoutOptions.EndAndExpand
			};

			var stack = new StackLayout { 
				Padding = new Thickness (20, 10, 20, 10),
				Children = {
					_pictureImage, details, _descriptionLabel,
					new StackLayout{Children = { boxviewbottom }, HeightRequest = 10, }
				},
			};

			View = stack;
		}



		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();

			var norrera = this.BindingContext as Models.NewsLetters;

			if (norrera == null)
				return;

			// A fallback image is assigned only when CoverUrl is null; otherwise the binding
			// supplies the source.
			if (norrera.CoverUrl == null)
			{
				_pictureImage.Source = "marco_noticias_verde.png";
			}

			if (norrera.DatePublished != null) {
				// Parsing follows the current culture and throws if the text is not a date; the
				// result is shown as two-digit day, two-digit month and four-digit year.
				_dateLabel.Text = DateTime.Parse (norrera.DatePublished).ToString ("dd/MM/yyyy");
			}
		}
	}
}
