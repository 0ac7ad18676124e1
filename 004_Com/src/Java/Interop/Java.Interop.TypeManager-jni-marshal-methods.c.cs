/*
 * Passes empty package and converter arrays to TypeManager.RegisterPackages, so nothing extra is
 * registered; Lookup maps a Java type name through a mapping array to a managed Type.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Java.Interop {
	internal class __TypeRegistrations {

		public static void RegisterPackages ()
		{
			global::Java.Interop.TypeManager.RegisterPackages (
					new string[]{
					},
					new global::System.Converter <string, global::System.Type>[]{
					});
		}

		static global::System.Type Lookup (string[] mappings, string javaType)
		{
			var typeName = global::Java.Interop.TypeManager.LookupTypeMapping (
					mappings,
					javaType);
			if (typeName == null) {
				return null;
			}
			// The Type.GetType(string) overload also returns null when the mapped name cannot be
			// loaded.
			return global::System.Type.GetType (typeName);
		}
	}
}
