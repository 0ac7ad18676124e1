// Stand-in for Java.Interop and Android.Runtime: the JNI calls of generated bindings reach a registered managed Java side through a handle table.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Java.Interop;

namespace Android.Runtime
{
    /// <summary>
    /// Only DoNotTransfer and TransferLocalRef exist in this stub, while Xamarin.Android also has
    /// TransferGlobalRef and DoNotRegister.
    /// </summary>
    public enum JniHandleOwnership
    {
        DoNotTransfer,
        TransferLocalRef
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector) : this(name)
        {
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Does nothing in this stub, while Xamarin.Android's version updates the resource ID
        /// fields of referenced libraries.
        /// </summary>
        public static void UpdateIdValues() { }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate unchanged here, while Xamarin.Android wraps it so that an exception
        /// thrown in a Java-to-managed callback goes to the runtime's unhandled-exception handling.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    // The handle table: each handle names a Java-side object and, once wrapped, its managed peer.
    // RegisterClass gives a Java class name its managed implementation, whose constructors, methods and
    // static fields carry [Register] with the JNI name (and signature) that the binding calls.
    public static class JNIEnv
    {
        internal static readonly object Sync = new object();
        static readonly Dictionary<IntPtr, object> javaObjects = new Dictionary<IntPtr, object>();
        static readonly Dictionary<IntPtr, Java.Lang.Object> peers = new Dictionary<IntPtr, Java.Lang.Object>();
        static readonly Dictionary<object, IntPtr> handles = new Dictionary<object, IntPtr>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();
        static long last;

        public static void RegisterClass(string jniClassName, Type javaSide)
        {
            lock (Sync)
                classes[jniClassName] = javaSide;
        }

        /// <summary>
        /// Gives the object's own table handle, creating it on first read of Handle, and no new
        /// reference, whereas Xamarin.Android returns a new JNI local reference that the caller
        /// must delete.
        /// </summary>
        public static IntPtr ToLocalJniHandle(Java.Lang.Object value) => value?.Handle ?? IntPtr.Zero;

        /// <summary>
        /// Does nothing here, while Xamarin.Android deletes the given JNI local reference.
        /// </summary>
        public static void DeleteLocalRef(IntPtr handle) { }

        internal static Type FindClass(string jniClassName)
        {
            lock (Sync)
                return classes.TryGetValue(jniClassName, out var t) ? t : throw new Java.Lang.Exception("java.lang.NoClassDefFoundError: " + jniClassName);
        }

        internal static IntPtr NewHandle(object javaObject, Java.Lang.Object peer)
        {
            lock (Sync)
            {
                var handle = new IntPtr(++last);
                javaObjects[handle] = javaObject;
                handles[javaObject] = handle;
                if (peer != null)
                    peers[handle] = peer;
                return handle;
            }
        }

        internal static IntPtr HandleOf(object javaObject)
        {
            if (javaObject == null)
                return IntPtr.Zero;
            if (javaObject is Java.Lang.Object o)
                return o.Handle;
            lock (Sync)
                return handles.TryGetValue(javaObject, out var h) ? h : NewHandle(javaObject, null);
        }

        internal static object Resolve(IntPtr handle)
        {
            lock (Sync)
                return handle == IntPtr.Zero ? null : javaObjects.TryGetValue(handle, out var o) ? o : peers.TryGetValue(handle, out var p) ? p : throw new Java.Lang.Exception("invalid handle " + handle);
        }

        internal static Java.Lang.Object Peer(IntPtr handle)
        {
            lock (Sync)
                return peers.GetValueOrDefault(handle);
        }

        internal static void SetPeer(IntPtr handle, Java.Lang.Object peer)
        {
            lock (Sync)
                peers[handle] = peer;
        }

        internal static void Release(IntPtr handle)
        {
            if (javaObjects.Remove(handle, out var o))
                handles.Remove(o);
            peers.Remove(handle);
        }
    }
}

namespace Java.Interop
{
    public readonly struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }

    public readonly struct JniArgumentValue
    {
        internal readonly IntPtr l;

        public JniArgumentValue(IntPtr value)
        {
            l = value;
        }
    }

    public sealed class JniType
    {
        internal JniType(IntPtr handle)
        {
            PeerReference = new JniObjectReference(handle);
        }

        public JniObjectReference PeerReference { get; }
    }

    public class JniPeerMembers
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            StaticFields = new JniStaticFields(this);
        }

        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        /// <summary>
        /// Gives a table handle for the interned class-name string, made on first use and then
        /// found again by reference, rather than a reference to a loaded Java class as in
        /// Java.Interop.
        /// </summary>
        public JniType JniPeerType => new JniType(Android.Runtime.JNIEnv.HandleOf(string.Intern(JniPeerTypeName)));
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticFields StaticFields { get; }

        static MemberInfo Find(IEnumerable<MemberInfo> members, string encodedMember)
        {
            var dot = encodedMember.IndexOf('.', 1);
            var name = encodedMember.Substring(0, dot);
            var signature = encodedMember.Substring(dot + 1);
            return members.FirstOrDefault(m => m.GetCustomAttribute<Android.Runtime.RegisterAttribute>() is { } r && r.Name == name && (r.Signature == null || r.Signature == signature))
                ?? (name == ".ctor" && signature == "()V" ? members.OfType<ConstructorInfo>().FirstOrDefault(c => c.GetParameters().Length == 0) : null)
                ?? throw new Java.Lang.Exception("java.lang.NoSuchMethodError: " + encodedMember);
        }

        static unsafe object[] Arguments(MethodBase method, JniArgumentValue* parameters)
        {
            var args = new object[method.GetParameters().Length];
            for (var i = 0; i < args.Length; i++)
                args[i] = Android.Runtime.JNIEnv.Resolve(parameters[i].l);
            return args;
        }

        public sealed class JniInstanceMethods
        {
            readonly JniPeerMembers members;

            internal JniInstanceMethods(JniPeerMembers members)
            {
                this.members = members;
            }

            public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
            {
                var javaObject = RuntimeHelpers.GetUninitializedObject(Android.Runtime.JNIEnv.FindClass(members.JniPeerTypeName));
                return new JniObjectReference(Android.Runtime.JNIEnv.NewHandle(javaObject, null));
            }

            public unsafe void FinishCreateInstance(string constructorSignature, Java.Lang.Object self, JniArgumentValue* parameters)
            {
                var javaObject = Android.Runtime.JNIEnv.Resolve(self.Handle);
                var constructor = (ConstructorInfo)Find(javaObject.GetType().GetConstructors(All), ".ctor." + constructorSignature);
                constructor.Invoke(javaObject, Arguments(constructor, parameters));
            }

            public unsafe void InvokeVirtualVoidMethod(string encodedMember, Java.Lang.Object self, JniArgumentValue* parameters)
            {
                var javaObject = Android.Runtime.JNIEnv.Resolve(self.Handle);
                var method = (MethodInfo)Find(javaObject.GetType().GetMethods(All), encodedMember);
                method.Invoke(javaObject, Arguments(method, parameters));
            }
        }

        public sealed class JniStaticFields
        {
            readonly JniPeerMembers members;

            internal JniStaticFields(JniPeerMembers members)
            {
                this.members = members;
            }

            MemberInfo Field(string encodedMember)
            {
                var t = Android.Runtime.JNIEnv.FindClass(members.JniPeerTypeName);
                return Find(t.GetFields(All).Concat<MemberInfo>(t.GetProperties(All)), encodedMember);
            }

            public JniObjectReference GetObjectValue(string encodedMember)
            {
                var m = Field(encodedMember);
                return new JniObjectReference(Android.Runtime.JNIEnv.HandleOf(m is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)m).GetValue(null)));
            }

            public void SetValue(string encodedMember, JniObjectReference value)
            {
                var m = Field(encodedMember);
                var v = Android.Runtime.JNIEnv.Resolve(value.Handle);
                if (m is FieldInfo f)
                    f.SetValue(null, v);
                else
                    ((PropertyInfo)m).SetValue(null, v);
            }
        }
    }

    public static class TypeManager
    {
        static readonly Dictionary<string, Converter<string, Type>> packageLookups = new Dictionary<string, Converter<string, Type>>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            // The lookups are stored, but nothing in this stub reads them, while Xamarin.Android's
            // TypeManager consults them to map Java class names in those packages to managed
            // types.
            lock (packageLookups)
                for (var i = 0; i < packages.Length; i++)
                    packageLookups[packages[i]] = lookups[i];
        }

        public static string LookupTypeMapping(string[] mappings, string javaType) =>
            mappings.Select(m => m.Split(':', 2)).FirstOrDefault(p => p[0] == javaType)?[1];
    }
}
