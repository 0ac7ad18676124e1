/*
 * Draws the shared RoundedBox as an Android view with a GradientDrawable background built from the
 * element's color, corner radius, border width and border color. It also forwards Android long
 * clicks to the element's RaiseLongPressed. The background is rebuilt when an element is attached
 * and on every property change of the element.
 */
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Graphics.Drawables;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Priravex.Droid;
using Priravex.Droid.Renderer;

using Priravex.Control;

[assembly: ExportRenderer(typeof(RoundedBox), typeof(RoundedBoxRenderer))]

namespace Priravex.Droid.Renderer
{
    public class RoundedBoxRenderer : BoxRenderer
    {
        RoundedBox view;

        public RoundedBoxRenderer()
        {
            // The handler reads view when the click happens, so it calls the element stored last.
            LongClick += (sender, e) => view.RaiseLongPressed();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                view = (RoundedBox)e.NewElement;
            }

            if (this.Element != null)
            {
                UpdateCornerRadius(this.Element as RoundedBox);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            UpdateCornerRadius(this.Element as RoundedBox);
        }

        void UpdateCornerRadius(RoundedBox box)
        {
            var gradientDrawable = new GradientDrawable();
            gradientDrawable.SetColor(box.Color.ToAndroid());
            // The radius goes to the drawable unconverted, and GradientDrawable takes pixels, so a
            // CornerRadius of 10 is 10 px.
            gradientDrawable.SetCornerRadius((float) box.CornerRadius);
            // Border width is truncated to whole pixels, so 1.5 becomes 1.
            gradientDrawable.SetStroke((int)box.BorderWidth, box.BorderColor.ToAndroid());

            // Sets the background of the renderer view itself.
            Background = gradientDrawable;
        }
    }
}
