/*
 * Contract for adding an icon color from red, green and blue integer components.
 */
using Acr.UserDialogs;

namespace Priravex.Interface
{
    public interface ICustomUserDialog
    {
        void AddIconColor(int r, int g, int b);
    }
}
