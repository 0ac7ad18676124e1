// Stand-in for Android.Views, Android.Widget, Android.Graphics and Android.Util: plain views, drawables, bitmaps and Log.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Views;

namespace Android.Views
{
    public enum Keycode
    {
        Back = 4
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2
    }

    [Flags]
    public enum SoftInput
    {
        StateAlwaysHidden = 3
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128
    }

    public sealed class Window : Java.Lang.Object
    {
        internal Window() { }

        public WindowManagerFlags Flags { get; private set; }
        public SoftInput SoftInputMode { get; private set; }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        float x, y;

        public MotionEventActions Action { get; private set; }

        public float GetX() => x;

        public float GetY() => y;

        /// <summary>
        /// The down and event times and the meta state are dropped here, while Android keeps them
        /// on the event.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent { Action = action, x = x, y = y };
    }

    // PerformClick, PerformLongClick and DispatchTouchEvent are how a finger reaches a view.
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public Resources Resources => Context.Resources;
        public int Id { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        // Pixels, as the layout gives them (ViewRenderer lays its control out over the element).
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Focusable { get; set; }
        public bool Clickable { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public Drawable Background { get; set; }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;

        public void SetBackground(Drawable background) => Background = background;

        /// <summary>
        /// Only the view itself is matched here and a ViewGroup holds no children, while Android
        /// searches the whole view tree under a group.
        /// </summary>
        public T FindViewById<T>(int id) where T : View => Id == id ? this as T : null;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public bool PerformLongClick()
        {
            var e = new LongClickEventArgs(true);
            LongClick?.Invoke(this, e);
            return LongClick != null && e.Handled;
        }

        public bool DispatchTouchEvent(MotionEvent e)
        {
            var args = new TouchEventArgs(true, e);
            Touch?.Invoke(this, args);
            return Touch != null && args.Handled;
        }

        /// <summary>
        /// Setting Width or Height does not call this here; Android calls it when layout changes
        /// the view's size.
        /// </summary>
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        Drawable[] compoundDrawables = new Drawable[4];

        public TextView(Context context) : base(context) { }

        public string Text { get; set; }
        public string Hint { get; set; }
        public int CompoundDrawablePadding { get; set; }

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) =>
            compoundDrawables = new[] { left, top, right, bottom };

        public Drawable[] GetCompoundDrawables() => compoundDrawables;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        /// <summary>
        /// Ignored here; on Android it sets how the image is scaled into the view.
        /// </summary>
        public void SetScaleType(ScaleType scaleType) { }

        public enum ScaleType
        {
            FitXy
        }
    }

    public enum ToastLength
    {
        Short,
        Long
    }

    // A shown toast is in Showing (main thread only) for two seconds, or three and a half when long.
    public sealed class Toast : Java.Lang.Object
    {
        public static readonly List<Toast> Showing = new List<Toast>();

        Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; }
        public ToastLength Duration { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        public void Show() => Looper.MainLooper.Post(() =>
        {
            Showing.Add(this);
            Looper.MainLooper.Post(Cancel, Duration == ToastLength.Long ? 3500 : 2000);
        });

        public void Cancel() => Looper.MainLooper.Post(() => Showing.Remove(this));
    }

    public interface IListAdapter
    {
        int Count { get; }
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public class ArrayAdapter<T> : Java.Lang.Object, IListAdapter
    {
        readonly Context context;
        readonly int textViewResourceId;
        readonly IList<T> objects;

        /// <summary>
        /// The layout in resource is ignored here: each row is a plain TextView with the given id,
        /// while Android inflates that layout and finds the text view in it.
        /// </summary>
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects)
        {
            this.context = context;
            this.textViewResourceId = textViewResourceId;
            this.objects = objects;
        }

        public int Count => objects.Count;

        public virtual View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView as TextView ?? new TextView(context) { Id = textViewResourceId };
            view.Text = objects[position]?.ToString();
            return view;
        }
    }
}

namespace Android.Graphics
{
    public readonly struct Color
    {
        public Color(int r, int g, int b, int a = 255)
        {
            R = (byte)Math.Clamp(r, 0, 255);
            G = (byte)Math.Clamp(g, 0, 255);
            B = (byte)Math.Clamp(b, 0, 255);
            A = (byte)Math.Clamp(a, 0, 255);
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Black => new Color(0, 0, 0);

        public static int GetRedComponent(int color) => (color >> 16) & 0xff;

        public static int GetGreenComponent(int color) => (color >> 8) & 0xff;

        public static int GetBlueComponent(int color) => color & 0xff;
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        readonly byte[] rgba;

        Bitmap(int width, int height, byte[] rgba)
        {
            Width = width;
            Height = height;
            this.rgba = rgba;
        }

        internal static Bitmap Decode(byte[] png)
        {
            var image = StbImageSharp.ImageResult.FromMemory(png, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            return new Bitmap(image.Width, image.Height, image.Data);
        }

        public int Width { get; }
        public int Height { get; }

        public int GetPixel(int x, int y)
        {
            var i = (y * Width + x) * 4;
            return rgba[i + 3] << 24 | rgba[i] << 16 | rgba[i + 1] << 8 | rgba[i + 2];
        }
    }

    public class Paint : Java.Lang.Object
    {
        Style style;

        public Color Color { get; set; }
        public float StrokeWidth { get; set; }

        public void SetStyle(Style style) => this.style = style;

        public Style GetStyle() => style;

        public enum Style
        {
            Fill,
            FillAndStroke
        }
    }
}

namespace Android.Graphics.Drawables
{
    // The intrinsic size is in pixels, -1 when the drawable has none; a view measures to its background's.
    public abstract class Drawable : Java.Lang.Object
    {
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
        public override int IntrinsicWidth => Bitmap.Width;
        public override int IntrinsicHeight => Bitmap.Height;
    }

    public class LayerDrawable : Drawable
    {
        readonly Drawable[] layers;
        readonly int[][] insets;

        public LayerDrawable(Drawable[] layers)
        {
            this.layers = layers;
            insets = new int[layers.Length][];
        }

        public Drawable GetDrawable(int index) => layers[index];

        /// <summary>
        /// The insets set below do not add to the size here, while Android's LayerDrawable counts
        /// them in its intrinsic size.
        /// </summary>
        public override int IntrinsicWidth => layers.Max(l => l.IntrinsicWidth);
        public override int IntrinsicHeight => layers.Max(l => l.IntrinsicHeight);

        public void SetLayerInset(int index, int l, int t, int r, int b) => insets[index] = new[] { l, t, r, b };
    }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shape s)
        {
            Shape = s;
        }

        public Shape Shape { get; }
        public Paint Paint { get; } = new Paint();
        int width, height;

        public override int IntrinsicWidth => width;
        public override int IntrinsicHeight => height;

        public void SetIntrinsicWidth(int width) => this.width = width;

        public void SetIntrinsicHeight(int height) => this.height = height;
    }

    public class GradientDrawable : Drawable
    {
        public Color Color { get; private set; }
        public float CornerRadius { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }

        public void SetColor(Color argb) => Color = argb;

        public void SetCornerRadius(float radius) => CornerRadius = radius;

        public void SetStroke(int width, Color color) => (StrokeWidth, StrokeColor) = (width, color);
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object { }

    public class OvalShape : Shape { }

    public class RectShape : Shape { }
}

namespace Android.Util
{
    public static class Log
    {
        public static void Debug(string tag, string msg) => System.Diagnostics.Debug.WriteLine("D/" + tag + ": " + msg);
    }

    // The screen of the device: a phone, or a tablet when PRIRAVEX_DEVICE is "tablet".
    public sealed class DisplayMetrics : Java.Lang.Object
    {
        static readonly bool tablet = Environment.GetEnvironmentVariable("PRIRAVEX_DEVICE") == "tablet";

        /// <summary>
        /// Fixed sizes and a density of 2 here, whatever the host's screen; on Android these come
        /// from the device's display.
        /// </summary>
        public int WidthPixels { get; } = tablet ? 1600 : 720;
        public int HeightPixels { get; } = tablet ? 2560 : 1280;
        public float Density { get; } = 2;
    }
}
