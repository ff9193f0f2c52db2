/*
 * Defines a view with a bindable Color backed by ColorProperty, which defaults to Color.Default so
 * bindings and styles can set it.
 */
using Xamarin.Forms;

namespace SolvaLin.CustomCamera
{
    public class EllipseView : View
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(EllipseView), Color.Default);

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
    }
}
