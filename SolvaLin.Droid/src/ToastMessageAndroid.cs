/*
 * Shows a long toast on the application context, so no activity is needed.
 */
using Android.Views;
using Android.Widget;
using SolvaLin.Dependency_Interfaces;
using SolvaLin.GlobalEnums;
using Xamarin.Forms;

[assembly: Dependency(typeof(SolvaLin.Droid.ToastMessageAndroid))]
namespace SolvaLin.Droid
{
    /// <summary>
    /// Shows an Android toast at the gravity of the placement.
    /// </summary>
    internal class ToastMessageAndroid : IToastMessage
    {
        public void ShowToast(string text, ToastPlacement placement)
        {
            var toast = Toast.MakeText(Android.App.Application.Context, text, ToastLength.Long);
            // Top and Bottom map to the matching gravity, and every other placement centres the
            // toast.
            toast.SetGravity(placement == ToastPlacement.Top ? GravityFlags.Top : placement == ToastPlacement.Bottom ? GravityFlags.Bottom : GravityFlags.Center, 0, 0);
            toast.Show();
        }
    }
}
