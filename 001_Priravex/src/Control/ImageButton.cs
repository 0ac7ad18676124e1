/*
 * A Button subclass that only adds the localization bindable properties SourceName and
 * SourceAssembly, both registered one-way, like the pair on ColorWheel. Its constructor does
 * nothing beyond the base Button constructor.
 */
using Xamarin.Forms;

namespace Priravex.Control
{
    public class ImageButton : Button
    {
        public ImageButton() 
        {

        }

        #region Localization
        /// <summary>
        /// SourceName has a null default, so it stays null until it is set or bound. The getter's
        /// string cast passes that null through.
        /// </summary>
        public static readonly BindableProperty SourceNameProperty =
           BindableProperty.Create(nameof(SourceName), typeof(string), typeof(ColorWheel), null, BindingMode.OneWay);
        public string SourceName
        {
            get { return (string)GetValue(SourceNameProperty); }
            set { SetValue(SourceNameProperty, value); }
        }


        /// <summary>
        /// Defaults to "Priravex", matching ColorWheel.SourceAssembly.
        /// </summary>
        public static readonly BindableProperty SourceAssemblyProperty =
           BindableProperty.Create(nameof(SourceAssembly), typeof(string), typeof(ColorWheel), "Priravex", BindingMode.OneWay);
        public string SourceAssembly
        {
            get { return (string)GetValue(SourceAssemblyProperty); }
            set { SetValue(SourceAssemblyProperty, value); }
        }
        #endregion
    }
}
