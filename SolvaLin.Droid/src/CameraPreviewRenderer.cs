/*
 * Shows the shared CameraPreview control on Android through a native CameraPreview view that holds
 * an Android.Hardware.Camera. When an element is attached, the renderer opens the camera for that
 * element and wires a click handler. Each click starts or stops the live preview, and the view's
 * IsPreviewing flag records which state it is in. The camera is released when the element is
 * replaced and when the renderer is disposed.
 */
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.Widget;
using SolvaLin.CustomControls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SolvaLin.CustomControls.CameraPreview), typeof(SolvaLin.Droid.CameraPreviewRenderer))]
namespace SolvaLin.Droid
{
    public class CameraPreviewRenderer : ViewRenderer<SolvaLin.CustomControls.CameraPreview, CameraPreview>
    {
        CameraPreview cameraPreview;
        Context context;

        public CameraPreviewRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SolvaLin.CustomControls.CameraPreview> e)
        {
            base.OnElementChanged(e);

            // The native view is created only once and kept when elements change, so cameraPreview
            // and Control refer to the same instance.
            if (Control == null)
            {
                cameraPreview = new CameraPreview(Context);
                SetNativeControl(cameraPreview);
            }

            if (e.OldElement != null)
            {
                // The old element's camera is released before the reused view opens another.
                Control.Preview.Release();
                cameraPreview.Click -= OnCameraPreviewClicked;
            }

            if (e.NewElement != null)
            {
                // The element's Camera value is cast to int and used as the camera index passed to
                // Camera.Open.
                Control.Preview = Android.Hardware.Camera.Open((int)e.NewElement.Camera);
                cameraPreview.Click += OnCameraPreviewClicked;
            }
        }

        void OnCameraPreviewClicked(object sender, EventArgs e)
        {
            // IsPreviewing is set only here, so it stays in step with the camera only while no
            // other code starts or stops the preview.
            if (cameraPreview.IsPreviewing)
            {
                cameraPreview.Preview.StopPreview();
                cameraPreview.IsPreviewing = false;
            }
            else
            {
                cameraPreview.Preview.StartPreview();
                cameraPreview.IsPreviewing = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Control.Preview.Release();
            }
            base.Dispose(disposing);
        }
    }
}
