/*
 * Checks the Android renderers for the custom controls: each is created through
 * Platform.CreateRendererWithContext with the started activity, then touched, drawn, clicked or
 * given a new element, and the native view's state is read back. Touches go through
 * DispatchTouchEvent, drawing goes to a fake canvas that records ovals with their paint colour,
 * and the camera preview is checked through the fake camera it holds.
 */
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Views;
using AndroidHost;
using SolvaLin.Custom_Controls;
using SolvaLin.CustomCamera;
using SolvaLin.CustomControls;
using SolvaLin.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using AColor = Android.Graphics.Color;
using Canvas = Android.Graphics.Canvas;
using CameraPreview = SolvaLin.CustomControls.CameraPreview;
using TypefaceStyle = Android.Graphics.TypefaceStyle;

namespace SolvaLin.Tests
{
    /// <summary>
    /// Each element gets the renderer that Forms' Registrar picks for it, as when a page shows it.
    /// </summary>
    [Collection("Host")]
    public class RendererTests
    {
        readonly MainActivity activity = TestApp.Start();

        /// <summary>
        /// Fails the test when a renderer of another type is picked; otherwise returns it typed.
        /// </summary>
        T Render<T>(VisualElement element) => Assert.IsType<T>(Platform.CreateRendererWithContext(element, activity));

        /// <summary>
        /// A touch at the origin with the given action; down and up are sent separately so the
        /// state between them can be checked.
        /// </summary>
        static void Touch(Android.Views.View view, MotionEventActions action) => view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, action, 0, 0, 0));

        /// <summary>
        /// Turns device-independent units into whole pixels at the host density, truncating; 100 at
        /// density 2 gives 200.
        /// </summary>
        static int Px(double dp) => (int)(dp * Host.Display.Density);

        [Fact]
        public void CustomButtonShrinksWhilePressedAndRunsItsCommandOnRelease()
        {
            var ran = new List<object>();
            var button = new Button { Command = new Command(ran.Add), CommandParameter = "go" };
            var control = Render<CustomButtonRendererAndroid>(button).Control;

            Touch(control, MotionEventActions.Down);
            // While pressed the element is scaled to 0.95 and nothing runs; release restores 1 and
            // runs the command once with its parameter.
            Assert.Equal(0.95, button.Scale);
            Assert.Empty(ran);
            Touch(control, MotionEventActions.Up);
            Assert.Equal(1, button.Scale);
            Assert.Equal(new object[] { "go" }, ran);
        }

        [Fact]
        public void CustomButtonUnhooksAReplacedElementAndWhenDisposed()
        {
            var ran = new List<object>();
            var renderer = Render<CustomButtonRendererAndroid>(new Button { Command = new Command(ran.Add), CommandParameter = "old" });
            var control = renderer.Control;
            var button = new Button { Command = new Command(ran.Add), CommandParameter = "new" };

            // After replacement only the new button's command runs on release, and after Dispose
            // nothing runs, so the list holds just "new".
            renderer.SetElement(button);
            Touch(control, MotionEventActions.Up);
            renderer.Dispose();
            Touch(control, MotionEventActions.Up);
            Assert.Equal(new object[] { "new" }, ran);
        }

        [Fact]
        public void CustomEntryGetsAWhiteRoundedBackgroundOnFirstAttach()
        {
            var renderer = Render<CustomEntryRendererAndroid>(new Entry());
            var background = Assert.IsType<GradientDrawable>(renderer.Control.Background);

            // Corner radius 20, stroke 5 in transparent, white fill and 50 left padding.
            Assert.Equal((20f, 5, AColor.Transparent, AColor.White, 50), (background.CornerRadius, background.StrokeWidth, background.StrokeColor, background.Color, renderer.Control.PaddingLeft));
            // A second element keeps the same drawable, so the background is built only on first
            // attach.
            renderer.SetElement(new Entry());
            Assert.Same(background, renderer.Control.Background);
        }

        [Fact]
        public void CustomPickerGetsTheDarkBoldCentredLook()
        {
            var control = Render<CustomPickerRendererAndroid>(new CustomPicker()).Control;
            var background = Assert.IsType<GradientDrawable>(control.Background);

            Assert.Equal((unchecked((int)0xFF465157), 20f, 5), (background.Color.ToArgb(), background.CornerRadius, background.StrokeWidth));
            // Same radius and stroke as the entry, plus white hint text, single line, bold,
            // centred and 50 left padding.
            Assert.Equal((AColor.White, true, TypefaceStyle.Bold, GravityFlags.Center, 50), (control.CurrentHintTextColor, control.IsSingleLine, control.Typeface.Style, control.Gravity, control.PaddingLeft));
        }

        [Fact]
        public void PlainPickerKeepsTheDefaultLook()
        {
            // A plain Picker gets the same renderer but none of the styling, so the look is
            // applied only to CustomPicker elements.
            var control = Render<CustomPickerRendererAndroid>(new Picker()).Control;

            Assert.IsNotType<GradientDrawable>(control.Background);
            Assert.Null(control.Typeface);
            Assert.Equal((false, 0), (control.IsSingleLine, control.PaddingLeft));
        }

        [Fact]
        public void BorderlessPickerLosesItsBackgroundAndFlatButtonIsNotPackaged()
        {
            // The borderless picker's native background is removed; the flat button renderer turns
            // AutoPackage off.
            Assert.Null(Render<BorderlessPickerRendererAndroid>(new BorderlessPicker()).Control.Background);
            Assert.False(Render<FlatButtonRendererAndroid>(new FlatButton()).AutoPackage);
        }

        [Fact]
        public void EllipseViewDrawsItsColourAtItsLaidOutSize()
        {
            // Half-transparent red: alpha 0.5 is recorded as 0x7F, since 0.5 × 255 = 127.5
            // truncates to 127.
            var ellipse = new EllipseView { Color = new Color(1, 0, 0, 0.5) };
            var view = Render<EllipseViewRenderer>(ellipse).Control;
            var canvas = new Canvas();

            // Layout of 100 by 50 units gives an oval from the origin to those sizes in pixels.
            ellipse.Layout(new Rectangle(0, 0, 100, 50));
            view.Draw(canvas);
            // A colour change after layout shows in the next draw without a new layout.
            ellipse.Color = Color.Blue;
            view.Draw(canvas);
            Assert.Equal(new[] { (0, 0, Px(100), Px(50), 0x7FFF0000), (0, 0, Px(100), Px(50), unchecked((int)0xFF0000FF)) },
                canvas.Ovals.ConvertAll(o => (o.Oval.Left, o.Oval.Top, o.Oval.Right, o.Oval.Bottom, o.Color.ToArgb())));
        }

        [Fact]
        public void EllipseViewIsEmptyBeforeLayout()
        {
            var canvas = new Canvas();

            Render<EllipseViewRenderer>(new EllipseView { Color = Color.Red }).Control.Draw(canvas);
            var (oval, _) = Assert.Single(canvas.Ovals);
            // Before layout it still draws one oval, of zero size.
            Assert.Equal((0, 0), (oval.Right, oval.Bottom));
        }

        [Fact]
        public void CameraPreviewOpensItsCameraTogglesOnClickAndReleasesItWhenReplacedOrDisposed()
        {
            // Front maps to camera id 1 and rear to 0, as asserted below.
            var renderer = Render<CameraPreviewRenderer>(new CameraPreview { Camera = CameraOptions.Front });
            var preview = renderer.Control;
            var camera = preview.Preview;

            Assert.Equal(1, camera.CameraId);
            // The camera previews into the holder of the first child surface view.
            Assert.Same(((SurfaceView)preview.GetChildAt(0)).Holder, camera.PreviewDisplay);
            // Each click toggles previewing on both the camera and the view.
            preview.PerformClick();
            Assert.True(camera.IsPreviewing && preview.IsPreviewing);
            preview.PerformClick();
            Assert.False(camera.IsPreviewing || preview.IsPreviewing);
            // Replacing the element releases the old camera and opens one for the rear option;
            // Dispose releases that one too.
            renderer.SetElement(new CameraPreview { Camera = CameraOptions.Rear });
            Assert.True(camera.IsReleased);
            Assert.Equal(0, (camera = preview.Preview).CameraId);
            renderer.Dispose();
            Assert.True(camera.IsReleased);
        }
    }
}
