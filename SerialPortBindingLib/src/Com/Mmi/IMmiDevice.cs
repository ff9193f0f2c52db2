/*
 * Exposes a Java binder interface to C#. Each Register attribute pairs a member with its Java
 * method name and JNI signature, and names the handler on the invoker class that connects Java
 * callers to a C# implementation.
 */
using Android.Runtime;
using Java.Interop;

namespace Com.Mmi
{
    [Register("com/mmi/IMmiDevice", "", "Com.Mmi.IMmiDeviceInvoker")]
    public interface IMmiDevice : global::Android.OS.IInterface
    {
        [Register("readBackNode", "(Ljava/lang/String;)Ljava/lang/String;", "GetReadBackNode_Ljava_lang_String_Handler:Com.Mmi.IMmiDeviceInvoker, SerialPortBindingLib")]
        string ReadBackNode(string p0);

        [Register("readToFile", "(Ljava/lang/String;)Ljava/lang/String;", "GetReadToFile_Ljava_lang_String_Handler:Com.Mmi.IMmiDeviceInvoker, SerialPortBindingLib")]
        string ReadToFile(string p0);

        /// <summary>
        /// The signature (Ljava/lang/String;Ljava/lang/String;)V means two Java strings in and void
        /// out. It must match the Java method exactly for the method to be found.
        /// </summary>
        [Register("writeForBackNode", "(Ljava/lang/String;Ljava/lang/String;)V", "GetWriteForBackNode_Ljava_lang_String_Ljava_lang_String_Handler:Com.Mmi.IMmiDeviceInvoker, SerialPortBindingLib")]
        void WriteForBackNode(string p0, string p1);

        [Register("writeToFile", "(Ljava/lang/String;Ljava/lang/String;)V", "GetWriteToFile_Ljava_lang_String_Ljava_lang_String_Handler:Com.Mmi.IMmiDeviceInvoker, SerialPortBindingLib")]
        void WriteToFile(string p0, string p1);
    }
}
