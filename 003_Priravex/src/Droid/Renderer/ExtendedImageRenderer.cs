/*
 * Extends the standard image renderer so that an Android long click on the image calls
 * RaiseLongPressed on the ExtendedImage element. The constructor attaches the handler, and
 * OnElementChanged stores the element that the handler calls.
 */
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Priravex.Droid;
using Priravex.Droid.Renderer;
using Priravex.Control;

[assembly: ExportRenderer(typeof(ExtendedImage), typeof(ExtendedImageRenderer))]

namespace Priravex.Droid.Renderer
{
    public class ExtendedImageRenderer : ImageRenderer
    {
        ExtendedImage view;

        public ExtendedImageRenderer()
        {
            // The handler reads view when the click happens, so it uses the element that was
            // stored last.
            LongClick += (sender, e) => view.RaiseLongPressed();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                view = (ExtendedImage)e.NewElement;
            }
        }
    }
}
