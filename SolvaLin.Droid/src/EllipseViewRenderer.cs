/*
 * Shows the shared EllipseView on Android as an EllipseDrawableView. It passes the element's color
 * and size to the native drawable when an element is attached and again whenever its Width, Height
 * or Color property changes.
 */
using System.ComponentModel;
using Android.Content;
using SolvaLin.CustomCamera;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(EllipseView), typeof(SolvaLin.Droid.EllipseViewRenderer))]
namespace SolvaLin.Droid
{
    public class EllipseViewRenderer : ViewRenderer<EllipseView, EllipseDrawableView>
    {
        /// <summary>
        /// These hold the element's last reported size. They start at 0 and are updated only by
        /// property-change events, so the SetSize call on attach uses whatever values are already
        /// stored.
        /// </summary>
        double width, height;

        public EllipseViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<EllipseView> args)
        {
            base.OnElementChanged(args);

            if (Control == null)
            {
                SetNativeControl(new EllipseDrawableView(this.Context));
            }

            if (args.NewElement != null)
            { 
                SetColor();
                SetSize();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(sender, args);

            // Width and Height arrive as separate events, so each updates only its own stored
            // value and then resizes using the other dimension's latest value.
            if (args.PropertyName == VisualElement.WidthProperty.PropertyName)
            {
                width = Element.Width;
                SetSize();
            }
            else if (args.PropertyName == VisualElement.HeightProperty.PropertyName)
            {
                height = Element.Height;
                SetSize();
            }
            else if (args.PropertyName == EllipseView.ColorProperty.PropertyName)
            { 
                SetColor();
            }

        }

        void SetColor()
        {
            Control.SetColor(Element.Color);
        }

        void SetSize()
        {
            Control.SetSize(width, height);
        }
    }
}
