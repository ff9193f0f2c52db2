/*
 * Renders every Xamarin.Forms Picker on Android, but restyles only CustomPicker instances as a
 * bold, centred, single-line field on a rounded background.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using SolvaLin.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using EntryRenderer = Xamarin.Forms.Platform.Android.EntryRenderer;
using SolvaLin.Custom_Controls;

[assembly: ExportRenderer(typeof(Picker), typeof(SolvaLin.Droid.CustomPickerRendererAndroid))]
namespace SolvaLin.Droid
{
    class CustomPickerRendererAndroid : PickerRenderer
    {
        public CustomPickerRendererAndroid(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            // With no native control there is nothing to style.
            if (Control == null)
                return;

            // Only CustomPicker instances get this style. Plain pickers keep the default look.
            var customPicker = e.NewElement as CustomPicker;
            if (customPicker != null)
            {
                Control.SetHintTextColor(Android.Graphics.Color.White);
                Control.SetSingleLine(true);
                Control.SetTypeface(null, TypefaceStyle.Bold);
                Control.Gravity = GravityFlags.Center;
                GradientDrawable gradientDrawable = new GradientDrawable();
                // Sets a corner radius of 20 and a transparent stroke 5 wide, both in pixels.
                gradientDrawable.SetCornerRadius(20);
                gradientDrawable.SetStroke(5, Android.Graphics.Color.Transparent);
                // A dark grey background with white hint text, bold and centred.
                gradientDrawable.SetColor(Android.Graphics.Color.ParseColor("#465157"));

                Control.SetBackground(gradientDrawable);
                // Only the left padding changes, to 50 pixels, while the top, right and bottom
                // keep their current values.
                Control.SetPadding(50, Control.PaddingTop, Control.PaddingRight, Control.PaddingBottom);
            }
        }
    }
}
