/*
 * Registers a renderer for FlatButton that behaves as the stock ButtonRenderer, since its OnDraw
 * and OnElementChanged overrides only call the base and the constructor just turns AutoPackage
 * off.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SolvaLin.Custom_Controls.FlatButton), typeof(SolvaLin.Droid.FlatButtonRendererAndroid))]
namespace SolvaLin.Droid
{
    internal class FlatButtonRendererAndroid : ButtonRenderer
    {
        public FlatButtonRendererAndroid(Context context) : base(context)
        {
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
