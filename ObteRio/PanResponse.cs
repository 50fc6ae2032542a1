using System;
using Xamarin.Forms;


namespace ObteRio
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// If min exceeds max, max wins: 5.Clamp(3, 1) returns 1.
        /// </summary>
        public static double Clamp(this double self, double min, double max)
        {
            return Math.Min(max, Math.Max(self, min));
        }
    }

    /// <summary>
    /// Wraps one child and zooms it by pinch between 1x and about 2x, keeping its edges inside the
    /// container.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        double currentScale = 1;
        double startScale = 1;
        double xOffset = 0;
        double yOffset = 0;
        double xOffsetPan = 0;
        double yOffsetPan = 0;

        public PinchToZoomContainer()
        {
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinchGesture);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {

            if (e.Status == GestureStatus.Started)
            {
                // Anchoring at the top-left corner makes translation offsets measure from that
                // corner, which the clamps below rely on.
                startScale = Content.Scale;
                Content.AnchorX = 0;
                Content.AnchorY = 0;
            }
            if (e.Status == GestureStatus.Running)
            {
                // currentScale is clamped to 2 below, so it never passes 2 and this branch only
                // guards the cap.
                if (currentScale > 2.0)
                {
                    Content.Scale = 2;
                }
                else
                {
                    // Calculate the scale factor to be applied. 
                    currentScale += (e.Scale - 1) * startScale;
                    // Never shrinks below original size nor grows past 2x, so the translation range
                    // below is never positive and matches the scale that is set.
                    currentScale = currentScale.Clamp(1, 2);

                    // The ScaleOrigin is in relative coordinates to the wrapped user interface element,
                    // so get the X pixel coordinate.
                    double relX = (Content.X + xOffset) / Width;

                    // Get the width of the user interface element wrapped by this container.
                    double width = Width / (Content.Width * startScale);

                    // The previous scale factor has to be taken into account when calculating the next TranslationX value
                    double x = (e.ScaleOrigin.X - relX) * width;

                    // The ScaleOrigin is in relative coordinates to the wrapped user interface element,
                    // so get the Y pixel coordinate.
                    double relY = (Content.Y + yOffset) / Height;

                    // Get the height of the user interface element wrapped by this container.
                    double height = Height / (Content.Height * startScale);

                    // The previous scale factor has to be taken into account when calculating the next TranslationY value
                    double y = (e.ScaleOrigin.Y - relY) * height;

                    // Apply translation based on the change in origin.
                    double toTranslateX = xOffset - (x * Content.Width) * (currentScale - startScale);
                    double toTranslateY = yOffset - (y * Content.Height) * (currentScale - startScale);

                    // Keeps the content covering the container: at scale 1.5 and width 300,
                    // TranslationX stays between -150 and 0.
                    Content.TranslationX = toTranslateX.Clamp(-Content.Width * (currentScale - 1), 0);
                    Content.TranslationY = toTranslateY.Clamp(-Content.Height * (currentScale - 1), 0);

                    Content.Scale = currentScale;
                }
            }
            if (e.Status == GestureStatus.Completed)
            {
                // Past the 2x cap the stored offsets are kept, so the next pinch starts from the
                // last in-range translation.
                if (currentScale > 2.0)
                { 
                    currentScale = Content.Scale;
                }
                else
                {
                    // Store the translation delta's of the wrapped user interface element.
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                }
            }
        }

        /// <summary>
        /// Not attached to any gesture recognizer in this class, so it only runs if wired up
        /// elsewhere.
        /// </summary>
        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (currentScale == 1)
                return;

            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // Pan limits use the main page size, not this container's, so they match only
                    // when the container fills the page.
                    Content.TranslationX = Math.Max(Math.Min(0, xOffset + e.TotalX), -Math.Abs(Content.Width - Application.Current.MainPage.Width));
                    Content.TranslationY = Math.Max(Math.Min(0, yOffset + e.TotalY), -Math.Abs(Content.Height - Application.Current.MainPage.Height));
                    break;
                case GestureStatus.Completed:
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }

    }
}
