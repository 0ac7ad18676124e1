/*
 * Outcome of a permission check or request. Denied comes first, so it is the default value.
 */
namespace Priravex.Permissions
{
    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }
}
