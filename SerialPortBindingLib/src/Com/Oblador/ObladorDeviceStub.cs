/*
 * Serves as the abstract base for managed implementations of the Java Binder class
 * com/oblador/IObladorDevice$Stub. A subclass implements ReadToFile and WriteToFile. When Java
 * calls readToFile, writeToFile, asBinder or onTransact on the object, the call arrives through
 * the delegate named in each Register attribute, and the n_ methods route it to the managed
 * override. AsBinder and OnTransact default to calling the Java implementation. AsInterface turns
 * a binder handle into an IObladorDevice through the Java static asInterface.
 */
using System;
using Android.OS;
using Android.Runtime;
using Java.Interop;
namespace Com.Oblador
{
  [Register("com/oblador/IObladorDevice$Stub", DoNotGenerateAcw = true)]
  public abstract class ObladorDeviceStub : Binder, IObladorDevice
  {
    static Delegate cb_asBinder;
    static Delegate cb_onTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I;
    static Delegate cb_readToFile_Ljava_lang_String_;
    static Delegate cb_writeToFile_Ljava_lang_String_Ljava_lang_String_;

    public override JniPeerMembers JniPeerMembers => _members;

    /// <summary>
    /// Used when a Java instance already exists and only a managed peer is needed around its
    /// handle.
    /// </summary>
    protected ObladorDeviceStub(IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
    }

    /// <summary>
    /// Starts with a zero handle. If the runtime has already attached a handle, the Java object
    /// exists and nothing more is done. Otherwise StartCreateInstance creates the Java object for
    /// GetType(), so a subclass gets its own Java type, and FinishCreateInstance runs the ()V
    /// constructor on it.
    /// </summary>
    [Register(".ctor", "()V", "")]
    public unsafe ObladorDeviceStub()
      : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
    {
      if (Handle != IntPtr.Zero)
        return;
      SetHandle(_members.InstanceMethods.StartCreateInstance("()V", GetType(), null).Handle, JniHandleOwnership.TransferLocalRef);
      _members.InstanceMethods.FinishCreateInstance("()V", this, null);
    }

    static Delegate GetAsBinderHandler()
      => cb_asBinder ??= JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_AsBinder));

    /// <summary>
    /// The managed AsBinder result goes back to Java as a new local JNI handle.
    /// </summary>
    static IntPtr n_AsBinder(IntPtr jnienv, IntPtr native__this)
      => JNIEnv.ToLocalJniHandle(GetObject<ObladorDeviceStub>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).AsBinder());

    /// <summary>
    /// The third Register argument names the handler method that connects Java calls of asBinder to
    /// this virtual member, so overrides are reached from Java.
    /// </summary>
    [Register("asBinder", "()Landroid/os/IBinder;", "GetAsBinderHandler")]
    public virtual unsafe IBinder AsBinder()
    {
      return GetObject<IBinder>(_members.InstanceMethods.InvokeVirtualObjectMethod("asBinder.()Landroid/os/IBinder;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
    }

    [Register("asInterface", "(Landroid/os/IBinder;)Lcom/oblador/IObladorDevice;", "")]
    public static unsafe IObladorDevice AsInterface(IBinder obj)
    {
      try
      {
        JniArgumentValue* __args = stackalloc JniArgumentValue[1];
        // A null binder is passed to Java as a zero handle.
        __args[0] = new JniArgumentValue(obj == null ? IntPtr.Zero : ((Java.Lang.Object) obj).Handle);
        return GetObject<IObladorDevice>(_members.StaticMethods.InvokeObjectMethod("asInterface.(Landroid/os/IBinder;)Lcom/oblador/IObladorDevice;", __args).Handle, JniHandleOwnership.TransferLocalRef);
      }
      finally
      {
        // Keeps obj reachable until the Java call has finished with its handle.
        GC.KeepAlive(obj);
      }
    }

    static Delegate GetOnTransact_ILandroid_os_Parcel_Landroid_os_Parcel_IHandler()
      => cb_onTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I ??= JNINativeWrapper.CreateDelegate(new _JniMarshal_PPILLI_Z(n_OnTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I));

    /// <summary>
    /// Both parcels are wrapped without taking ownership, since Java still owns them after the
    /// call.
    /// </summary>
    static bool n_OnTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I(IntPtr jnienv, IntPtr native__this, int code, IntPtr native_data, IntPtr native_reply, int flags)
      => GetObject<ObladorDeviceStub>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).OnTransact(code, GetObject<Parcel>(native_data, JniHandleOwnership.DoNotTransfer), GetObject<Parcel>(native_reply, JniHandleOwnership.DoNotTransfer), flags);

    [Register("onTransact", "(ILandroid/os/Parcel;Landroid/os/Parcel;I)Z", "GetOnTransact_ILandroid_os_Parcel_Landroid_os_Parcel_IHandler")]
    public virtual unsafe bool OnTransact(int code, Parcel data, Parcel reply, int flags)
    {
      try
      {
        JniArgumentValue* __args = stackalloc JniArgumentValue[4];
        __args[0] = new JniArgumentValue(code);
        // A null parcel becomes a zero handle, while code and flags are passed as plain ints.
        __args[1] = new JniArgumentValue(data == null ? IntPtr.Zero : data.Handle);
        __args[2] = new JniArgumentValue(reply == null ? IntPtr.Zero : reply.Handle);
        __args[3] = new JniArgumentValue(flags);
        return _members.InstanceMethods.InvokeVirtualBooleanMethod("onTransact.(ILandroid/os/Parcel;Landroid/os/Parcel;I)Z", this, __args);
      }
      finally
      {
        // Keeps both parcels alive until Java has finished using their handles.
        GC.KeepAlive(data);
        GC.KeepAlive(reply);
      }
    }

    static Delegate GetReadToFile_Ljava_lang_String_Handler()
      => cb_readToFile_Ljava_lang_String_ ??= JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_L(n_ReadToFile_Ljava_lang_String_));

    static IntPtr n_ReadToFile_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
      => JNIEnv.NewString(GetObject<ObladorDeviceStub>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ReadToFile(JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer)));

    static Delegate GetWriteToFile_Ljava_lang_String_Ljava_lang_String_Handler()
      => cb_writeToFile_Ljava_lang_String_Ljava_lang_String_ ??= JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_WriteToFile_Ljava_lang_String_Ljava_lang_String_));

    static void n_WriteToFile_Ljava_lang_String_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
      => GetObject<ObladorDeviceStub>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).WriteToFile(JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer), JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer));

    /// <summary>
    /// Subclasses must implement this, and Java calls to readToFile reach the override through the
    /// named handler.
    /// </summary>
    [Register("readToFile", "(Ljava/lang/String;)Ljava/lang/String;", "GetReadToFile_Ljava_lang_String_Handler")]
    public abstract string ReadToFile(string p0);

    [Register("writeToFile", "(Ljava/lang/String;Ljava/lang/String;)V", "GetWriteToFile_Ljava_lang_String_Ljava_lang_String_Handler")]
    public abstract void WriteToFile(string p0, string p1);

    static readonly JniPeerMembers _members = new XAPeerMembers("com/oblador/IObladorDevice$Stub", typeof (ObladorDeviceStub));
  }
}
