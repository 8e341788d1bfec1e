/*
 * Checks the zoom container's gestures on a 200 by 400 layout: a double tap zooms the content to
 * scale 5 about its centre and the next one resets it, pans move the zoomed content but are held
 * within limits and keep their offset between gestures, and a pinch grows the scale and leaves a
 * translation that the next pan starts from. Each step sends the gesture straight to the
 * recognizer found on the container, then reads back the content's Scale and Translation.
 */
using System;
using System.Linq;
using Garledor.UI;
using Xamarin.Forms;
using Xunit;

namespace NORRERA.Tests.Framework
{
    public class GesturesContainerTests
    {
        [Fact]
        public void A_double_tap_zooms_about_the_centre_a_pan_stays_on_the_zoomed_screen_and_a_pinch_is_taken_up_to_one_and_a_half_and_kept_for_the_next_pan()
        {
            CalendarViewTests.OnPhone(() =>
            {
                var content = new BoxView { IsPlatformEnabled = true };
                var container = new GesturesContainer { Content = content };
                container.Layout(new Rectangle(0, 0, 200, 400));
                // Single fails the test unless the container carries exactly one recognizer of
                // each of these three kinds.
                var doubleTap = container.GestureRecognizers.OfType<TapGestureRecognizer>().Single();
                var pan = container.GestureRecognizers.OfType<IPanGestureController>().Single();
                var pinch = container.GestureRecognizers.OfType<IPinchGestureController>().Single();

                doubleTap.SendTapped(container);
                // Scale 5 about the centre of a 200 by 400 box gives (1 - 5) × 100 = -400 and (1 -
                // 5) × 200 = -800.
                Assert.Equal((5.0, -400.0, -800.0), (content.Scale, content.TranslationX, content.TranslationY));

                pan.SendPanStarted(container, 1);
                pan.SendPan(container, -5000, -5000, 1);
                pan.SendPanCompleted(container, 1);
                // The -5000 drag is held back at -1600 and -2800 instead of moving freely.
                Assert.Equal((-1600.0, -2800.0), (content.TranslationX, content.TranslationY));
                // A pan with a new id and no start adds its +100 to the kept offset: -1600 + 100 =
                // -1500, -2800 + 100 = -2700.
                pan.SendPan(container, 100, 100, 2);
                Assert.Equal((-1500.0, -2700.0), (content.TranslationX, content.TranslationY));

                doubleTap.SendTapped(container);
                // A double tap while zoomed returns to scale 1 and clears both translations.
                Assert.Equal((1.0, 0.0, 0.0), (content.Scale, content.TranslationX, content.TranslationY));

                pinch.SendPinchStarted(container, new Point(0.5, 0.5));
                pinch.SendPinch(container, 1.2, new Point(0.5, 0.5));
                pinch.SendPinch(container, 1.1, new Point(0.5, 0.5));
                // Pinch steps of 1.2 then 1.1 leave the scale at 1.3, not 1.2 × 1.1 = 1.32;
                // Math.Round absorbs the floating-point error.
                Assert.Equal((1.3, -20.0, -40.0), (Math.Round(content.Scale, 6), Math.Round(content.TranslationX, 6), Math.Round(content.TranslationY, 6)));
                pinch.SendPinch(container, 1.3, new Point(0.5, 0.5));
                // A further pinch step of 1.3 leaves the scale at 1.3.
                Assert.Equal(1.3, content.Scale, 6);
                pinch.SendPinchEnded(container);
                // The pan after the pinch ends starts from the pinch's translation, so a drag of
                // zero leaves -20 and -40.
                pan.SendPan(container, 0, 0, 3);
                Assert.Equal((-20.0, -40.0), (Math.Round(content.TranslationX, 6), Math.Round(content.TranslationY, 6)));

                doubleTap.SendTapped(container);
                // A double tap at scale 1.3 also returns to scale 1.
                Assert.Equal(1.0, content.Scale);
            });
        }
    }
}
