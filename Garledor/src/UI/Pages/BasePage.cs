/*
 * Provides the base for the app's pages: the constructor titles the page from ScreenName, runs
 * Preload, blanks the back-button text and then builds either the phone or the tablet UI. The
 * nested RelativeLayoutManager places views in a RelativeLayout on a grid of equal columns inside
 * a padding, with each position held as a constraint that is re-evaluated on every layout pass.
 * Analytics reads the AnalyticsAttribute arguments on the page type, hooks Clicked on fields
 * marked with AnalyticsTrackEventAttribute to TrackEvent, and reports the screen.
 */
using Garledor.Core.Attributes;
using Garledor.Core.Dependencies.Analytics;
using Garledor.Core.Services;
using Garledor.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Garledor.UI.Pages
{
    /// <summary>
    /// Subclasses must supply ScreenName and both UI builders, and all three run from this class's
    /// constructor.
    /// </summary>
    public abstract class BasePage : ContentPage
    {
        /// <summary>
        /// Retrieve the current page name to be tracked on analytics
        /// </summary>
        protected abstract string ScreenName { get; }

        //------------------------------------------------
        /// <summary>
        /// Layout helper for phone
        /// </summary>
        public class RelativeLayoutManager
        {
            /// <summary>
            /// Views passed to the Position methods are added to this layout.
            /// </summary>
            public RelativeLayout Layout;
            /// <summary>
            /// The constraint lambdas read this field each time they run, so replacing it later
            /// moves views on the next layout pass.
            /// </summary>
            public LayoutPadding Padding;

            public RelativeLayoutManager(RelativeLayout layout, LayoutPadding padding = null)
            {
                this.Layout = layout;
                // A null padding becomes zero on every side, so the lambdas never dereference
                // null.
                this.Padding = padding == null ? new LayoutPadding(0, 0, 0, 0) : padding;
            }

            /// <summary>
            /// Equals the number of LayoutColumns members, currently 7, so adding a member narrows
            /// every column.
            /// </summary>
            static int columns
            {
                get
                {
                    return Enum.GetNames(typeof(LayoutColumns)).Length;
                }
            }

            /// <summary>
            /// For a 380-wide parent with Left=10 and Right=10, a column is 360/7 ≈ 51.43, and
            /// Three gives about 154.29.
            /// </summary>
            Constraint GetWidthOnLayout(LayoutColumns width)
            {
                var colwidth = (int)width;
                return Constraint.RelativeToParent((p) => (p.Width - (Padding.Left + Padding.Right)) / RelativeLayoutManager.columns * colwidth);

            }

            /// <summary>
            /// Positions element in the column grid, either at the top padding or below
            /// aboveLayout, with a height fixed to its HeightRequest.
            /// </summary>
            public void PositionOnRelative(View element, LayoutColumns width, LayoutColumns offset = 0, Layout aboveLayout = null, float extraY = 0)
            {
                ValidateView(element);

                // With offset Two and 360 usable width, x = 360/7*2 + 10 ≈ 112.86; offset zero
                // pins the view to the left padding.
                Constraint x = (int)offset == 0 ?
                    Constraint.Constant(Padding.Left)
                    : Constraint.RelativeToParent((p) => (offset == LayoutColumns.One ? ((p.Width - (Padding.Left + Padding.Right)) / RelativeLayoutManager.columns * (int)offset) : ((p.Width - (Padding.Left + Padding.Right)) / RelativeLayoutManager.columns * (int)offset)) + Padding.Left);
                // aboveLayout's Y and Height are read on each layout pass, so the element follows
                // it when it moves or resizes.
                Constraint y = aboveLayout != null ? Constraint.RelativeToParent((p) => Padding.Top + aboveLayout.Y + aboveLayout.Height + extraY) : Constraint.RelativeToParent((p) => Padding.Top + extraY);

                Constraint w = GetWidthOnLayout(width);
                // The height is the HeightRequest at the time of the call, and later changes to
                // HeightRequest are not applied.
                Constraint h = Constraint.Constant((float)element.HeightRequest);
                Layout.Children.Add(element, x, y, w, h);
            }

            /// <summary>
            /// Uses the same left edge as referenceView and a top equal to the reference's top
            /// shifted down by this view's own HeightRequest plus extraY.
            /// </summary>
            public void PositionBeyond(View view, View referenceView, LayoutColumns width, float extraY = 0)
            {
                ValidateView(view);

                Constraint x = Constraint.RelativeToView(referenceView, (p, v) => v.X);
                Constraint y = Constraint.RelativeToView(referenceView, (p, v) => v.Y + (float)view.HeightRequest + extraY);
                Constraint w = GetWidthOnLayout(width);
                Constraint h = Constraint.Constant((float)view.HeightRequest);
                Layout.Children.Add(view, x, y, w, h);
            }

            /// <summary>
            /// The top is set so the view's bottom sits extraY above referenceView's top.
            /// </summary>
            public void PositionAbove(View view, View referenceView, LayoutColumns width, float extraY = 0)
            {
                ValidateView(view);

                Constraint x = Constraint.RelativeToView(referenceView, (p, v) => v.X);
                Constraint y = Constraint.RelativeToView(referenceView, (p, v) => v.Y - ((float)view.HeightRequest + extraY));
                Constraint w = GetWidthOnLayout(width);
                Constraint h = Constraint.Constant((float)view.HeightRequest);
                Layout.Children.Add(view, x, y, w, h);
            }

            /// <summary>
            /// x is the reference's right edge plus extraX plus offset whole columns; offset zero
            /// adds nothing.
            /// </summary>
            public void PositionRight(View view, View referenceView, LayoutColumns width, LayoutColumns offset = 0, float extraX = 0)
            {
                ValidateView(view);

                Constraint x = Constraint.RelativeToView(referenceView, (p, v) => v.X + v.Width + extraX + (offset == LayoutColumns.One ? ((p.Width - (Padding.Left + Padding.Right)) / RelativeLayoutManager.columns * (int)offset) : ((p.Width - (Padding.Left + Padding.Right)) / RelativeLayoutManager.columns * (int)offset)));
                Constraint y = Constraint.RelativeToView(referenceView, (p, v) => v.Y);
                Constraint w = GetWidthOnLayout(width);
                Constraint h = Constraint.Constant((float)view.HeightRequest);
                Layout.Children.Add(view, x, y, w, h);
            }

            /// <summary>
            /// x is moved left by this view's own column width plus extraX, so its right edge lands
            /// extraX before the reference's left edge.
            /// </summary>
            public void PositionLeft(View view, View referenceView, LayoutColumns width, float extraX = 0)
            {
                ValidateView(view);

                Constraint x = Constraint.RelativeToView(referenceView, (p, v) => v.X - (((p.Width - (Padding.Left + Padding.Right)) / RelativeLayoutManager.columns * (int)width) + extraX));
                Constraint y = Constraint.RelativeToView(referenceView, (p, v) => v.Y);
                Constraint w = GetWidthOnLayout(width);
                Constraint h = Constraint.Constant((float)view.HeightRequest);
                Layout.Children.Add(view, x, y, w, h);
            }
            /// <summary>
            /// Every Position method calls this first, so a view without a positive HeightRequest
            /// (Xamarin.Forms defaults it to -1) throws before it is added.
            /// </summary>
            void ValidateView(View view)
            {
                if (view.HeightRequest <= 0)
                    throw new Exception("Height is not definen for View.");
            }
        }

        /// <summary>
        /// Three through Seven continue from Two, giving values 3 to 7, and each value is used as a
        /// column count.
        /// </summary>
        public enum LayoutColumns
        {
            One = 1,
            Two = 2,
            Three,
            Four,
            Five,
            Six,
            Seven
        }

        public class LayoutPadding
        {
            public float Left, Right, Top, Bottom;

            /// <summary>
            /// The parameters run left, top, right, bottom, so positional calls must follow that
            /// order and not the order the fields are declared in.
            /// </summary>
            public LayoutPadding(float left = 0, float top = 0, float right = 0, float bottom = 0)
            {
                this.Left = left;
                this.Right = right;
                this.Top = top;
                this.Bottom = bottom;
            }
        }

        //------------------------------------------------

        void Analytics()
        {
            //Get Attributes with parameters from Page Class
            List<CustomAttributeData> basePageAttributeData = GetType()
                                                             .GetTypeInfo()
                                                             .CustomAttributes
                                                             .ToList();

            // Keeps only AnalyticsAttribute entries, each of which yields one screen parameter.
            List<CustomAttributeData> analyticsAttributeData = basePageAttributeData
                                                             .ToList()
                                                             .Where(x => x.AttributeType == typeof(AnalyticsAttribute))
                                                             .ToList();
            //Track custom Screen with Parameters
            if (analyticsAttributeData != null && analyticsAttributeData.Count > 0)
            {
                var analyticsTrackers = new Dictionary<AnalyticsParameters, string>();

                //Add Tracker to Variable analyticsTrackers
                foreach (var attributeData in analyticsAttributeData)
                {
                    // The first constructor argument is the parameter key and the second is its
                    // string value.
                    var parameters = attributeData.ConstructorArguments.ToArray();
                    if (parameters.Length > 0)
                    {
                        var key = (AnalyticsParameters)parameters[0].Value;
                        var value = (string)parameters[1].Value;
                        // Dictionary.Add throws if two attributes give the same key.
                        analyticsTrackers.Add(key, value);
                    }
                }

                // Click tracking is wired only when the page carries at least one
                // AnalyticsAttribute.
                BindAnalyticsEvents();

                //Create Analytics Track using Parameters
                var analyticsScreen = new AnalyticsScreen
                {
                    Name = ScreenName,
                    Parameters = analyticsTrackers
                };
                // Reports the screen under ScreenName, the same value used as the page title.
                Singleton<AnalyticsService>.Instance.TrackScreen(analyticsScreen);
            }
        }

        void BindAnalyticsEvents()
        {
            // GetRuntimeFields includes non-public fields, so private control fields can be
            // marked.
            var fields = GetType()
            .GetRuntimeFields()
            .Where(i =>
            i.GetCustomAttributes().Any(o =>
            o is AnalyticsTrackEventAttribute))
            .ToList();

            //Bind method (TrackEvent) to subobject Click event found in the page
            foreach (var field in fields)
            {
                // The field is read when binding runs, so the control must already be assigned by
                // then.
                object sender = field.GetValue(this);

                // GetDeclaredEvent searches only the runtime type of the field's value and not its
                // base types.
                var eventInfo = sender.GetType().GetTypeInfo().GetDeclaredEvent("Clicked");

                EventHandler handler = (s, e) => TrackEvent(s, e);

                // Re-creates the lambda's method as a delegate of the event's own handler type
                // with this page as target, which the reflection-based AddEventHandler needs.
                Delegate delegateHandler = handler.GetMethodInfo()
                    .CreateDelegate(eventInfo.EventHandlerType, this);

                eventInfo.AddEventHandler(sender, delegateHandler);
            }
        }

        /// <summary>
        /// Find the appropriate attribute from the business object
        /// </summary>
        /// <param name="sender">Business object</param>
        /// <param name="e">Event Arg</param>
        void TrackEvent(object sender, EventArgs e)
        {
            // Finds the field holding the clicked object by equality; null fields match nothing. A
            // sender that matches no field throws. Only the first match is used.
            var attr = GetType().GetRuntimeFields()
                                .Where(i => Equals(i.GetValue(this), sender))
                                .FirstOrDefault()
                                .GetCustomAttribute<AnalyticsTrackEventAttribute>();

            // Sends the event that the matched field's attribute describes.
            Singleton<AnalyticsService>.Instance.TrackEvent(attr.GetAnalyticsEvent());
        }

        protected void TrackSocialEvent(AnalyticsSocial analyticsSocial)
        {
            Singleton<AnalyticsService>.Instance.TrackSocialEvent(analyticsSocial);
        }

        /// <summary>
        /// Derived constructor bodies run only after this one finishes, so the overrides called
        /// here cannot rely on state those bodies set.
        /// </summary>
        public BasePage()
        {
            Title = ScreenName;

            // Runs before the UI builders, so subclasses can prepare what the UI needs.
            Preload();

            // The back button on pages pushed over this one shows no text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            // Idioms other than phone and tablet run neither builder and get no UI from this step.
            if (Device.Idiom == TargetIdiom.Phone)
                InitializePhoneUI(); 
            else if (Device.Idiom == TargetIdiom.Tablet)
                InitializeTabletUI();
           
        }

        protected virtual void Preload() { }

        protected abstract void InitializePhoneUI();

        protected abstract void InitializeTabletUI();
    }
}
