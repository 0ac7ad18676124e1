/*
 * Renders the shared ColorWheel control as an Android ImageView whose background is a wheel image
 * loaded from the app's drawables. OnElementChanged loads that drawable once, keeps the element
 * and calls drawColorWheel, which builds the view and its touch handler. On a touch down or move
 * inside the view, the handler reads the pixel under the finger from the wheel bitmap. If that
 * pixel is not black, it redraws the background as the wheel plus a black-outlined circle in that
 * color centered on the touch, then passes the color to the element through SetColor.
 * colorWheelDrawable stays the bottom layer of every stack built after that.
 */
using System;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using Android.Content.Res;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Priravex.Droid.Renderer;
using Priravex.Control;

[assembly: ExportRenderer(typeof(ColorWheel), typeof(ColorWheelRenderer))]

namespace Priravex.Droid.Renderer
{
    public class ColorWheelRenderer : ViewRenderer<ColorWheel, ImageView>
    {
        /// <summary>
        /// Cursor sizes are in pixels for a 900-pixel-wide wheel and are scaled to the real width of
        /// the wheel view.
        /// </summary>
        const int cursorSize = 160;
        /// <summary>
        /// The outline circle is two reference pixels wider than the color circle, so a black rim
        /// shows around the colored cursor.
        /// </summary>
        const int cursorStrokesSize = cursorSize + 2;
        /// <summary>
        /// Reference width that the cursor sizes are scaled against.
        /// </summary>
        const int normalWidthColorWheelBitmap = 900;
        const int normalHeightColorWheelBitmap = 900;

        /// <summary>
        /// The Forms element, kept so the touch handler can report the picked color.
        /// </summary>
        ColorWheel colorWheel;
		/// <summary>
		/// Wheel image loaded in OnElementChanged and reused as layer 0 of every layered
		/// background.
		/// </summary>
		Drawable colorWheelDrawable;

        void drawColorWheel()
        {
			var colorwheelview = new ImageView(Context);
			// This variable is reassigned on later touches, and the handler's closure always reads
			// the current stack, whose layer 0 is always the wheel image.
			LayerDrawable colorwheelDrawableLayered = new LayerDrawable(new Drawable[] { colorWheelDrawable });
            colorwheelview.SetBackground(colorwheelDrawableLayered);
            colorwheelview.Touch += (sender, args) =>
            {
                if (args.Event.Action == MotionEventActions.Down || args.Event.Action == MotionEventActions.Move)
                {
					// The cast assumes the wheel drawable is a BitmapDrawable.
					var colorWheelBitmap = (colorwheelDrawableLayered.GetDrawable(0) as BitmapDrawable).Bitmap;

					var x = (int)args.Event.GetX();
					var y = (int)args.Event.GetY();

					// Points outside the view are ignored, so GetPixel, which scales the view's
					// point to the stretched bitmap, never gets an out-of-range coordinate.
					if (x < colorwheelview.Width && y < colorwheelview.Height && x >= 0 && y >= 0)
                    {
						// The point is scaled from view to bitmap coordinates: a 900-px bitmap
						// shown in a 450-px view turns a touch at x=100 into bitmap column 200.
						var pixel = colorWheelBitmap.GetPixel(x * colorWheelBitmap.Width / colorwheelview.Width, y * colorWheelBitmap.Height / colorwheelview.Height);
						// Alpha is dropped, and only the RGB channels reach the Forms color.
						var color = Xamarin.Forms.Color.FromRgb(Android.Graphics.Color.GetRedComponent(pixel), Android.Graphics.Color.GetGreenComponent(pixel), Android.Graphics.Color.GetBlueComponent(pixel));

                        // A black pixel picks no color: the stored stack goes back to the wheel
                        // alone and SetColor is not called.
                        if (color.R == 0 && color.G == 0 && color.B == 0)
                        {
						    colorwheelDrawableLayered = new LayerDrawable(new Drawable[] { colorWheelDrawable });
                        }
                        else
                        {
                            var circle = new ShapeDrawable(new OvalShape());
                            circle.Paint.SetStyle(Paint.Style.Fill);
                            circle.Paint.Color = color.ToAndroid();
                            circle.Paint.StrokeWidth = 1;

                            // circle2 is the black outline, placed under the colored circle.
                            var circle2 = new ShapeDrawable(new OvalShape());
                            circle2.Paint.SetStyle(Paint.Style.FillAndStroke);
                            circle2.Paint.Color = Android.Graphics.Color.Black;
                            circle2.Paint.StrokeWidth = 2;

                            // On a 450-wide view the cursor is 160*450/900 = 80 px and the
                            // outline is 162*450/900 = 81 px.
                            int newCursorSize = (int)(cursorSize * colorwheelview.Width / (float)normalWidthColorWheelBitmap);
                            int newCusorStrokesSize = (int)(cursorStrokesSize * colorwheelview.Width / (float)normalWidthColorWheelBitmap);
							colorwheelDrawableLayered = new LayerDrawable(new Drawable[] { colorWheelDrawable, circle2, circle });
                            // Insets center each circle on the touch point. With width 450, x=200
                            // and an outline of 81, the left inset is 200-40=160 and the right is
                            // 450-200-40=210, which leaves an 80-px box.
                            colorwheelDrawableLayered.SetLayerInset(1, x - (newCusorStrokesSize >> 1), y - (newCusorStrokesSize >> 1), colorwheelview.Width - x - (newCusorStrokesSize >> 1), colorwheelview.Height - y - (newCusorStrokesSize >> 1));
							colorwheelDrawableLayered.SetLayerInset(2, x - (newCursorSize >> 1), y - (newCursorSize >> 1), colorwheelview.Width - x - (newCursorSize >> 1), colorwheelview.Height - y - (newCursorSize >> 1));

							colorwheelview.SetBackground(colorwheelDrawableLayered);

                            // Reports the color to the shared control only after the cursor has
                            // been drawn.
                            colorWheel.SetColor(color);
						}
					}
                    else
                    {
						// A touch outside the view resets the stored stack the same way as a black
						// pixel.
						colorwheelDrawableLayered = new LayerDrawable(new Drawable[] { colorWheelDrawable });
					}
				}
			};

            colorwheelview.SetScaleType(ImageView.ScaleType.FitXy);
            // From here on Control is non-null, so later element changes skip building the view.
            SetNativeControl(colorwheelview);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
        }
            
        protected override void OnElementChanged(ElementChangedEventArgs<ColorWheel> e)
        {
            base.OnElementChanged(e);

            // The view is built only for the first element; later changes keep the first element
            // and its drawable.
            if (Control == null)
            {
				// The drawable name is SourceName with ".png" and "Priravex." removed, so
				// "Priravex.x.png" gives "x".
				colorWheelDrawable = this.Resources.GetDrawable(this.Resources.GetIdentifier(e.NewElement.SourceName.Replace(".png", string.Empty).Replace("Priravex.", string.Empty), "drawable", "com.tellenor.priravex"));
				colorWheel = e.NewElement;

                drawColorWheel();
            }
        }
    }
}
