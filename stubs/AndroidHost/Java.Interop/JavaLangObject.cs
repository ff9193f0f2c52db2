// Stand-in for Mono.Android's Java.Lang.Object: the managed peer of a Java object in the in-process JVM of this host.
using System;
using Android.Runtime;
using Java.Interop;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }
}

namespace Java.Lang
{
    public partial class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            SetHandle(handle, transfer);
        }

        public IntPtr Handle { get; private set; }

        JniObjectReference IJavaPeerable.PeerReference => new JniObjectReference(Handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => JniPeerMembers.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => JniPeerMembers.ManagedPeerType;

        // A managed subclass calls the bound Java method non-virtually, so Java does not call back into it.
        internal JClass NonvirtualClass => GetType() == ThresholdType ? null : (JClass)JavaVM.Get(ThresholdClass);

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            // A transferred handle is kept as it is, where Mono.Android turns it into a new global
            // reference and frees a local one.
            Handle = transfer == JniHandleOwnership.DoNotTransfer ? JavaVM.NewRef(JavaVM.Get(value)) : value;
            if (JavaVM.Get(Handle) is JObject o)
                o.Peer = this;
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class
        {
            return GetObject<T>(handle, transfer);
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class
        {
            if (handle == IntPtr.Zero)
                return null;
            var peer = ((JObject)JavaVM.Get(handle)).Peer;
            if (peer == null)
                return (T)(object)TypeManager.CreateInstance(handle, transfer, typeof(T));
            if (transfer != JniHandleOwnership.DoNotTransfer)
                JavaVM.Delete(handle);
            return (T)(object)peer;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases nothing, whereas Mono.Android's Dispose frees the peer's global reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
