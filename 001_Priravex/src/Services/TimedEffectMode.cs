/*
 * Selects which timed effect applies: none, a special day, or a weekly schedule.
 */
using Priravex.Tools;
using Xamarin.Forms;

namespace Priravex.Services
{
    public enum TimedEffectMode
    {
        None,
        SpecialDay,
        WeeklySchedule
    }
}
