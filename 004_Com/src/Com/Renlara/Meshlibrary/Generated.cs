/*
 * Exposes a Java library's BuildConfig constants and its renlaraMesh class, along with a nested
 * Android Handler subclass, to C# as JNI peer objects. Each class holds one static JniPeerMembers
 * keyed by its Java class path. Every constructor, method call and static field access looks up
 * its Java member through that object by a "name.signature" id. Calls from C# reach Java through
 * InvokeVirtualVoidMethod. Calls from Java into a managed subclass come back through the cached
 * delegate from each Get…Handler method, whose n_ target wraps the raw handles and calls the
 * virtual C# method. The four install/uninstall methods only forward to the Java methods of the
 * same name, and MRenlaraMeshHandler reads and writes a Java static field directly, with no
 * managed copy.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Renlara.Meshlibrary {
	[global::Android.Runtime.Register ("com/renlara/meshlibrary/BuildConfig", DoNotGenerateAcw=true)]
	public sealed partial class BuildConfig : global::Java.Lang.Object {
		/// <summary>
		/// Binds the Java class path to this managed type; the constructor below creates its Java
		/// object through this, so the string must match the Java class exactly.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/renlara/meshlibrary/BuildConfig", typeof (BuildConfig));

		/// <summary>
		/// Raw JNI class handle, taken from the peer type that _members resolved from the class
		/// path.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning this class's own members makes base Java.Lang.Object lookups resolve against
		/// BuildConfig and not against java.lang.Object.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType report to the runtime base the Java class handle and
		/// managed type this peer stands for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference without running any Java constructor; transfer decides
		/// whether this peer takes over the given handle or leaves it to the caller.
		/// </summary>
		internal BuildConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Creates a new Java BuildConfig through its no-argument constructor, signature "()V".
		/// </summary>
		[Register (".ctor", "()V", "")]
		public unsafe BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the object was already bound to a Java instance before this
			// body ran, so creating a second one must be skipped.
			if (Handle != IntPtr.Zero)
				return;

			// StartCreateInstance gets GetType() rather than a fixed type, so for a managed
			// subclass it allocates an object of that subclass's Java class.
			var __o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// TransferLocalRef hands the new local reference to this peer, which then owns it.
			SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			// FinishCreateInstance is given this, so the handle has to be set before it runs the
			// Java constructor.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='BuildConfig']/field[@name='APPLICATION_ID']"
		[Register ("APPLICATION_ID")]
		public const string ApplicationId = (string) "com.renlara.meshlibrary";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='BuildConfig']/field[@name='BUILD_TYPE']"
		[Register ("BUILD_TYPE")]
		public const string BuildType = (string) "release";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='BuildConfig']/field[@name='DEBUG']"
		[Register ("DEBUG")]
		public const bool Debug = (bool) false;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='BuildConfig']/field[@name='FLAVOR']"
		[Register ("FLAVOR")]
		public const string Flavor = (string) "";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='BuildConfig']/field[@name='VERSION_CODE']"
		[Register ("VERSION_CODE")]
		public const int VersionCode = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='BuildConfig']/field[@name='VERSION_NAME']"
		[Register ("VERSION_NAME")]
		public const string VersionName = (string) "1.0";
	}

	[global::Android.Runtime.Register ("com/renlara/meshlibrary/renlaraMesh", DoNotGenerateAcw=true)]
	public partial class RenlaraMesh : global::Java.Lang.Object {

		[global::Android.Runtime.Register ("com/renlara/meshlibrary/renlaraMesh$RenlaraMeshMsgHandler", DoNotGenerateAcw=true)]
		public partial class RenlaraMeshMsgHandler : global::Android.OS.Handler {
			/// <summary>
			/// Hides the base Handler's class_ref so that code reached through this type gets the
			/// handle of the nested Java class renlaraMesh$RenlaraMeshMsgHandler.
			/// </summary>
			internal new static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Points base-class member lookups at the nested class's own _members instead of those
			/// of android.os.Handler.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Same threshold pair as the outer class, but for the nested Java class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// The only constructor in this declaration wraps an existing Java handler, so C# code
			/// here can wrap one handed over from Java but cannot create a new one.
			/// </summary>
			protected RenlaraMeshMsgHandler (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
			/// <summary>
			/// Static initializers run before any static member is first used, so this field is
			/// ready even though it is declared after the properties that read it.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/renlara/meshlibrary/renlaraMesh$RenlaraMeshMsgHandler", typeof (RenlaraMeshMsgHandler));
		}

		/// <summary>
		/// Shared by every RenlaraMesh member below; each method id and field id is looked up
		/// against the Java class renlaraMesh.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/renlara/meshlibrary/renlaraMesh", typeof (RenlaraMesh));

		/// <summary>
		/// JNI class handle for renlaraMesh, read from the peer type that _members resolved.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Protected so subclasses and the runtime can wrap an existing Java renlaraMesh object
		/// without running the Java constructor.
		/// </summary>
		protected RenlaraMesh (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Same creation path as the BuildConfig constructor: skip if a handle is already set,
		/// otherwise create through "()V", take the handle, then run the Java constructor.
		/// </summary>
		[Register (".ctor", "()V", "")]
		public unsafe RenlaraMesh () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var __o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Cached delegate for the Java-to-C# path of InstallMeshHandler; it stays null until the
		/// connector method below is first called.
		/// </summary>
		static Delegate cb_InstallMeshHandler_Landroid_os_Handler_;
		#pragma warning disable 0169
		/// <summary>
		/// Named as the third argument of the Register attribute on InstallMeshHandler, so the
		/// runtime asks for it when a managed subclass overrides that method; the delegate is
		/// created once and reused.
		/// </summary>
		static Delegate GetInstallMeshHandler_Landroid_os_Handler_Handler ()
		{
			if (cb_InstallMeshHandler_Landroid_os_Handler_ == null)
				cb_InstallMeshHandler_Landroid_os_Handler_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_InstallMeshHandler_Landroid_os_Handler_);
			return cb_InstallMeshHandler_Landroid_os_Handler_;
		}

		/// <summary>
		/// Entry point for Java calls: jnienv is the JNI environment, native__this the Java object
		/// and native_p0 the Handler argument, all raw handles.
		/// </summary>
		static void n_InstallMeshHandler_Landroid_os_Handler_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer leaves both references with the JNI call, so this managed wrapping
			// does not release them.
			RenlaraMesh __this = global::Java.Lang.Object.GetObject<RenlaraMesh> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Handler p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Handler> (native_p0, JniHandleOwnership.DoNotTransfer);
			// A virtual call, so a managed override of InstallMeshHandler is what runs.
			__this.InstallMeshHandler (p0);
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/method[@name='InstallMeshHandler' and count(parameter)=1 and parameter[1][@type='android.os.Handler']]"
		[Register ("InstallMeshHandler", "(Landroid/os/Handler;)V", "GetInstallMeshHandler_Landroid_os_Handler_Handler")]
		public virtual unsafe void InstallMeshHandler (global::Android.OS.Handler p0)
		{
			// Id in "name.signature" form; (Landroid/os/Handler;)V means one Handler argument and
			// a void return.
			const string __id = "InstallMeshHandler.(Landroid/os/Handler;)V";
			try {
				// One JNI argument slot on the stack, matching the single parameter in the
				// signature.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null Handler is sent as a zero handle, which Java receives as null.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// InvokeVirtualVoidMethod calls non-virtually on the declaring class when this is
				// a managed subclass, so an override that calls base reaches the Java method
				// instead of looping back into itself.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for Java calls to InstallStatusHandler, created lazily like the one for
		/// InstallMeshHandler.
		/// </summary>
		static Delegate cb_InstallStatusHandler_Landroid_os_Handler_;
		#pragma warning disable 0169
		static Delegate GetInstallStatusHandler_Landroid_os_Handler_Handler ()
		{
			if (cb_InstallStatusHandler_Landroid_os_Handler_ == null)
				cb_InstallStatusHandler_Landroid_os_Handler_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_InstallStatusHandler_Landroid_os_Handler_);
			return cb_InstallStatusHandler_Landroid_os_Handler_;
		}

		/// <summary>
		/// Wraps the Java object and its Handler argument without taking ownership, then runs the
		/// virtual InstallStatusHandler.
		/// </summary>
		static void n_InstallStatusHandler_Landroid_os_Handler_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			RenlaraMesh __this = global::Java.Lang.Object.GetObject<RenlaraMesh> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Handler p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Handler> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.InstallStatusHandler (p0);
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/method[@name='InstallStatusHandler' and count(parameter)=1 and parameter[1][@type='android.os.Handler']]"
		[Register ("InstallStatusHandler", "(Landroid/os/Handler;)V", "GetInstallStatusHandler_Landroid_os_Handler_Handler")]
		public virtual unsafe void InstallStatusHandler (global::Android.OS.Handler p0)
		{
			// Same Handler-to-void signature as InstallMeshHandler; only the Java method name
			// differs.
			const string __id = "InstallStatusHandler.(Landroid/os/Handler;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// As in InstallMeshHandler, null becomes a zero handle, which is a Java null.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Its delegate is Action&lt;IntPtr, IntPtr&gt; because UnInstallMeshHandler takes no
		/// argument beyond the JNI environment and the object.
		/// </summary>
		static Delegate cb_UnInstallMeshHandler;
		#pragma warning disable 0169
		static Delegate GetUnInstallMeshHandlerHandler ()
		{
			if (cb_UnInstallMeshHandler == null)
				cb_UnInstallMeshHandler = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_UnInstallMeshHandler);
			return cb_UnInstallMeshHandler;
		}

		/// <summary>
		/// Wraps the Java object and calls the virtual UnInstallMeshHandler in one step, since
		/// there is no argument to convert.
		/// </summary>
		static void n_UnInstallMeshHandler (IntPtr jnienv, IntPtr native__this)
		{
			global::Java.Lang.Object.GetObject<RenlaraMesh> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).UnInstallMeshHandler ();
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/method[@name='UnInstallMeshHandler' and count(parameter)=0]"
		[Register ("UnInstallMeshHandler", "()V", "GetUnInstallMeshHandlerHandler")]
		public virtual unsafe void UnInstallMeshHandler ()
		{
			// ()V means no arguments and a void return, so null is passed as the argument list
			// below.
			const string __id = "UnInstallMeshHandler.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Lazily cached delegate for the Java-to-C# path of UnInstallStatusHandler.
		/// </summary>
		static Delegate cb_UnInstallStatusHandler;
		#pragma warning disable 0169
		static Delegate GetUnInstallStatusHandlerHandler ()
		{
			if (cb_UnInstallStatusHandler == null)
				cb_UnInstallStatusHandler = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_UnInstallStatusHandler);
			return cb_UnInstallStatusHandler;
		}

		/// <summary>
		/// Wraps the Java object without taking ownership and runs the virtual
		/// UnInstallStatusHandler, so a managed override handles the call.
		/// </summary>
		static void n_UnInstallStatusHandler (IntPtr jnienv, IntPtr native__this)
		{
			global::Java.Lang.Object.GetObject<RenlaraMesh> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).UnInstallStatusHandler ();
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/method[@name='UnInstallStatusHandler' and count(parameter)=0]"
		[Register ("UnInstallStatusHandler", "()V", "GetUnInstallStatusHandlerHandler")]
		public virtual unsafe void UnInstallStatusHandler ()
		{
			// No-argument id; the call below passes null in place of an argument array.
			const string __id = "UnInstallStatusHandler.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='mRenlaraMeshHandler']"
		[Register ("mRenlaraMeshHandler")]
		public static global::Android.OS.Handler MRenlaraMeshHandler {
			// Reads the Java static field on every access, so a value set by Java code is seen at
			// once.
			get {
				// Field id in "name.type" form: field mRenlaraMeshHandler of type
				// android.os.Handler.
				const string __id = "mRenlaraMeshHandler.Landroid/os/Handler;";
				// GetObjectValue returns a new local reference to the field's current value.
				var __v = _members.StaticFields.GetObjectValue (__id);
				// TransferLocalRef lets the wrapper take over and release that local reference; a
				// null field gives a null result.
				return global::Java.Lang.Object.GetObject<global::Android.OS.Handler> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				// Uses the same field id as the getter, so both read and write the one Java static
				// field.
				const string __id = "mRenlaraMeshHandler.Landroid/os/Handler;";
				// A temporary local reference to the new value; a null value gives a zero handle,
				// which clears the Java field.
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
				try {
					// The Java field holds the object once set, so the temporary reference is no
					// longer needed after this call.
					_members.StaticFields.SetValue (__id, new JniObjectReference (native_value));
				} finally {
					// Released in finally so the temporary local reference does not leak even if
					// SetValue throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='BATTERY']"
		[Register ("BATTERY")]
		public const string Battery = (string) "BATTERY";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='DATA0']"
		[Register ("DATA0")]
		public const string Data0 = (string) "DATA0";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='DATA1']"
		[Register ("DATA1")]
		public const string Data1 = (string) "DATA1";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='DATA2']"
		[Register ("DATA2")]
		public const string Data2 = (string) "DATA2";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='DATA3']"
		[Register ("DATA3")]
		public const string Data3 = (string) "DATA3";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='DATA4']"
		[Register ("DATA4")]
		public const string Data4 = (string) "DATA4";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='DATA5']"
		[Register ("DATA5")]
		public const string Data5 = (string) "DATA5";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='DEVICEID']"
		[Register ("DEVICEID")]
		public const string Deviceid = (string) "DEVICEID";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='FUNC_LIGHT']"
		[Register ("FUNC_LIGHT")]
		public const int FuncLight = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='FUNC_LIGHT_SENSOR']"
		[Register ("FUNC_LIGHT_SENSOR")]
		public const int FuncLightSensor = (int) 4;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='FUNC_TEMPERATURE_SENSOR']"
		[Register ("FUNC_TEMPERATURE_SENSOR")]
		public const int FuncTemperatureSensor = (int) 8;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='FUNC_TRANSPARENT']"
		[Register ("FUNC_TRANSPARENT")]
		public const int FuncTransparent = (int) 128;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='GROUP0']"
		[Register ("GROUP0")]
		public const string Group0 = (string) "GROUP0";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='GROUP1']"
		[Register ("GROUP1")]
		public const string Group1 = (string) "GROUP1";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='GROUP2']"
		[Register ("GROUP2")]
		public const string Group2 = (string) "GROUP2";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='GROUP3']"
		[Register ("GROUP3")]
		public const string Group3 = (string) "GROUP3";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='MAXID']"
		[Register ("MAXID")]
		public const string Maxid = (string) "MAXID";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='MESSAGE_DEVICE_BATTERY_CHANGE']"
		[Register ("MESSAGE_DEVICE_BATTERY_CHANGE")]
		public const int MessageDeviceBatteryChange = (int) 4;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='MESSAGE_DEVICE_COLOR_CHANGE']"
		[Register ("MESSAGE_DEVICE_COLOR_CHANGE")]
		public const int MessageDeviceColorChange = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='MESSAGE_DEVICE_GROUP_CHANGE']"
		[Register ("MESSAGE_DEVICE_GROUP_CHANGE")]
		public const int MessageDeviceGroupChange = (int) 3;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='MESSAGE_DEVICE_KEEPALIVE']"
		[Register ("MESSAGE_DEVICE_KEEPALIVE")]
		public const int MessageDeviceKeepalive = (int) 0;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='MESSAGE_DEVICE_LAST_INDEX']"
		[Register ("MESSAGE_DEVICE_LAST_INDEX")]
		public const int MessageDeviceLastIndex = (int) 5;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='MESSAGE_DEVICE_LIGHT_SENSOR']"
		[Register ("MESSAGE_DEVICE_LIGHT_SENSOR")]
		public const int MessageDeviceLightSensor = (int) 6;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='MESSAGE_DEVICE_MAC_INFO']"
		[Register ("MESSAGE_DEVICE_MAC_INFO")]
		public const int MessageDeviceMacInfo = (int) 48;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='MESSAGE_DEVICE_POWER_CHANGE']"
		[Register ("MESSAGE_DEVICE_POWER_CHANGE")]
		public const int MessageDevicePowerChange = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='MESSAGE_DEVICE_TEMPERATURE_SENSOR']"
		[Register ("MESSAGE_DEVICE_TEMPERATURE_SENSOR")]
		public const int MessageDeviceTemperatureSensor = (int) 7;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='MESSAGE_DEVICE_UPDATE']"
		[Register ("MESSAGE_DEVICE_UPDATE")]
		public const int MessageDeviceUpdate = (int) 4096;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='MESSAGE_RAW_DATA']"
		[Register ("MESSAGE_RAW_DATA")]
		public const int MessageRawData = (int) 32;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='MESSAGE_TRANSPARENT_DATA']"
		[Register ("MESSAGE_TRANSPARENT_DATA")]
		public const int MessageTransparentData = (int) 16;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='POWER']"
		[Register ("POWER")]
		public const string Power = (string) "POWER";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.renlara.meshlibrary']/class[@name='renlaraMesh']/field[@name='TYPE']"
		[Register ("TYPE")]
		public const string Type = (string) "TYPE";
	}
}
