// Stands in for Splat's bitmaps: IBitmap, and BitmapLoader.Current, which the Android stand-in sets.
using System.Threading.Tasks;

namespace Splat
{
    public interface IBitmap
    {
    }

    public interface IBitmapLoader
    {
        Task<IBitmap> LoadFromResource(string source, float? desiredWidth, float? desiredHeight);
    }

    public static class BitmapLoader
    {
        public static IBitmapLoader Current { get; set; }
    }
}
