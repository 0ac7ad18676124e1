/*
 * Defines the app's fixed RGB palette as static read-only Xamarin.Forms colors, grouped by their
 * role as background, text, button, separator or framing colors. Several names share a value:
 * BackgroundListBlue, TextBlue and ButtonBlue are all (0, 152, 216); TextBlack, ButtonBlack and
 * DarkGray are all (53, 53, 53); and BackgroundRed, ButtonRed and Red are all (252, 56, 65).
 * Changing one of these does not change the others with the same value.
 */
using Xamarin.Forms;

namespace Priravex.Tools
{
    public static class PriravexColor
    {
        public static readonly Color BackgroundBlue = Color.FromRgb(0, 154, 222);
        public static readonly Color BackgroundListBlue = Color.FromRgb(0, 152, 216);
        public static readonly Color BackgroundBlack = Color.FromRgb(16, 16, 12);
        public static readonly Color BackgroundWhite = Color.FromRgb(255, 255, 255);
        public static readonly Color BackgroundGreen = Color.FromRgb(0, 204, 102);
        public static readonly Color BackgroundRed = Color.FromRgb(252, 56, 65);
        public static readonly Color BackgroundGray = Color.FromRgb(232, 232, 232);

        public static readonly Color TextWhite = Color.FromRgb(255, 255, 255);
        public static readonly Color TextBlack = Color.FromRgb(53, 53, 53);
        public static readonly Color TextGray = Color.FromRgb(113, 113, 113);
        public static readonly Color TextBlue = Color.FromRgb(0, 152, 216);
        public static readonly Color TextDarkGreen = Color.FromRgb(0, 168, 84);
        public static readonly Color TextDarkRed = Color.FromRgb(210, 24, 44);
        public static readonly Color TextLightGray = Color.FromRgb(195, 195, 195);

        public static readonly Color ButtonBlue = Color.FromRgb(0, 152, 216);
        public static readonly Color ButtonRed = Color.FromRgb(252, 56, 65);
        public static readonly Color ButtonBlack = Color.FromRgb(53, 53, 53);
        public static readonly Color ButtonDarkBlue = Color.FromRgb(0, 103, 145);

        public static readonly Color DarkGray = Color.FromRgb(53, 53, 53);
        public static readonly Color Red = Color.FromRgb(252, 56, 65);

        public static readonly Color FramingWhite = Color.FromRgb(255, 255, 255);

        public static readonly Color ListSeparatorGray = Color.FromRgb(195, 195, 195);

        public static readonly Color Gray63 = Color.FromRgb(63, 63, 64);
    }
}
