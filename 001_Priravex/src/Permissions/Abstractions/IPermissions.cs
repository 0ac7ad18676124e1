/*
 * Contract for platform permissions: deciding whether to show a rationale, checking one
 * permission's status, requesting several permissions at once with a status returned for each, and
 * opening the app settings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Priravex.Permissions.Abstractions
{
    public interface IPermissions
    {
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        bool OpenAppSettings();
    }
}
