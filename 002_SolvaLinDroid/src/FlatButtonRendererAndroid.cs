using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SolvaLin.Droid
{
    /// <summary>
    /// Button renderer that turns off the automatic button styling.
    /// </summary>
    internal class FlatButtonRendererAndroid : ButtonRenderer
    {
        public FlatButtonRendererAndroid(Context context) : base(context)
        {
            // AutoPackage false stops the renderer wrapping the button in its default padded
            // container.
            this.AutoPackage = false;
        }


        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            base.OnDraw(canvas);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

        }
    }
}
