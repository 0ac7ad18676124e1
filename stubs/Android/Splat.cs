// Stand-in for Splat's Android bitmaps: drawables loaded by name as IBitmap, and ToNative.
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Graphics.Drawables;

namespace Splat
{
    public static class BitmapMixins
    {
#pragma warning disable CA2255
        [ModuleInitializer]
        internal static void RegisterLoader() => BitmapLoader.Current ??= new PlatformBitmapLoader();

        public static Drawable ToNative(this IBitmap value) => ((DrawableBitmap)value).Drawable;
    }

    sealed class DrawableBitmap : IBitmap
    {
        public DrawableBitmap(Drawable drawable)
        {
            Drawable = drawable;
        }

        public Drawable Drawable { get; }
    }

    sealed class PlatformBitmapLoader : IBitmapLoader
    {
        public Task<IBitmap> LoadFromResource(string source, float? desiredWidth, float? desiredHeight)
        {
            var resources = Android.App.Application.Context.Resources;
            return Task.FromResult<IBitmap>(new DrawableBitmap(resources.GetDrawable(resources.GetIdentifier(Path.GetFileNameWithoutExtension(source), "drawable", null))));
        }
    }
}
