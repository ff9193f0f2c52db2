// Stand-in for Mono.Android's Android.OS binder types, and for Android's service manager that hands out the binders of the bound device services.
using System;
using Android.Runtime;
using Java.Interop;

namespace Android.OS
{
    public interface IBinder : IJavaObject
    {
    }

    public interface IInterface : IJavaObject
    {
        IBinder AsBinder();
    }

    public class Binder : Java.Lang.Object, IBinder
    {
        protected Binder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public sealed class Parcel : Java.Lang.Object
    {
        internal Parcel(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public static class ServiceManager
    {
        public static IBinder GetService(string name) => JavaVM.Services.TryGetValue(name, out var s) ? Java.Lang.Object.GetObject<IBinder>(JavaVM.NewRef(s), JniHandleOwnership.TransferLocalRef) : null;
    }
}
