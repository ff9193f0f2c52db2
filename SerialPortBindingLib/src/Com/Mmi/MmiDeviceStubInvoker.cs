/*
 * Lets managed code call the four abstract string operations of a Java com/mmi/IMmiDevice$Stub
 * object through the abstract MmiDeviceStub API. Each override first turns its managed string
 * arguments into Java local references and packs them into a stack-allocated JNI argument array.
 * It then invokes the Java method by name and JNI signature through _members, and deletes the
 * argument references in a finally block. The read methods convert the returned Java string back
 * into a managed string, and the write methods return nothing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Android.OS;
using Java.Interop;
namespace Com.Mmi
{
  /// <summary>
  /// Registered under the same Java class name as MmiDeviceStub, so it wraps the same Java type;
  /// DoNotGenerateAcw keeps the Android tooling from emitting a separate Java class for it.
  /// </summary>
  [Register("com/mmi/IMmiDevice$Stub", DoNotGenerateAcw = true)]
  internal class MmiDeviceStubInvoker : MmiDeviceStub
  {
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
    protected override Type ThresholdType
    {
      get
      {
        // Yields MmiDeviceStubInvoker, the type given to _members below.
        return _members.ManagedPeerType;
      }
    }

    /// <summary>
    /// Wraps an existing Java object handle; transfer says whether this peer takes over the JNI
    /// reference.
    /// </summary>
    public MmiDeviceStubInvoker(IntPtr handle, JniHandleOwnership transfer)
      : base(handle, transfer)
    {
    }

    [Register("readBackNode", "(Ljava/lang/String;)Ljava/lang/String;", "GetReadBackNode_Ljava_lang_String_Handler")]
    public override unsafe string ReadBackNode(string p0)
    {
      IntPtr native_p0 = JNIEnv.NewString(p0);
      try
      {
        JniArgumentValue* __args = stackalloc JniArgumentValue[1];
        __args[0] = new JniArgumentValue(native_p0);
        // The call always dispatches virtually to Java, because no managed implementation exists
        // to fall back on.
        // With TransferLocalRef, GetString consumes the returned local reference, so it must not
        // be deleted again.
        return JNIEnv.GetString(_members.InstanceMethods.InvokeAbstractObjectMethod("readBackNode.(Ljava/lang/String;)Ljava/lang/String;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
      }
      finally
      {
        // Runs even when the Java call throws, so the argument string reference is released either
        // way.
        JNIEnv.DeleteLocalRef(native_p0);
      }
    }

    [Register("readToFile", "(Ljava/lang/String;)Ljava/lang/String;", "GetReadToFile_Ljava_lang_String_Handler")]
    public override unsafe string ReadToFile(string p0)
    {
      IntPtr native_p0 = JNIEnv.NewString(p0);
      try
      {
        JniArgumentValue* __args = stackalloc JniArgumentValue[1];
        __args[0] = new JniArgumentValue(native_p0);
        return JNIEnv.GetString(_members.InstanceMethods.InvokeAbstractObjectMethod("readToFile.(Ljava/lang/String;)Ljava/lang/String;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
      }
      finally
      {
        JNIEnv.DeleteLocalRef(native_p0);
      }
    }

    [Register("writeForBackNode", "(Ljava/lang/String;Ljava/lang/String;)V", "GetWriteForBackNode_Ljava_lang_String_Ljava_lang_String_Handler")]
    public override unsafe void WriteForBackNode(string p0, string p1)
    {
      IntPtr native_p0 = JNIEnv.NewString(p0);
      IntPtr native_p1 = JNIEnv.NewString(p1);
      try
      {
        JniArgumentValue* __args = stackalloc JniArgumentValue[2];
        __args[0] = new JniArgumentValue(native_p0);
        __args[1] = new JniArgumentValue(native_p1);
        // A void method has no result to convert, so only the two argument references need
        // releasing afterward.
        _members.InstanceMethods.InvokeAbstractVoidMethod("writeForBackNode.(Ljava/lang/String;Ljava/lang/String;)V", this, __args);
      }
      finally
      {
        JNIEnv.DeleteLocalRef(native_p0);
        JNIEnv.DeleteLocalRef(native_p1);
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
    /// Peer members keyed to the invoker type, so ManagedPeerType, and therefore ThresholdType, is
    /// MmiDeviceStubInvoker rather than the base class.
    /// </summary>
    private static readonly JniPeerMembers _members = new XAPeerMembers("com/mmi/IMmiDevice$Stub", typeof (MmiDeviceStubInvoker));
  }
}
