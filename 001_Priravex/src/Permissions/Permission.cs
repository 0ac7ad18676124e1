/*
 * Permission kinds checked and requested through IPermissions. Unknown comes first, so it is the
 * enum's default value.
 */
namespace Priravex.Permissions
{
    public enum Permission
    {
        Unknown,
        Calendar,
        Camera,
        Contacts,
        Location,
        Microphone,
        Phone,
        Photos,
        Reminders,
        Sensors,
        Sms,
        Storage,
        Speech,
        LocationAlways,
        LocationWhenInUse,
        MediaLibrary
    }
}
