/*
 * Replaces every Forms TimePicker on Android with a non-focusable text field that opens a 24-hour
 * TimePickerDialog when tapped. The chosen time is rounded down to a multiple of five minutes,
 * written back to the element and shown in the element's Format. The field is created on the first
 * element change and reused after that, and its text is refreshed on every element change.
 */
using System;
using Android.Content;
using Android.App;
using Android.Widget;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Priravex.Droid.Renderer;

[assembly: ExportRenderer(typeof(TimePicker), typeof(Timepicker24hRenderer))]

namespace Priravex.Droid.Renderer
{
    public class Timepicker24hRenderer : TimePickerRenderer
    {
        EditText _TextField { get; set; }

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);

            if (_TextField == null)
            {
                // Not focusable, so the text cannot be typed into directly.
                _TextField = new EditText(Context)
                {
                    Focusable = false,
                    Clickable = false,
                    Tag = this
                };

                _TextField.Click += TextField_Click;
                SetNativeControl(_TextField);
            }

            // Adding Time to today's midnight gives a DateTime that Format can apply to; 14:05
            // with Format "HH:mm" shows "14:05".
            _TextField.Text = (DateTime.Today.Add(Element.Time)).ToString(Element.Format);
        }

        void TextField_Click (object sender, EventArgs e)
		{
            new TimePickerDialog(Context, OnTimeSet, Element.Time.Hours, Element.Time.Minutes, true).Show();
        }

        void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Minutes are rounded down to a multiple of five: 37 becomes 35, and 0 stays 0.
            int minutes = e.Minute;

            while (minutes % 5 != 0) minutes--;

            Element.Time = new TimeSpan(e.HourOfDay, minutes, 0);
            _TextField.Text = (DateTime.Today.Add(Element.Time)).ToString(Element.Format);
        }
    }
}
