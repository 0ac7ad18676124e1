/*
 * Keeps a fixed palette of named color values as public static readonly strings that other code
 * reads by field name; the class only stores them and does no parsing or checking of their format.
 */
using Xamarin.Forms;

namespace Priravex.BusinessLibrary
{
    public class ColorPreset
    {
        /// <summary>
        /// Being static readonly rather than const, each value is read at run time, so a change
        /// here reaches other assemblies without recompiling them.
        /// </summary>
        public static readonly string ColorPrimary = "#3F51B5";
        public static readonly string ColorPrimaryDark = "#303F9F";
        public static readonly string ColorAccent = "#00a8df";
        public static readonly string Grey63 = "#3F3F40";

        public static readonly string Black = "#000000";
        public static readonly string Background = "#eeeeee";

        /// <summary>
        /// Pure primaries: one channel at full strength, the other two at zero.
        /// </summary>
        public static readonly string Red   =  "#FF0000" ;
        public static readonly string Green =  "#00FF00" ;
        public static readonly string Blue  =  "#0000FF" ;

        public static readonly string Yellow = "C5F642";
        public static readonly string LightBlue = "#77B5FE";
        public static readonly string Purple = "#6400c8";
        public static readonly string FullWhite = "D2E9ED";

        public static readonly string YellowX1 = "#ffff00";
        public static readonly string FullWhiteX1 = "#ffffff";
        public static readonly string WarmWhite = "#ffff32";
        public static readonly string Pink = "#ff00ff";
        public static readonly string ColdWhite = "#D4EBFF";

        public static readonly string Orange = "#ff5100";
        public static readonly string LightOrange = "#ff9868";

        public static readonly string Anim0 = "#FFFAD5";
        public static readonly string Anim1 = "#B2AC84";
        public static readonly string Anim2 = "#bcf9ff";
        public static readonly string Anim3 = "#CC96B5";
        public static readonly string Anim4 = "#B28CA2";

        public static readonly string AndroidGray = "#6d6d6d";
    }
}
