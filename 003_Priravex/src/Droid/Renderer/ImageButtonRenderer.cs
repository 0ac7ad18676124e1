/*
 * Renders the shared ImageButton as an Android button whose background is an app drawable named by
 * the element's SourceName. The background is set when an element is attached and again on every
 * property change of the element, whatever property changed, so a new SourceName takes effect at
 * once. The lookup uses the app's drawable resources in the com.tellenor.priravex package.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Priravex.Droid;
using Priravex.Droid.Renderer;
using Priravex.Control;
using Java.IO;
using Android.Util;
using Android.Content.Res;
using Android.Content;

[assembly: ExportRenderer(typeof(Priravex.Control.ImageButton), typeof(ImageButtonRenderer))]

namespace Priravex.Droid.Renderer
{
    public class ImageButtonRenderer : ButtonRenderer
    {
        /// <summary>
        /// Holds the attached element, while the image updates read Element instead.
        /// </summary>
        Xamarin.Forms.Button view;

        public ImageButtonRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // The cast requires the attached element to be a Priravex ImageButton.
                view = (Priravex.Control.ImageButton)e.NewElement;
            }

            if (this.Element != null)
            {
                UpdateImage(this.Element as Priravex.Control.ImageButton);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Every property change reloads the drawable, including changes that have nothing to
            // do with the image.
            UpdateImage(this.Element as Priravex.Control.ImageButton);
        }

        void UpdateImage(Priravex.Control.ImageButton box)
        {
            // With a null SourceName the current background is left as it is.
            if (box.SourceName != null)
            {
                // Only ".png" is stripped from the name, so "x.png" gives "x". The "Priravex."
                // prefix stays.
                var drawable = this.Resources.GetDrawable(this.Resources.GetIdentifier(box.SourceName.Replace(".png", string.Empty), "drawable", "com.tellenor.priravex"));

                // Replaces the native button's whole background drawable.
                Control.SetBackground(drawable);
            }
        }
    }
}
