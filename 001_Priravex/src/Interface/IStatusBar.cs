/*
 * Contract for hiding or showing the status bar, with optional animation.
 */
namespace Priravex.Interface
{
    public interface IStatusBar
    {
        void HideStatusBar(bool animate);

        void ShowStatusBar(bool animate);
    }
}
