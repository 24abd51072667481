// Stand-in for the Plugin.Permissions package, which is not served here. It plays a device whose
// user allows every permission the app asks for; a permission counts as granted once asked.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Calendar,
        Location
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        private static readonly Lazy<DevicePermissions> _current = new Lazy<DevicePermissions>(() => new DevicePermissions());

        public static DevicePermissions Current => _current.Value;
    }

    public class DevicePermissions
    {
        private readonly HashSet<Permission> _granted = new HashSet<Permission>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (_granted)
            {
                return Task.FromResult(_granted.Contains(permission) ? PermissionStatus.Granted : PermissionStatus.Unknown);
            }
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);

        /// <summary>
        /// Each permission asked for is recorded and reported as Granted at once, with no prompt.
        /// The real plugin asks the user through the platform and can come back Denied or with
        /// another status.
        /// </summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var result = new Dictionary<Permission, PermissionStatus>();
            lock (_granted)
            {
                foreach (var permission in permissions)
                {
                    _granted.Add(permission);
                    result[permission] = PermissionStatus.Granted;
                }
            }
            Console.Error.WriteLine($"[device] permission granted: {string.Join(", ", permissions)}");
            return Task.FromResult(result);
        }
    }
}
