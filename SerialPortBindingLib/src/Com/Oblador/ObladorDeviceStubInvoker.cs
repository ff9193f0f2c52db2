/*
 * Gives a concrete ObladorDeviceStub for Java Stub objects that have no managed implementation. It
 * forwards ReadToFile and WriteToFile straight to the Java methods. The try/finally blocks release
 * the argument references even when the Java call throws.
 */
using System;
using Android.Runtime;
using Java.Interop;
namespace Com.Oblador
{
  [Register("com/oblador/IObladorDevice$Stub", DoNotGenerateAcw = true)]
  internal class ObladorDeviceStubInvoker : ObladorDeviceStub
  {
    public override JniPeerMembers JniPeerMembers => _members;

    public ObladorDeviceStubInvoker(IntPtr handle, JniHandleOwnership transfer)
      : base(handle, transfer)
    {
    }

    [Register("readToFile", "(Ljava/lang/String;)Ljava/lang/String;", "GetReadToFile_Ljava_lang_String_Handler")]
    public override unsafe string ReadToFile(string p0)
    {
      // The reference is created before try, so finally always has a valid handle to delete.
      IntPtr native_p0 = JNIEnv.NewString(p0);
      try
      {
        JniArgumentValue* __args = stackalloc JniArgumentValue[1];
        __args[0] = new JniArgumentValue(native_p0);
        // The returned string's reference passes to GetString through TransferLocalRef.
        return JNIEnv.GetString(_members.InstanceMethods.InvokeAbstractObjectMethod("readToFile.(Ljava/lang/String;)Ljava/lang/String;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
      }
      finally
      {
        JNIEnv.DeleteLocalRef(native_p0);
      }
    }

    [Register("writeToFile", "(Ljava/lang/String;Ljava/lang/String;)V", "GetWriteToFile_Ljava_lang_String_Ljava_lang_String_Handler")]
    public override unsafe void WriteToFile(string p0, string p1)
    {
      IntPtr native_p0 = JNIEnv.NewString(p0);
      IntPtr native_p1 = JNIEnv.NewString(p1);
      try
      {
        JniArgumentValue* __args = stackalloc JniArgumentValue[2];
        __args[0] = new JniArgumentValue(native_p0);
        __args[1] = new JniArgumentValue(native_p1);
        _members.InstanceMethods.InvokeAbstractVoidMethod("writeToFile.(Ljava/lang/String;Ljava/lang/String;)V", this, __args);
      }
      finally
      {
        JNIEnv.DeleteLocalRef(native_p0);
        JNIEnv.DeleteLocalRef(native_p1);
      }
    }

    /// <summary>
    /// Binds this invoker to the same Java class as its base, but under its own managed type.
    /// </summary>
    static readonly JniPeerMembers _members = new XAPeerMembers("com/oblador/IObladorDevice$Stub", typeof (ObladorDeviceStubInvoker));
  }
}
