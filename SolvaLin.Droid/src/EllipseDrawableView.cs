/*
 * Draws a filled oval on a native Android view using an OvalShape drawable whose paint color and
 * bounds come from Xamarin.Forms values, and draws it again on every OnDraw.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using Xamarin.Forms;

namespace SolvaLin.Droid
{
    //similar to drawabllecanvas used in Xamarin.forms that is used to draw custom shapes
    public class EllipseDrawableView : Android.Views.View
    {
        ShapeDrawable drawable;

        public EllipseDrawableView(Context context) : base(context)
        {
            drawable = new ShapeDrawable(new OvalShape());
        }
        
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            drawable.Draw(canvas); 
        }

        public void SetColor(Xamarin.Forms.Color color)
        {
            // Forms color channels run from 0 to 1 and are scaled to 0–255 and truncated; for
            // example, A=0.5 gives (int)127.5 = 127.
            drawable.Paint.SetARGB((int)(255 * color.A), (int)(255 * color.R), (int)(255 * color.G), (int)(255 * color.B));
            Invalidate();
        }

        public void SetSize(double width, double height)
        {
            float density = Resources.DisplayMetrics.Density;
            // Sizes come in device-independent units and are multiplied by screen density; for
            // example, width 40 at density 2.0 gives 80 pixels. Invalidate then queues a redraw.
            drawable.SetBounds(0, 0, (int)(width * density), (int)(height * density));
            Invalidate();
        }
    }
}
