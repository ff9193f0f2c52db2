// Stand-in for the part of Mono.Android's Android.Runtime and of Java.Interop that bindings call: [Register], JNIEnv, peer members, type manager.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Android.Runtime;
using Java.Interop;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector) : this(name)
        {
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public static class JNIEnv
    {
        public static IntPtr NewString(string text) => JavaVM.NewRef(text);

        public static string GetString(IntPtr handle, JniHandleOwnership transfer)
        {
            var s = (string)JavaVM.Get(handle);
            if (transfer != JniHandleOwnership.DoNotTransfer)
                DeleteLocalRef(handle);
            return s;
        }

        public static void DeleteLocalRef(IntPtr handle) => JavaVM.Delete(handle);

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : JavaVM.NewRef(JavaVM.Get(value.Handle));
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate unchanged, whereas Mono.Android wraps it so that a managed
        /// exception thrown inside is raised in Java.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public class XAPeerMembers : Java.Interop.JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }
}

namespace Java.Interop
{
    public interface IJavaPeerable
    {
        JniObjectReference PeerReference { get; }
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [FieldOffset(0)] internal int i;
        [FieldOffset(0)] internal IntPtr l;

        public JniArgumentValue(int value)
        {
            this = default;
            i = value;
        }

        public JniArgumentValue(IntPtr value)
        {
            this = default;
            l = value;
        }
    }

    public readonly struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        internal static JniObjectReference To(object value) => new JniObjectReference(JavaVM.NewRef(value));
    }

    public sealed class JniType
    {
        internal JniType(string name)
        {
            PeerReference = JniObjectReference.To(JavaVM.FindClass(name));
        }

        public JniObjectReference PeerReference { get; }
    }

    public class JniPeerMembers
    {
        readonly string name;
        JniType type;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            name = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
        }

        public JniType JniPeerType => type ??= new JniType(name);
        public Type ManagedPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }
        internal JClass Class => (JClass)JavaVM.Get(JniPeerType.PeerReference.Handle);
    }

    public sealed unsafe class JniInstanceMethods
    {
        readonly JniPeerMembers members;

        internal JniInstanceMethods(JniPeerMembers members)
        {
            this.members = members;
        }

        // A managed subclass gets an instance of its own Java class, whose native methods reach its overrides.
        public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
            => JniObjectReference.To(new JObject(declaringType == members.ManagedPeerType ? members.Class : JavaVM.Acw(declaringType)));

        /// <summary>
        /// An empty body: no Java constructor runs, whereas Java.Interop calls the constructor
        /// named by the signature here.
        /// </summary>
        public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
        {
        }

        public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
            => JniObjectReference.To(Call(encodedMember, self, ((Java.Lang.Object)self).NonvirtualClass, parameters));

        public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
            => (bool)Call(encodedMember, self, ((Java.Lang.Object)self).NonvirtualClass, parameters);

        public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
            => JniObjectReference.To(Call(encodedMember, self, null, parameters));

        public void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
            => Call(encodedMember, self, null, parameters);

        static object Call(string member, IJavaPeerable self, JClass from, JniArgumentValue* a)
        {
            var o = (JObject)JavaVM.Get(self.PeerReference.Handle);
            return JavaVM.Call(o, from ?? o.Class, member, a);
        }
    }

    public sealed unsafe class JniStaticMethods
    {
        readonly JniPeerMembers members;

        internal JniStaticMethods(JniPeerMembers members)
        {
            this.members = members;
        }

        public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters)
            => JniObjectReference.To(JavaVM.Call(null, members.Class, encodedMember, parameters));
    }

    public static class TypeManager
    {
        static readonly Dictionary<string, List<Converter<string, Type>>> packages = new Dictionary<string, List<Converter<string, Type>>>();

        // The runtime registers the Java packages of each binding assembly as it is loaded.
        static TypeManager()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (s, e) => Register(e.LoadedAssembly);
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                Register(a);
        }

        static void Register(Assembly a) => a.GetType("Java.Interop.__TypeRegistrations")?.GetMethod("RegisterPackages")?.Invoke(null, null);

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (TypeManager.packages)
                for (int i = 0; i < packages.Length; i++)
                {
                    if (!TypeManager.packages.TryGetValue(packages[i], out var list))
                        TypeManager.packages[packages[i]] = list = new List<Converter<string, Type>>();
                    list.Add(lookups[i]);
                }
        }

        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            var entry = Array.Find(mappings, m => m.StartsWith(javaType + ":", StringComparison.Ordinal));
            return entry?.Substring(javaType.Length + 1);
        }

        public static Type GetJavaToManagedType(string className)
        {
            Converter<string, Type>[] list;
            lock (packages)
                list = packages.TryGetValue(className.Substring(0, Math.Max(0, className.LastIndexOf('/'))), out var l) ? l.ToArray() : new Converter<string, Type>[0];
            foreach (var lookup in list)
                if (lookup(className) is Type t)
                    return t;
            return null;
        }

        // The peer of a Java object: the type mapped to its class or a superclass, else the target; an interface or abstract class gives its invoker.
        internal static Java.Lang.Object CreateInstance(IntPtr handle, JniHandleOwnership transfer, Type target)
        {
            Type t = null;
            for (var c = ((JObject)JavaVM.Get(handle)).Class; c != null && t == null; c = c.Super)
                t = c.Managed ?? GetJavaToManagedType(c.Name);
            if (t == null || !target.IsAssignableFrom(t))
                t = target;
            if (t.IsAbstract)
                t = t.Assembly.GetType(t.IsInterface ? t.GetCustomAttribute<RegisterAttribute>().Connector : t.FullName + "Invoker", true);
            return (Java.Lang.Object)Activator.CreateInstance(t, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { handle, transfer }, null);
        }
    }
}
