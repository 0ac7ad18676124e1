/*
 * An Entry subclass that adds no members to the base Entry.
 */
using Xamarin.Forms;

namespace Priravex.Control
{
    public class NoHelperEntry : Entry
    {
    }
}
