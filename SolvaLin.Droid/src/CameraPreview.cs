using Android.Content;
using Android.Hardware;
using Android.Views;

namespace SolvaLin.Droid
{
    /// <summary>
    /// Shows the preview of the camera set in Preview on the surface it holds.
    /// </summary>
    public sealed class CameraPreview : ViewGroup
    {
        SurfaceView surfaceView;
        Camera camera;

        public CameraPreview(Context context) : base(context)
        {
            surfaceView = new SurfaceView(context);
            AddView(surfaceView);
        }

        public bool IsPreviewing { get; set; }

        public Camera Preview
        {
            get { return camera; }
            set
            {
                camera = value;
                camera?.SetPreviewDisplay(surfaceView.Holder);
            }
        }
    }
}
