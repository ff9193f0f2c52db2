/*
 * Binds a Java binder interface with a string-returning read and a void two-string write. Each
 * Register string must match its Java name and JNI signature, and calls go through handlers on the
 * named invoker class.
 */
using Android.Runtime;
using Java.Interop;

namespace Com.Oblador
{
    [Register("com/oblador/IObladorDevice", "", "Com.Oblador.IObladorDeviceInvoker")]
    public interface IObladorDevice : global::Android.OS.IInterface
    {
        [Register("readToFile", "(Ljava/lang/String;)Ljava/lang/String;", "GetReadToFile_Ljava_lang_String_Handler:Com.Oblador.IObladorDeviceInvoker, SerialPortBindingLib")]
        string ReadToFile(string p0);

        [Register("writeToFile", "(Ljava/lang/String;Ljava/lang/String;)V", "GetWriteToFile_Ljava_lang_String_Ljava_lang_String_Handler:Com.Oblador.IObladorDeviceInvoker, SerialPortBindingLib")]
        void WriteToFile(string p0, string p1);
    }
}
