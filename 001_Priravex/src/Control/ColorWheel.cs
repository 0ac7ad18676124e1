/*
 * A Xamarin.Forms view that stores a selected color and announces each change, alongside two
 * one-way bindable properties naming a localization source and its assembly. Callers push a color
 * in through SetColor, which records it and raises SelectedColorUpdated with the same color
 * wrapped in a SelectedColorChangedEventArgs.
 */
using Priravex.Localization;
using System;
using Xamarin.Forms;

namespace Priravex.Control
{
    public class ColorWheel : View 
    {
        #region Localization
        /// <summary>
        /// Registered one-way with a null default, so SourceName reads null until a binding or
        /// setter supplies a name.
        /// </summary>
        public static readonly BindableProperty SourceNameProperty =
           BindableProperty.Create(nameof(SourceName), typeof(string), typeof(ColorWheel), null, BindingMode.OneWay);
        public string SourceName
        {
            get { return (string)GetValue(SourceNameProperty); }
            set { SetValue(SourceNameProperty, value); }
        }


        /// <summary>
        /// Defaults to "Priravex" when no assembly name is given.
        /// </summary>
        public static readonly BindableProperty SourceAssemblyProperty =
           BindableProperty.Create(nameof(SourceAssembly), typeof(string), typeof(ColorWheel), "Priravex", BindingMode.OneWay);
        public string SourceAssembly
        {
            get { return (string)GetValue(SourceAssemblyProperty); }
            set { SetValue(SourceAssemblyProperty, value); }
        }
        #endregion

        private Color selectedColor;
        public event EventHandler<SelectedColorChangedEventArgs> SelectedColorUpdated;
        /// <summary>
        /// Raises the event on every call, even when the color equals the stored one. With no
        /// subscribers, the null-conditional invoke does nothing.
        /// </summary>
        public void SetColor(Color color)
        {
            this.selectedColor = color;
            this.SelectedColorUpdated?.Invoke(this, new SelectedColorChangedEventArgs(color));
        }

    }

    public class SelectedColorChangedEventArgs : EventArgs
    {
        public Color SelectedColor { get; set; }

        public SelectedColorChangedEventArgs(Color selectedColor) 
        {
            this.SelectedColor = selectedColor;
        }
    }
}
