/*
 * Shared colour constants and Xamarin.Forms styles, kept as static read-only fields that are built
 * once, when the Styles class is first used. The style fields read from the nested Colors class,
 * so changing a colour here also changes every style that refers to it. Each Style targets either
 * Label or Button. Font sizes come from Device.GetNamedSize, so the actual point size can differ
 * by platform. Pages can assign these Style objects directly to a view's Style property.
 */
using Xamarin.Forms;

namespace Config
{
    public static class Styles
    {
        /// <summary>
        /// Palette used by the styles below and available to pages directly. The fields are
        /// read-only, so a colour changes only by editing its hex string here.
        /// </summary>
        public static class Colors
        {
            public static readonly Color PrimaryColor = Color.FromHex("#00C2EF");
            public static readonly Color SecondaryColor = Color.FromHex("#9CD119");
            public static readonly Color ThirdColor = Color.FromHex("#FF9500");
            public static readonly Color TitleColor = Color.FromHex("#6B6B6B");
            public static readonly Color SubtitleColor = Color.FromHex("#B8B8B8");

            public static readonly Color PlaceholderColor = Color.FromHex("#E3E3E3");
            public static readonly Color FacebookColor = Color.FromHex("#0065A7");
            public static readonly Color DarkColor = Color.FromHex("#1A1A1A");

            public static readonly Color SeparatorColor = Color.FromHex("#F8F8F8");

            public static readonly Color ApprovedColor = Color.FromHex("#B2D16E");
            public static readonly Color FailedColor = Color.FromHex("#FE2121");
        }

        #region Styles

        /// <summary>
        /// Bold, small, vertically centred label text. LabelTextStyle below has the same setters
        /// except the bold one.
        /// </summary>
        public static readonly Style BoldLabelTextStyle = new Style(typeof(Label))
        {
            Setters =
                {
                    new Setter{Property = Label.FontAttributesProperty, Value = FontAttributes.Bold},
                    new Setter{Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label))},
                    new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center}
                }
        };

        public static readonly Style LabelTextStyle = new Style(typeof(Label))
        {

            Setters =
                {
                    new Setter{Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label))},
                    new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center}
                }
        };

        /// <summary>
        /// The background comes from Colors.FacebookColor. The font size is resolved for
        /// typeof(Button) rather than Label, because GetNamedSize takes the target view type into
        /// account.
        /// </summary>
        public static readonly Style FacebookButtonStyle = new Style(typeof(Button))
        {

            Setters =
                {
                    new Setter{Property = Button.BackgroundColorProperty, Value = Colors.FacebookColor},
            new Setter {Property = Button.FontSizeProperty, Value = Device.GetNamedSize (NamedSize.Small, typeof(Button))},
                    new Setter{Property = Button.TextColorProperty, Value = Color.White},
                    new Setter{Property = Button.FontAttributesProperty, Value = FontAttributes.Bold},
                }
        };
        /// <summary>
        /// Same setters as FacebookButtonStyle, except the background uses Colors.PrimaryColor.
        /// Setter order does not matter, because each setter targets a different property.
        /// </summary>
        public static readonly Style ActiveButtonStyle = new Style(typeof(Button))
        {
            Setters =
                {
                     new Setter{Property = Button.BackgroundColorProperty, Value = Colors.PrimaryColor},
                    new Setter{Property = Button.TextColorProperty, Value = Color.White},
                    new Setter{Property = Button.FontAttributesProperty, Value = FontAttributes.Bold},
            new Setter {Property = Button.FontSizeProperty, Value = Device.GetNamedSize (NamedSize.Small, typeof(Button))},
                }
        };
        /// <summary>
        /// Header label style: TitleColor, bold, vertically centred, and one named size step
        /// (Medium) above the Small size of the other label styles here.
        /// </summary>
        public static readonly Style TitleStyle = new Style(typeof(Label))
        {
            Setters =
                {
                    new Setter{Property = Label.TextColorProperty, Value = Colors.TitleColor},
                    new Setter{Property = Label.FontAttributesProperty, Value = FontAttributes.Bold},
                    new Setter{Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label))},
                    new Setter{Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                }
        };
        /// <summary>
        /// Sets only colour and size, so weight and alignment keep the Label defaults or whatever
        /// the page assigns.
        /// </summary>
        public static readonly Style SubtitleStyle = new Style(typeof(Label))
        {
            Setters =
                {
                    new Setter{Property = Label.TextColorProperty, Value = Colors.SubtitleColor},
            new Setter {Property = Label.FontSizeProperty, Value = Device.GetNamedSize (NamedSize.Small, typeof(Label))},
                }
        };
        #endregion
    }
}
