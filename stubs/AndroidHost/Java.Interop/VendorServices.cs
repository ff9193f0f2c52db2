// Stand-in for the vendor's Java side of SerialPortBindingLib: com/mmi/IMmiDevice$Stub and com/oblador/IObladorDevice$Stub, and one bound device service of each that reads and writes the named node or file.
using System.IO;

namespace Java.Interop
{
    internal static unsafe class VendorServices
    {
        internal static void Load()
        {
            foreach (var i in new[] { "com/mmi/IMmiDevice", "com/oblador/IObladorDevice" })
            {
                JavaVM.Define(i, null);
                var stub = JavaVM.Define(i + "$Stub", "android/os/Binder");
                stub.Methods["asBinder.()Landroid/os/IBinder;"] = (o, a) => o;
                // Gives null for any binder that is not one of these stubs, where an
                // AIDL-generated Stub.asInterface wraps such a binder in a Proxy.
                stub.Methods["asInterface.(Landroid/os/IBinder;)L" + i + ";"] = (o, a) => JavaVM.Get(a[0].l) is JObject b && b.Is(stub) ? b : null;
                var service = JavaVM.Define(i.Replace("/I", "/") + "Service", stub.Name);
                service.Methods["readToFile.(Ljava/lang/String;)Ljava/lang/String;"] = Read;
                service.Methods["writeToFile.(Ljava/lang/String;Ljava/lang/String;)V"] = Write;
                JavaVM.Services[i.Replace('/', '.')] = new JObject(service);
            }
            var mmi = JavaVM.FindClass("com/mmi/MmiDeviceService");
            mmi.Methods["readBackNode.(Ljava/lang/String;)Ljava/lang/String;"] = Read;
            mmi.Methods["writeForBackNode.(Ljava/lang/String;Ljava/lang/String;)V"] = Write;
        }

        static object Read(JObject self, JniArgumentValue* a) => File.ReadAllText((string)JavaVM.Get(a[0].l));

        static object Write(JObject self, JniArgumentValue* a)
        {
            File.WriteAllText((string)JavaVM.Get(a[0].l), (string)JavaVM.Get(a[1].l));
            return null;
        }
    }
}
