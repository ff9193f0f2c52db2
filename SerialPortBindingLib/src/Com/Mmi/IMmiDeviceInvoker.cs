/*
 * Wraps a Java object that implements com/mmi/IMmiDevice so managed code can call its
 * readBackNode, readToFile, writeForBackNode, writeToFile and asBinder methods. Each managed call
 * turns its string arguments into JNI local references and packs them into a stack array in
 * signature order. It then invokes the Java method through _members by its "name.signature" key
 * and converts any returned Java string back. The static n_ methods run the other way: Java
 * reaches them through the delegates that the Get…Handler methods build, and each one finds the
 * managed peer and calls the matching interface method.
 */
using System;
using Android.OS;
using Android.Runtime;
using Java.Interop;
namespace Com.Mmi
{
  /// <summary>
  /// DoNotGenerateAcw means no Java callable wrapper is generated, so this type only wraps Java
  /// objects that already exist.
  /// </summary>
  [Register("com/mmi/IMmiDevice", DoNotGenerateAcw = true)]
  internal class IMmiDeviceInvoker : Java.Lang.Object, IMmiDevice
  {
    /// <summary>
    /// Each cb_ field caches the delegate its Get…Handler builds on first use through ??=, so it is
    /// created once and reused.
    /// </summary>
    static Delegate cb_readBackNode_Ljava_lang_String_;
    static Delegate cb_readToFile_Ljava_lang_String_;
    static Delegate cb_writeForBackNode_Ljava_lang_String_Ljava_lang_String_;
    static Delegate cb_writeToFile_Ljava_lang_String_Ljava_lang_String_;

    public override JniPeerMembers JniPeerMembers => _members;

    /// <summary>
    /// Wraps an existing Java handle, and transfer says whether this wrapper takes over that
    /// reference.
    /// </summary>
    public IMmiDeviceInvoker(IntPtr handle, JniHandleOwnership transfer)
      : base(handle, transfer)
    {
    }

    static Delegate GetReadBackNode_Ljava_lang_String_Handler()
      => cb_readBackNode_Ljava_lang_String_ ??= JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_L(n_ReadBackNode_Ljava_lang_String_));

    /// <summary>
    /// Looks up the managed peer without taking ownership of the handle, reads the argument as a
    /// .NET string, and hands the result back to Java as a new local string reference.
    /// </summary>
    static IntPtr n_ReadBackNode_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
      => JNIEnv.NewString(GetObject<IMmiDevice>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ReadBackNode(JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer)));

    static Delegate GetReadToFile_Ljava_lang_String_Handler()
      => cb_readToFile_Ljava_lang_String_ ??= JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_L(n_ReadToFile_Ljava_lang_String_));

    static IntPtr n_ReadToFile_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
      => JNIEnv.NewString(GetObject<IMmiDevice>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ReadToFile(JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer)));

    static Delegate GetWriteForBackNode_Ljava_lang_String_Ljava_lang_String_Handler()
      => cb_writeForBackNode_Ljava_lang_String_Ljava_lang_String_ ??= JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_WriteForBackNode_Ljava_lang_String_Ljava_lang_String_));

    static void n_WriteForBackNode_Ljava_lang_String_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
      => GetObject<IMmiDevice>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).WriteForBackNode(JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer), JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer));

    static Delegate GetWriteToFile_Ljava_lang_String_Ljava_lang_String_Handler()
      => cb_writeToFile_Ljava_lang_String_Ljava_lang_String_ ??= JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_WriteToFile_Ljava_lang_String_Ljava_lang_String_));

    static void n_WriteToFile_Ljava_lang_String_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
      => GetObject<IMmiDevice>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).WriteToFile(JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer), JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer));

    /// <summary>
    /// asBinder takes no arguments, so null is passed; TransferLocalRef lets GetObject take over
    /// and release the returned reference.
    /// </summary>
    public unsafe IBinder AsBinder()
    {
      return GetObject<IBinder>(_members.InstanceMethods.InvokeAbstractObjectMethod("asBinder.()Landroid/os/IBinder;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
    }

    public unsafe string ReadBackNode(string p0)
    {
      IntPtr native_p0 = JNIEnv.NewString(p0);
      JniArgumentValue* __args = stackalloc JniArgumentValue[1];
      __args[0] = new JniArgumentValue(native_p0);
      // The result's local reference is owned by GetString through TransferLocalRef, so only the
      // argument reference is deleted afterwards.
      string __ret = JNIEnv.GetString(_members.InstanceMethods.InvokeAbstractObjectMethod("readBackNode.(Ljava/lang/String;)Ljava/lang/String;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
      // The argument reference is freed only after the call returns, because Java reads it during
      // the call.
      JNIEnv.DeleteLocalRef(native_p0);
      return __ret;
    }

    public unsafe string ReadToFile(string p0)
    {
      IntPtr native_p0 = JNIEnv.NewString(p0);
      JniArgumentValue* __args = stackalloc JniArgumentValue[1];
      __args[0] = new JniArgumentValue(native_p0);
      string __ret = JNIEnv.GetString(_members.InstanceMethods.InvokeAbstractObjectMethod("readToFile.(Ljava/lang/String;)Ljava/lang/String;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
      JNIEnv.DeleteLocalRef(native_p0);
      return __ret;
    }

    public unsafe void WriteForBackNode(string p0, string p1)
    {
      IntPtr native_p0 = JNIEnv.NewString(p0);
      IntPtr native_p1 = JNIEnv.NewString(p1);
      // The slot order must match the two String parameters in the signature string, p0 first.
      JniArgumentValue* __args = stackalloc JniArgumentValue[2];
      __args[0] = new JniArgumentValue(native_p0);
      __args[1] = new JniArgumentValue(native_p1);
      _members.InstanceMethods.InvokeAbstractVoidMethod("writeForBackNode.(Ljava/lang/String;Ljava/lang/String;)V", this, __args);
      JNIEnv.DeleteLocalRef(native_p0);
      JNIEnv.DeleteLocalRef(native_p1);
    }

    public unsafe void WriteToFile(string p0, string p1)
    {
      IntPtr native_p0 = JNIEnv.NewString(p0);
      IntPtr native_p1 = JNIEnv.NewString(p1);
      JniArgumentValue* __args = stackalloc JniArgumentValue[2];
      __args[0] = new JniArgumentValue(native_p0);
      __args[1] = new JniArgumentValue(native_p1);
      _members.InstanceMethods.InvokeAbstractVoidMethod("writeToFile.(Ljava/lang/String;Ljava/lang/String;)V", this, __args);
      JNIEnv.DeleteLocalRef(native_p0);
      JNIEnv.DeleteLocalRef(native_p1);
    }

    /// <summary>
    /// Binds this class to the Java type com/mmi/IMmiDevice, and every "name.signature" string is
    /// resolved against that type.
    /// </summary>
    static readonly JniPeerMembers _members = new XAPeerMembers("com/mmi/IMmiDevice", typeof (IMmiDeviceInvoker));
  }
}
