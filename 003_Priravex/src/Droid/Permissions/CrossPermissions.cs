/*
 * Exposes one lazily created IPermissions instance for Android. Current reads the Lazy value and
 * throws a NotImplementedException if it is null, and IsSupported reports whether that value is
 * non-null. CreatePermissions builds the value with a constructor call, which cannot yield null.
 */
using System;
using Priravex.Permissions.Abstractions;

namespace Priravex.Droid.Permissions
{
    /// <summary>
    /// Cross platform Permissions implemenations
    /// </summary>
    public static class CrossPermissions
    {
        /// <summary>
        /// PublicationOnly lets several threads run CreatePermissions at once, but only the first
        /// finished result is stored and returned to all callers; an exception from the factory is
        /// not cached, so a later read tries again.
        /// </summary>
        static Lazy<IPermissions> implementation = new Lazy<IPermissions>(() => CreatePermissions(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Current plaform implemenation for Permissions
        /// </summary>
        public static IPermissions Current
        {
            get
            {
                var ret = implementation.Value;
                if (ret == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }
                return ret;
            }
        }

        static IPermissions CreatePermissions()
        {
            return new PermissionsImplementation();
        }

        internal static Exception NotImplementedInReferenceAssembly()
        {
            return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
        }

		///<summary>
		/// Whether a plugin has been implemented on this platform
		///</summary>
		public static bool IsSupported
		{
			get
			{
                return implementation.Value != null;
			}
		}
    }
}
