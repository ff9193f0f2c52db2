// Stand-in for Mono.Android's Android.Widget text views and buttons: each keeps the look set on it.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public Color CurrentHintTextColor { get; private set; }
        public bool IsSingleLine { get; private set; }
        public Typeface Typeface { get; private set; }
        public GravityFlags Gravity { get; set; }

        public void SetHintTextColor(Color color) => CurrentHintTextColor = color;

        public void SetSingleLine(bool singleLine) => IsSingleLine = singleLine;

        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);
    }

    public class EditText : TextView
    {
        /// <summary>
        /// Starts with the theme's underline background, as on Android.
        /// </summary>
        public EditText(Context context) : base(context) => Background = new Drawable();
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }
}
