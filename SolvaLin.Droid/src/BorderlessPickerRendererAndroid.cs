/*
 * Android renderer for BorderlessPicker that clears the native picker's background, which removes
 * its default underline.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(SolvaLin.Custom_Controls.BorderlessPicker), typeof(SolvaLin.Droid.BorderlessPickerRendererAndroid))]
namespace SolvaLin.Droid
{
    public class BorderlessPickerRendererAndroid : PickerRenderer
    {
        public BorderlessPickerRendererAndroid(Context context) : base(context) { }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            // Runs only when the renderer first gets an element, not when the element is swapped.
            if (e.OldElement == null)
            {
                Control.Background = null; //Remove bottom black line.
            }
        }
    }
}
