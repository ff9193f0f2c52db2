/*
 * Supplies Java interop support for the com/mmi binder stub: a no-op platform attribute, the
 * package-to-type registration that lets the runtime find managed types for Java class names, and
 * the abstract MmiDeviceStub peer. Calls flow both ways through MmiDeviceStub. Managed calls reach
 * Java through the shared _members table by method name and JNI signature. Java calls into managed
 * overrides arrive at static n_* methods, whose delegates are created on first use by the
 * Get*Handler methods named in each Register attribute.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Versioning;
using Android.OS;
using Android.Runtime;
using Java.Interop;
using Com.Mmi;
namespace System.Runtime.Versioning
{
  /// <summary>
  /// Because of Conditional("NEVER"), the compiler drops every use of this attribute unless a NEVER
  /// symbol is defined, so platform annotations compile but leave nothing in metadata.
  /// </summary>
  [Conditional("NEVER")]
  [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event, AllowMultiple = true, Inherited = false)]
  internal sealed class SupportedOSPlatformAttribute : Attribute
  {
    /// <summary>
    /// The platform name is accepted and discarded; the attribute stores nothing.
    /// </summary>
    public SupportedOSPlatformAttribute(string platformName)
    {
    }
  }
}
namespace Java.Interop
{
  /// <summary>
  /// Tells the Java.Interop type manager how to map Java class names in the com/oblador and com/mmi
  /// packages to managed types.
  /// </summary>
  internal class __TypeRegistrations
  {
    /// <summary>
    /// Each array stays null until its package's lookup first runs, then holds entries of the form
    /// javaName:ManagedTypeName.
    /// </summary>
    private static string[] package_com_oblador_mappings;
    private static string[] package_com_mmi_mappings;

    /// <summary>
    /// The two arrays are paired by index: a class name under com/oblador goes to
    /// lookup_com_oblador_package, one under com/mmi to lookup_com_mmi_package.
    /// </summary>
    public static void RegisterPackages()
    {
      TypeManager.RegisterPackages(new string[2]
      {
        "com/oblador",
        "com/mmi"
      }, new Converter<string, Type>[2]
      {
        new Converter<string, Type>(lookup_com_oblador_package),
        new Converter<string, Type>(lookup_com_mmi_package)
      });
    }

    /// <summary>
    /// Resolves a Java class name to a managed Type, returning null when no entry matches; a
    /// matched name is passed to Type.GetType, which also yields null if that type cannot be
    /// loaded.
    /// </summary>
    private static Type Lookup(string[] mappings, string javaType)
    {
      string assemblyQualifiedName = TypeManager.LookupTypeMapping(mappings, javaType);
      return assemblyQualifiedName == null ? null : Type.GetType(assemblyQualifiedName);
    }

    private static Type lookup_com_oblador_package(string klass)
    {
      if (package_com_oblador_mappings == null)
        package_com_oblador_mappings = new string[1]
        {
          "com/oblador/IObladorDevice$Stub:Com.Oblador.ObladorDeviceStub"
        };
      return Lookup(package_com_oblador_mappings, klass);
    }

    /// <summary>
    /// Builds the com/mmi table on the first call only; later calls reuse it.
    /// </summary>
    private static Type lookup_com_mmi_package(string klass)
    {
      if (package_com_mmi_mappings == null)
        package_com_mmi_mappings = new string[1]
        {
          "com/mmi/IMmiDevice$Stub:Com.Mmi.MmiDeviceStub"
        };
      return Lookup(package_com_mmi_mappings, klass);
    }
  }
}
namespace Com.Mmi
{
  /// <summary>
  /// Managed peer of the Java binder stub class: it is a Binder that also implements IMmiDevice,
  /// and managed subclasses supply the four abstract operations that Java callers reach through the
  /// n_* handlers.
  /// </summary>
  [Register("com/mmi/IMmiDevice$Stub", DoNotGenerateAcw = true)]
  public abstract class MmiDeviceStub : Binder, IMmiDevice, IInterface, IJavaObject, IDisposable, IJavaPeerable
  {
    /// <summary>
    /// Delegates for Java-to-managed callbacks, one per overridable Java method, each built by its
    /// Get*Handler method on first request and reused afterward.
    /// </summary>
    private static Delegate cb_asBinder;
    private static Delegate cb_onTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I;
    private static Delegate cb_readBackNode_Ljava_lang_String_;
    private static Delegate cb_readToFile_Ljava_lang_String_;
    private static Delegate cb_writeForBackNode_Ljava_lang_String_Ljava_lang_String_;
    private static Delegate cb_writeToFile_Ljava_lang_String_Ljava_lang_String_;

    /// <summary>
    /// JNI handle of the Java class, taken from the same peer type that ThresholdClass returns.
    /// </summary>
    internal static IntPtr class_ref
    {
      get
      {
        return _members.JniPeerType.PeerReference.Handle;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JniPeerMembers JniPeerMembers
    {
      get
      {
        return _members;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override IntPtr ThresholdClass
    {
      get
      {
        return _members.JniPeerType.PeerReference.Handle;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override Type ThresholdType
    {
      get
      {
        return _members.ManagedPeerType;
      }
    }

    /// <summary>
    /// Wraps an existing Java object instead of creating one; transfer decides whether this peer
    /// owns the passed reference.
    /// </summary>
    protected MmiDeviceStub(IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
    }

    [Register(".ctor", "()V", "")]
    public unsafe MmiDeviceStub()
      : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
    {
      // A nonzero handle here means a Java object is already bound to this peer, so no new Java
      // instance is created.
      if (this.Handle != IntPtr.Zero)
        return;
      try
      {
        // Passing GetType() makes a managed subclass create an instance of its own Java wrapper
        // class rather than the bare stub.
        // The handle is bound before FinishCreateInstance runs the Java constructor, so any
        // callbacks from that constructor find this peer.
        this.SetHandle(_members.InstanceMethods.StartCreateInstance("()V", this.GetType(), null).Handle, JniHandleOwnership.TransferLocalRef);
        _members.InstanceMethods.FinishCreateInstance("()V", this, null);
      }
      finally
      {
      }
    }

    /// <summary>
    /// Named by the Register attribute on AsBinder; the native wrapper delegate is created once and
    /// cached in cb_asBinder.
    /// </summary>
    private static Delegate GetAsBinderHandler()
    {
      if (cb_asBinder == null)
        cb_asBinder = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_AsBinder));
      return cb_asBinder;
    }

    /// <summary>
    /// Java-side entry point: finds the managed peer for the Java object without taking ownership
    /// of that reference, calls the possibly overridden AsBinder, and returns the result as a new
    /// local JNI reference for Java to consume.
    /// </summary>
    private static IntPtr n_AsBinder(IntPtr jnienv, IntPtr native__this)
    {
      return JNIEnv.ToLocalJniHandle(Java.Lang.Object.GetObject<MmiDeviceStub>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).AsBinder());
    }

    /// <summary>
    /// Calls Java's asBinder through a virtual JNI call and wraps the returned local reference,
    /// which GetObject takes ownership of.
    /// </summary>
    [Register("asBinder", "()Landroid/os/IBinder;", "GetAsBinderHandler")]
    public virtual unsafe global::Android.OS.IBinder AsBinder()
    {
      try
      {
        return Java.Lang.Object.GetObject<global::Android.OS.IBinder>(_members.InstanceMethods.InvokeVirtualObjectMethod("asBinder.()Landroid/os/IBinder;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
      }
      finally
      {
      }
    }

    /// <summary>
    /// Static Java call that turns a binder into an IMmiDevice; a null binder is passed to Java as
    /// a null reference, and the result is wrapped as a managed peer.
    /// </summary>
    [Register("asInterface", "(Landroid/os/IBinder;)Lcom/mmi/IMmiDevice;", "")]
    public static unsafe IMmiDevice AsInterface(global::Android.OS.IBinder obj)
    {
      try
      {
        JniArgumentValue* __args = stackalloc JniArgumentValue[1];
        __args[0] = new JniArgumentValue(obj == null ? IntPtr.Zero : ((Java.Lang.Object) obj).Handle);
        return Java.Lang.Object.GetObject<IMmiDevice>(_members.StaticMethods.InvokeObjectMethod("asInterface.(Landroid/os/IBinder;)Lcom/mmi/IMmiDevice;", __args).Handle, JniHandleOwnership.TransferLocalRef);
      }
      finally
      {
        // Keeps the argument's managed peer reachable until the Java call has finished with its
        // handle.
        GC.KeepAlive(obj);
      }
    }

    private static Delegate GetOnTransact_ILandroid_os_Parcel_Landroid_os_Parcel_IHandler()
    {
      if (cb_onTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I == null)
        cb_onTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPILLI_Z(n_OnTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I));
      return cb_onTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I;
    }

    /// <summary>
    /// Wraps both parcels with DoNotTransfer because the references belong to the Java caller, then
    /// returns the managed OnTransact result to Java.
    /// </summary>
    private static bool n_OnTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I(
      IntPtr jnienv,
      IntPtr native__this,
      int code,
      IntPtr native_data,
      IntPtr native_reply,
      int flags)
    {
      return Java.Lang.Object.GetObject<MmiDeviceStub>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).OnTransact(code, Java.Lang.Object.GetObject<global::Android.OS.Parcel>(native_data, JniHandleOwnership.DoNotTransfer), Java.Lang.Object.GetObject<global::Android.OS.Parcel>(native_reply, JniHandleOwnership.DoNotTransfer), flags);
    }

    [Register("onTransact", "(ILandroid/os/Parcel;Landroid/os/Parcel;I)Z", "GetOnTransact_ILandroid_os_Parcel_Landroid_os_Parcel_IHandler")]
    public virtual unsafe bool OnTransact(
      int code,
      global::Android.OS.Parcel data,
      global::Android.OS.Parcel reply,
      int flags)
    {
      try
      {
        JniArgumentValue* __args = stackalloc JniArgumentValue[4];
        __args[0] = new JniArgumentValue(code);
        // Null parcels are sent to Java as null references rather than failing here.
        __args[1] = new JniArgumentValue(data == null ? IntPtr.Zero : data.Handle);
        __args[2] = new JniArgumentValue(reply == null ? IntPtr.Zero : reply.Handle);
        __args[3] = new JniArgumentValue(flags);
        return _members.InstanceMethods.InvokeVirtualBooleanMethod("onTransact.(ILandroid/os/Parcel;Landroid/os/Parcel;I)Z", this, __args);
      }
      finally
      {
        GC.KeepAlive(data);
        GC.KeepAlive(reply);
      }
    }

    private static Delegate GetReadBackNode_Ljava_lang_String_Handler()
    {
      if (cb_readBackNode_Ljava_lang_String_ == null)
        cb_readBackNode_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_L(n_ReadBackNode_Ljava_lang_String_));
      return cb_readBackNode_Ljava_lang_String_;
    }

    private static IntPtr n_ReadBackNode_Ljava_lang_String_(
      IntPtr jnienv,
      IntPtr native__this,
      IntPtr native_p0)
    {
      // Reads the incoming Java string without taking ownership, calls the managed override, and
      // returns its string as a new Java string reference.
      return JNIEnv.NewString(Java.Lang.Object.GetObject<MmiDeviceStub>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ReadBackNode(JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer)));
    }

    private static Delegate GetReadToFile_Ljava_lang_String_Handler()
    {
      if (cb_readToFile_Ljava_lang_String_ == null)
        cb_readToFile_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_L(n_ReadToFile_Ljava_lang_String_));
      return cb_readToFile_Ljava_lang_String_;
    }

    private static IntPtr n_ReadToFile_Ljava_lang_String_(
      IntPtr jnienv,
      IntPtr native__this,
      IntPtr native_p0)
    {
      return JNIEnv.NewString(Java.Lang.Object.GetObject<MmiDeviceStub>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ReadToFile(JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer)));
    }

    private static Delegate GetWriteForBackNode_Ljava_lang_String_Ljava_lang_String_Handler()
    {
      if (cb_writeForBackNode_Ljava_lang_String_Ljava_lang_String_ == null)
        cb_writeForBackNode_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_WriteForBackNode_Ljava_lang_String_Ljava_lang_String_));
      return cb_writeForBackNode_Ljava_lang_String_Ljava_lang_String_;
    }

    private static void n_WriteForBackNode_Ljava_lang_String_Ljava_lang_String_(
      IntPtr jnienv,
      IntPtr native__this,
      IntPtr native_p0,
      IntPtr native_p1)
    {
      // Both Java strings are converted to managed strings before the override runs; nothing is
      // returned to Java.
      Java.Lang.Object.GetObject<MmiDeviceStub>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).WriteForBackNode(JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer), JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer));
    }

    private static Delegate GetWriteToFile_Ljava_lang_String_Ljava_lang_String_Handler()
    {
      if (cb_writeToFile_Ljava_lang_String_Ljava_lang_String_ == null)
        cb_writeToFile_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_WriteToFile_Ljava_lang_String_Ljava_lang_String_));
      return cb_writeToFile_Ljava_lang_String_Ljava_lang_String_;
    }

    private static void n_WriteToFile_Ljava_lang_String_Ljava_lang_String_(
      IntPtr jnienv,
      IntPtr native__this,
      IntPtr native_p0,
      IntPtr native_p1)
    {
      Java.Lang.Object.GetObject<MmiDeviceStub>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).WriteToFile(JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer), JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer));
    }

    /// <summary>
    /// Abstract so that a managed subclass supplies the behavior Java reaches through
    /// n_ReadBackNode_Ljava_lang_String_; MmiDeviceStubInvoker instead forwards the call back to
    /// Java.
    /// </summary>
    [Register("readBackNode", "(Ljava/lang/String;)Ljava/lang/String;", "GetReadBackNode_Ljava_lang_String_Handler")]
    public abstract string ReadBackNode(string p0);

    [Register("readToFile", "(Ljava/lang/String;)Ljava/lang/String;", "GetReadToFile_Ljava_lang_String_Handler")]
    public abstract string ReadToFile(string p0);

    [Register("writeForBackNode", "(Ljava/lang/String;Ljava/lang/String;)V", "GetWriteForBackNode_Ljava_lang_String_Ljava_lang_String_Handler")]
    public abstract void WriteForBackNode(string p0, string p1);

    [Register("writeToFile", "(Ljava/lang/String;Ljava/lang/String;)V", "GetWriteToFile_Ljava_lang_String_Ljava_lang_String_Handler")]
    public abstract void WriteToFile(string p0, string p1);

    /// <summary>
    /// Shared JNI member table for com/mmi/IMmiDevice$Stub; every managed-to-Java call and the Java
    /// class handle in this class go through it.
    /// </summary>
    private static readonly JniPeerMembers _members = new XAPeerMembers("com/mmi/IMmiDevice$Stub", typeof (MmiDeviceStub));
  }
}
