/*
 * Android renderer for CustomLabel that draws the label's background itself as a rounded
 * rectangle. On attach and on each property change it moves any non-transparent Forms background
 * color into its own BackgroundColor property. It then resets the element's color to transparent,
 * so the base renderer paints no square background. DrawChild fills a rounded rect with the stored
 * color before the text is drawn. Padding and line spacing are applied to the native TextView in
 * the same passes.
 */
using System.ComponentModel;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Garledor.UI.Controls;
using Garledor.Droid.Renderers;
using Android.Content;

[assembly: ExportRenderer(typeof(CustomLabel), typeof(DroidCustomLabel))]
namespace Garledor.Droid.Renderers
{
    public class DroidCustomLabel : LabelRenderer
    {
        protected Xamarin.Forms.Color BackgroundColor { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // Setup runs only when a new element is attached, not when an element is being
            // replaced or detached.
            if (e.OldElement != null || Element == null)
            {
                return;
            }
            var customLabel = (CustomLabel)Element;
            Control.SetPadding(0, 10, 0, 10);
            SetControlBackground();
            SetLineSpacing(customLabel);
            UpdateLayout();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (this == null)
            {
                return;
            }
            var customLabel = (CustomLabel)Element;
            SetControlBackground();
            SetLineSpacing(customLabel);
            UpdateLayout();
        }

        void SetControlBackground()
        {
            // Setting the element to transparent raises another property change that comes back
            // here, and this check keeps that transparent value from overwriting the stored color.
            if (Element.BackgroundColor != Xamarin.Forms.Color.Transparent)
            {
                BackgroundColor = Element.BackgroundColor;
            }
            Element.BackgroundColor = Xamarin.Forms.Color.Transparent;
        }
        void SetLineSpacing(CustomLabel customLabel)
        {
            // Adds 1 pixel of extra spacing and uses the control's LineSpacing as the multiplier.
            Control.SetLineSpacing(1, customLabel.LineSpacing);
        }

        protected override bool DrawChild(Android.Graphics.Canvas canvas, Android.Views.View child, long drawingTime)
        {
            var element = (this.Element as CustomLabel);

            Android.Graphics.Rect docRect = new Android.Graphics.Rect();
            Android.Graphics.Paint paint = new Android.Graphics.Paint();
            paint.Color = BackgroundColor.ToAndroid();
            paint.AntiAlias = true;

            this.GetDrawingRect(docRect);
            // Scales the Forms corner radius from element units to native pixels: a label 200
            // units wide drawn 600 px wide with CornerRadius 10 gets a 30 px radius.
            var radius = (((float)docRect.Width() / (float)element.Width) * (float)element.CornerRadius);
            canvas.DrawRoundRect(new Android.Graphics.RectF(docRect), radius, radius, paint);

            canvas.Save();
            var result = base.DrawChild(canvas, child, drawingTime);
            canvas.Restore();
            paint.Dispose();
            return result;
        }
    }
}
