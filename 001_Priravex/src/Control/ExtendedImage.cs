/*
 * An Image that exposes a LongPressed event, which fires only when a caller invokes
 * RaiseLongPressed.
 */
using System;
using Xamarin.Forms;

namespace Priravex.Control
{
    public class ExtendedImage : Image
    {
        public event EventHandler<EventArgs> LongPressed;
 
        public void RaiseLongPressed()
        {
            if (LongPressed != null) LongPressed(this,new EventArgs ());
        }
    }
}
