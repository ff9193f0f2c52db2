// Stand-in for Xamarin.Forms' Android renderers (Xamarin.Forms.Platform.Android): ExportRenderer, the renderer bases,
// and the platform creating the renderer that Xamarin.Forms' Registrar holds for an element.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Widget;
using Xamarin.Forms.Internals;
using AButton = Android.Widget.Button;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class Platform
    {
        /// <summary>
        /// What the platform does when a page shows an element.
        /// </summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            // No fallback: an element with no registered renderer gets null here and SetElement
            // throws, where Xamarin.Forms uses a DefaultRenderer.
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context);
            renderer.SetElement(element);
            return renderer;
        }
    }

    public class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IVisualElementRenderer where TView : View where TNativeView : AView
    {
        public ViewRenderer(Context context) : base(context) { }

        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }
        public bool AutoPackage { get; protected set; } = true;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TView)element);

        public void SetElement(TView element)
        {
            var oldElement = Element;
            Element = element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            if (element != null)
                element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, element));
        }

        protected virtual TNativeView CreateNativeControl() => null;

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            // The base creates the native control itself; in Xamarin.Forms the renderer subclass
            // calls CreateNativeControl and SetNativeControl.
            if (Control == null && CreateNativeControl() is TNativeView control)
                SetNativeControl(control);
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
                Element.PropertyChanged -= OnElementPropertyChanged;
            base.Dispose(disposing);
        }
    }

    public class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        public ButtonRenderer(Context context) : base(context) { }

        /// <summary>
        /// Only creates the widget; Xamarin.Forms' ButtonRenderer also copies the Button's text,
        /// font and colours onto it.
        /// </summary>
        protected override AButton CreateNativeControl() => new AButton(Context);
    }

    public class EntryRenderer : ViewRenderer<Entry, EditText>
    {
        public EntryRenderer(Context context) : base(context) { }

        protected override EditText CreateNativeControl() => new EditText(Context);
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context) { }

        protected override EditText CreateNativeControl() => new EditText(Context);
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context) { }

        protected override EditText CreateNativeControl() => new EditText(Context);
    }
}
