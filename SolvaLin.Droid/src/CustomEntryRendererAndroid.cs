/*
 * Restyles every Xamarin.Forms Entry on Android with a white background, rounded corners and a
 * wider left inset.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using SolvaLin.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using EntryRenderer = Xamarin.Forms.Platform.Android.EntryRenderer;

[assembly: ExportRenderer(typeof(Entry), typeof(SolvaLin.Droid.CustomEntryRendererAndroid))]
namespace SolvaLin.Droid
{
    public class CustomEntryRendererAndroid : EntryRenderer
    {
        public CustomEntryRendererAndroid(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Styling runs only when there was no previous element, so it is applied on the first
            // attach and not on later element swaps.
            if (e.OldElement == null)
            {
                GradientDrawable gradientDrawable = new GradientDrawable();
                gradientDrawable.SetCornerRadius(20);
                // The 5-pixel stroke is transparent, so no border is visible and only the 20-pixel
                // corner rounding shows.
                gradientDrawable.SetStroke(5, Android.Graphics.Color.Transparent);
                gradientDrawable.SetColor(Android.Graphics.Color.White);

                Control.SetBackground(gradientDrawable);
                // Only the left padding changes, to 50 pixels; top, right and bottom keep the
                // control's current values.
                Control.SetPadding(50, Control.PaddingTop, Control.PaddingRight, Control.PaddingBottom);
            }
        }



    }
}
