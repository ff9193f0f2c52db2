// Stand-in for the JVM behind JNI: an in-process handle table of Java strings and objects, classes with methods called by JNI name and signature.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Runtime;

namespace Java.Interop
{
    internal unsafe delegate object JMethod(JObject self, JniArgumentValue* args);

    internal sealed class JObject
    {
        internal readonly JClass Class;
        internal Java.Lang.Object Peer;

        internal JObject(JClass c)
        {
            Class = c;
        }

        internal bool Is(JClass c)
        {
            for (var k = Class; k != null; k = k.Super)
                if (k == c)
                    return true;
            return false;
        }
    }

    internal sealed class JClass
    {
        internal string Name;
        internal JClass Super;
        internal Type Managed;
        internal readonly ConcurrentDictionary<string, JMethod> Methods = new ConcurrentDictionary<string, JMethod>();

        internal JMethod Find(string member) => Managed == null ? Methods.GetValueOrDefault(member) : Methods.GetOrAdd(member, m => JavaVM.Native(Managed, m));
    }

    internal static unsafe class JavaVM
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly ConcurrentDictionary<IntPtr, object> refs = new ConcurrentDictionary<IntPtr, object>();
        static readonly ConcurrentDictionary<string, JClass> classes = new ConcurrentDictionary<string, JClass>();
        internal static readonly ConcurrentDictionary<string, JObject> Services = new ConcurrentDictionary<string, JObject>();
        static long next;

        static JavaVM()
        {
            Define("java/lang/Object", null);
            Define("android/os/Binder", "java/lang/Object");
            VendorServices.Load();
        }

        internal static IntPtr NewRef(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            // Handles are counter values in one shared table, with no local or global kinds, so an
            // entry lives until Delete removes it, unlike JNI, where local references end with
            // their native frame.
            var h = (IntPtr)Interlocked.Increment(ref next);
            refs[h] = value;
            return h;
        }

        internal static object Get(IntPtr handle) => handle == IntPtr.Zero ? null : refs[handle];

        internal static void Delete(IntPtr handle) => refs.TryRemove(handle, out _);

        internal static JClass Define(string name, string super) => classes[name] = new JClass { Name = name, Super = super == null ? null : classes[super] };

        /// <summary>
        /// A missing class throws a .NET TypeLoadException, where JNI FindClass returns null and
        /// leaves a pending NoClassDefFoundError.
        /// </summary>
        internal static JClass FindClass(string name) => classes.TryGetValue(name, out var c) ? c : throw new TypeLoadException("NoClassDefFoundError: " + name);

        // The Java class generated for a managed subclass extends the Java class of its nearest bound base.
        internal static JClass Acw(Type t) => classes.GetOrAdd("acw/" + t.FullName, n =>
        {
            var b = t.BaseType;
            while (!Bound(b))
                b = b.BaseType;
            return new JClass { Name = n, Super = FindClass(b.GetCustomAttribute<RegisterAttribute>(false).Name), Managed = t };
        });

        internal static object Call(JObject self, JClass from, string member, JniArgumentValue* a)
        {
            for (var c = from; c != null; c = c.Super)
                if (c.Find(member) is JMethod m)
                    return m(self, a);
            // A missing method throws a .NET MissingMethodException, where JNI raises
            // NoSuchMethodError.
            throw new MissingMethodException(from.Name, member);
        }

        static bool Bound(Type t) => t.GetCustomAttribute<RegisterAttribute>(false)?.DoNotGenerateAcw == true;

        // A native method of a managed subclass: the connector of the bound method that the subclass overrides.
        internal static JMethod Native(Type t, string member)
        {
            for (var b = t.BaseType; b != null; b = b.BaseType)
                foreach (var d in b.GetMethods(All | BindingFlags.DeclaredOnly))
                {
                    var r = d.GetCustomAttribute<RegisterAttribute>(false);
                    if (r == null || r.Name + "." + r.Signature != member || r.Connector == ""
                        || Bound(t.GetMethod(d.Name, All, d.GetParameters().Select(p => p.ParameterType).ToArray()).DeclaringType))
                        continue;
                    var c = r.Connector.Split(':');
                    var h = (Delegate)(c.Length > 1 ? Type.GetType(c[1], true) : b).GetMethod(c[0], All).Invoke(null, null);
                    var ps = h.Method.GetParameters();
                    return (self, a) =>
                    {
                        var args = new object[ps.Length];
                        // Zero is passed for the JNIEnv pointer, where the JVM passes the calling
                        // thread's environment.
                        args[0] = IntPtr.Zero;
                        args[1] = NewRef(self);
                        for (int k = 2; k < ps.Length; k++)
                            args[k] = ps[k].ParameterType == typeof(int) ? a[k - 2].i : (object)a[k - 2].l;
                        try
                        {
                            var ret = h.DynamicInvoke(args);
                            if (!(ret is IntPtr p))
                                return ret;
                            var o = Get(p);
                            Delete(p);
                            return o;
                        }
                        finally
                        {
                            Delete((IntPtr)args[1]);
                        }
                    };
                }
            return null;
        }
    }
}
