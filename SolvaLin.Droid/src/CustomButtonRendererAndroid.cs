using Android.Content;
using Android.Views;
using SolvaLin.Custom_Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Button), typeof(SolvaLin.Droid.CustomButtonRendererAndroid))]
namespace SolvaLin.Droid
{
    /// <summary>
    /// Button renderer that shrinks the button while it is pressed. Because it handles the raw
    /// touch itself, it also runs the command.
    /// </summary>
    class CustomButtonRendererAndroid : ButtonRenderer
    {
        public CustomButtonRendererAndroid(Context context) : base(context)
        {

        }

        /// <summary>
        /// When a new element is set
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            // Unhook from the previous element so a reused control never fires the command twice.
            if (e.OldElement != null)
            {
                Control.Touch -= AnimateOnTouch;
            }

            if (e.NewElement != null)
            {
                Control.Touch += AnimateOnTouch;
            }
        }

        /// <summary>
        /// When clean up code needs to be executed
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detach the handler so the native control does not keep this renderer alive.
                Control.Touch -= AnimateOnTouch;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Animates the button when the control is touched
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="touchEventArgs"></param>
        private void AnimateOnTouch(object sender, Android.Views.View.TouchEventArgs touchEventArgs)
        {
            // The scale goes to 95% on press and back to 100% on release, each over 2 ms.
            if (touchEventArgs.Event.Action == MotionEventActions.Down)
            {
                Element.ScaleTo(0.95, 2, Easing.CubicOut);
            }
            else if (touchEventArgs.Event.Action == MotionEventActions.Up)
            {
                Element.ScaleTo(1, 2, Easing.CubicIn);

                //Fire the underlay button command because the touch event is overriden in this case
                if (Element.Command != null)
                { 
                    // Runs only on release, so a single tap executes the command once.
                    Element.Command.Execute(Element.CommandParameter);
                }
            }
            else if (touchEventArgs.Event.Action == MotionEventActions.Cancel)
            {
                Element.ScaleTo(1, 2, Easing.CubicIn);
            }
        }




    }
}
