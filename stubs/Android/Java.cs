// Stand-in for Java.Lang and Java.Util of Xamarin.Android: objects with a handle, runnables, UUID and Locale.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));
        IntPtr handle;
        bool lazy;

        /// <summary>
        /// Here Handle is made on first read, while Xamarin.Android creates the Java instance in
        /// this constructor.
        /// </summary>
        public Object()
        {
            lazy = true;
        }

        protected Object(IntPtr javaReference, JniHandleOwnership transfer)
        {
            if (javaReference != IntPtr.Zero)
                SetHandle(javaReference, transfer);
        }

        public IntPtr Handle
        {
            get
            {
                lock (JNIEnv.Sync)
                {
                    if (handle == IntPtr.Zero && lazy)
                        handle = JNIEnv.NewHandle(this, this);
                    return handle;
                }
            }
        }

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => JniPeerMembers.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => JniPeerMembers.ManagedPeerType;

        /// <summary>
        /// Ignores transfer, which Xamarin.Android uses to decide how the given reference is kept
        /// or released.
        /// </summary>
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            handle = value;
            JNIEnv.SetPeer(value, this);
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class => GetObject<T>(handle, transfer);

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class
        {
            if (handle == IntPtr.Zero)
                return null;
            return JNIEnv.Peer(handle) as T ?? JNIEnv.Resolve(handle) as T
                ?? (T)Activator.CreateInstance(typeof(T), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, new object[] { handle, transfer }, null);
        }

        public void Dispose()
        {
            lock (JNIEnv.Sync)
            {
                JNIEnv.Release(handle);
                handle = IntPtr.Zero;
                lazy = false;
            }
        }
    }

    public class Exception : System.Exception
    {
        public Exception(string message) : base(message) { }
    }

    public interface IRunnable
    {
        void Run();
    }
}

namespace Java.IO
{
    public interface ISerializable { }
}

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid guid;

        UUID(Guid guid)
        {
            this.guid = guid;
        }

        public static UUID FromString(string name) => new UUID(Guid.Parse(name));

        public override string ToString() => guid.ToString();
    }

    public sealed class Locale : Java.Lang.Object
    {
        readonly string name;

        Locale(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Read once from LANG (de_DE.UTF-8 gives de_DE, and C, POSIX or unset give en_US), not
        /// from the JVM's default locale as in Java.
        /// </summary>
        public static Locale Default { get; } = FromLang(Environment.GetEnvironmentVariable("LANG"));

        static Locale FromLang(string lang)
        {
            var name = (lang ?? string.Empty).Split('.', '@')[0];
            return new Locale(name == string.Empty || name == "C" || name == "POSIX" ? "en_US" : name);
        }

        public override string ToString() => name;
    }
}
