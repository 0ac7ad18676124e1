/*
 * A BoxView that adds a bindable corner radius, border color and border width, plus a free Data
 * slot, and turns taps and long presses into events. The constructor installs a tap recognizer
 * that forwards each tap as Touched. LongPressed fires only when a caller invokes
 * RaiseLongPressed.
 */
using System;
using Xamarin.Forms;

namespace Priravex.Control
{
    public class RoundedBox : BoxView
    {

        public RoundedBox()
        {
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            // Forwards the recognizer's own sender and args rather than this control. Taps are
            // dropped when Touched has no subscribers.
            tapGestureRecognizer.Tapped += (sender, args) =>
                {
                    if (Touched != null) Touched(sender, args);
                };
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// The default is written as 0.0 because a bindable property's default value must match its
        /// double return type. An int 0 would make property creation throw.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(double), typeof(RoundedBox), 0.0, BindingMode.OneWay);

        /// <summary>
        /// The new modifier hides an inherited CornerRadius, so code that holds this control as a
        /// BoxView reaches the base member, not this double.
        /// </summary>
        public new double CornerRadius
        {
            get
            {
                return (double)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Xamarin.Forms.Color), typeof(RoundedBox), Xamarin.Forms.Color.Black, BindingMode.OneWay);

        public Xamarin.Forms.Color BorderColor
        {
            get
            {
                return (Xamarin.Forms.Color) GetValue(BorderColorProperty);
            }
            set
            {
                SetValue(BorderColorProperty, value);
            }
        }

        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create("BorderWidth", typeof(double), typeof(RoundedBox), 0.0, BindingMode.OneWay);

        public double BorderWidth
        {
            get
            {
                return (double)GetValue(BorderWidthProperty);
            }
            set
            {
                SetValue(BorderWidthProperty, value);
            }
        }

        /// <summary>
        /// Holds any object, with a null default. Nothing in this class reads it.
        /// </summary>
        public static readonly BindableProperty DataProperty = BindableProperty.Create("Data", typeof(object), typeof(RoundedBox), null, BindingMode.OneWay);

        public object Data
        {
            get
            {
                return GetValue(DataProperty);
            }
            set
            {
                SetValue(DataProperty, value);
            }
        }

        public event EventHandler<EventArgs> Touched;

        public event EventHandler<EventArgs> LongPressed;
 
        public void RaiseLongPressed()
        {
            if (LongPressed != null) LongPressed(this,new EventArgs ());
        }
    }
}
