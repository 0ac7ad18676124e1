/*
 * Registers with the Forms DependencyService an Android IStatusBar whose hide and show calls do
 * nothing.
 */
using Priravex.Interface;
using Xamarin.Forms;

[assembly: Dependency(typeof(Priravex.Droid.StatusBar.StatusBarImplementation))]

namespace Priravex.Droid.StatusBar
{
    public class StatusBarImplementation : IStatusBar
    {
        public void HideStatusBar(bool animate)
        {
        }

        public void ShowStatusBar(bool animate)
        {
        }
    }
}
