/*
 * Wraps one child and lets the user zoom and pan it. A double tap toggles the scale between 1 and
 * 5, a pinch adjusts the scale, and a pan moves the zoomed child within bounds. All three handlers
 * work on Content's Scale and Translation and share _currentScale and the committed offsets
 * _xOffset and _yOffset. Each gesture updates those offsets when it finishes, so the next one
 * starts from there. Every handler swallows exceptions, so a failure leaves the view as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Garledor.Core.Dependencies;
using Xamarin.Forms;

namespace Garledor.UI
{
    public class GesturesContainer : ContentView
    {
        #region Properties & Variables

        /// <summary>
        /// Read once in the constructor; the pan handler looks up the keys "width" and "height".
        /// </summary>
        Dictionary<string, float> _screenDimensions;
        /// <summary>
        /// Translation committed at the end of the last gesture; pan deltas are added to it.
        /// </summary>
        double _xOffset = 0;
        double _yOffset = 0;
        double _currentScale = 1;
        double _startScale = 1.0;
        double translationX;
        double translationY;
        #endregion

        public GesturesContainer()
        {
            var doubleTapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
            doubleTapGesture.Tapped += DoubleTapGesture_Tapped;
            var panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += PanGesture_PanUpdated;
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(doubleTapGesture);
            GestureRecognizers.Add(panGesture);
            GestureRecognizers.Add(pinchGesture);
            _screenDimensions = DependencyService.Get<IPlatform>().ScreenMeasures();
        }

        #region Methods

        void DoubleTapGesture_Tapped(object sender, EventArgs e)
        {
            TapGestureAction();
        }

        private void TapGestureAction()
        {
            try
            {
                _currentScale = _currentScale != 1 ? 1 : 5;

                Content.AnchorX = 0;
                Content.AnchorY = 0;
                // With the anchors at the top-left, shifting by half the size times (scale - 1)
                // keeps the centre in place. For example, width 100 at scale 5 gives TranslationX
                // -200, so content point 50 still lands at 50. At scale 1 the shift is 0.
                Content.TranslationX = -1 * ((Content.Width / 2) * (_currentScale - 1));
                Content.TranslationY = -1 * ((Content.Height / 2) * (_currentScale - 1));
                Content.Scale = _currentScale;
                _xOffset = Content.TranslationX;
                _yOffset = Content.TranslationY;
            }
            catch (Exception)
            {
            }
        }

        void PanGesture_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            try
            {
                switch (e.StatusType)
                {
                    case GestureStatus.Running:

                        // Translation is limited to the range from -abs(Width - scale × screen
                        // width) up to 0. For example, width 360, screen width 360 and scale 5
                        // give -1440 to 0, so the left edge never moves right of the container.
                        Content.TranslationX = Math.Max(Math.Min(0, _xOffset + e.TotalX), -Math.Abs(Content.Width - (_currentScale * _screenDimensions["width"])));
                        Content.TranslationY = Math.Max(Math.Min(0, _yOffset + e.TotalY), -Math.Abs(Content.Height - (_currentScale * _screenDimensions["height"])));

                        break;
                    case GestureStatus.Completed:
                        _xOffset = Content.TranslationX;
                        _yOffset = Content.TranslationY;

                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            try
            {
                if (e.Status == GestureStatus.Started)
                {
                    _startScale = Content.Scale;
                    Content.AnchorX = 0;
                    Content.AnchorY = 0;
                }
                if (e.Status == GestureStatus.Running)
                {
                    double current = _currentScale;

                    // e.Scale is the change since the last update, so the step is weighted by the
                    // scale at pinch start. Starting from 1 with e.Scale 1.1, this gives 1.1.
                    // Results under 1 are raised to 1.
                    current += (e.Scale - 1) * _startScale;

                    current = Math.Max(1, current);

                    // ScaleOrigin is a fraction of this view's size. originX/Y and distanceX/Y
                    // rescale it into the content's own frame, taking the committed offset into
                    // account.
                    double originX = (Content.X + _xOffset) / Width;
                    double distanceX = Width / (Content.Width * _startScale);
                    double offsetX = (e.ScaleOrigin.X - originX) * distanceX;

                    double originY = (Content.Y + _yOffset) / Height;
                    double distanceY = Height / (Content.Height * _startScale);
                    double offsetY = (e.ScaleOrigin.Y - originY) * distanceY;

                    double targetX = _xOffset - (offsetX * Content.Width) * (_currentScale - _startScale);
                    double targetY = _yOffset - (offsetY * Content.Height) * (_currentScale - _startScale);

                    translationX = targetX.Clamp(-Content.Width * (_currentScale - 1), 0);
                    translationY = targetY.Clamp(-Content.Height * (_currentScale - 1), 0);

                    // New scales above 1.5 are rejected, and the scale and translation then stay
                    // as they were. So after a double tap sets scale 5, a pinch step only takes
                    // effect if it brings current down to 1.5 or below.
                    if (current <= 1.5)
                    {
                        _currentScale = current;
                        Content.TranslationX = translationX;
                        Content.TranslationY = translationY;
                    }
                    Content.Scale = _currentScale;
                }
                // The translation reached is committed once the pinch ends, so the next pan or
                // pinch starts from it.
                if (e.Status == GestureStatus.Completed)
                {
                    _xOffset = Content.TranslationX;
                    _yOffset = Content.TranslationY;
                }
            }
            catch (Exception)
            {

            }

        }

        #endregion


        #region Commands

        /// <summary>
        /// ICommand that runs the given action on each Execute and ignores the parameter.
        /// CanExecute is always true, and this class never raises CanExecuteChanged.
        /// </summary>
        public class TapGestureCommand : ICommand
        {

            private Action _executeMethod;

            public TapGestureCommand(Action executeMethod)
            {
                _executeMethod = executeMethod;
            }

            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                _executeMethod.Invoke();
            }
        }

        #endregion

    }


    public static class DoubleExtensions
    {
        /// <summary>
        /// Raises self to min, then caps it at max: 7.Clamp(0, 3) is 3 and -2.Clamp(0, 3) is 0. If
        /// min exceeds max, max wins.
        /// </summary>
        public static double Clamp(this double self, double min, double max)
        {
            return Math.Min(max, Math.Max(self, min));
        }
    }
}
