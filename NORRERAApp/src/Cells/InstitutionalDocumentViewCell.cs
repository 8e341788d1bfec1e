/*
 * Shows an institutional document as a colored type tag, a title and detail text above a
 * separator. The labels are not bound. OnBindingContextChanged copies the values straight from an
 * InstitutionalDocument, and any other context leaves the previous text showing.
 */
using Garledor.UI.Controls;
using NORRERA.App.Models;
using Xamarin.Forms;
using Config;

namespace NORRERA.App.Cells
{
    public class InstitutionalDocumentViewCell : ViewCell
    {
        CustomLabel _documentTypeLabel;
        CustomLabel _titleLabel;

        CustomLabel _descriptionLabel;

        public InstitutionalDocumentViewCell()
        {
            var mainLayout = new StackLayout { Spacing = 5, Padding = new Thickness(20, 10, 20, 10) };

            // Start alignment keeps the tag only as wide as its text, so the rounded background
            // hugs the type name.
            _documentTypeLabel = new CustomLabel { HorizontalOptions = LayoutOptions.Start, TextColor = Color.White, CornerRadius = 5f};
            mainLayout.Children.Add(_documentTypeLabel);

            _titleLabel = new CustomLabel { Style = Styles.TitleStyle };
            mainLayout.Children.Add(_titleLabel);

            _descriptionLabel = new CustomLabel { Style = Styles.SubtitleStyle, LineSpacing = 1.5f };
            mainLayout.Children.Add(_descriptionLabel);

			var boxView = new BoxView { BackgroundColor = Styles.Colors.SeparatorColor, HeightRequest = 1 };

            mainLayout.Children.Add(new StackLayout
            {
                Children = { boxView },
                Padding = new Thickness(0, 10, 0, 0)
            });

            View = mainLayout;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
           
            var item = BindingContext as InstitutionalDocument;
            if (item == null)
            {
                return;
            }
            
            // ColorDocumentType is parsed as a hex color string. The two spaces on each side of
            // DocumentType pad the text inside the colored background.
            _documentTypeLabel.BackgroundColor = Color.FromHex(item.ColorDocumentType);
            _documentTypeLabel.Text = "  " + item.DocumentType + "  ";
         
			_titleLabel.Text = item.Title;
        
            _descriptionLabel.Text = item.Detail;
        }
    }
}
