// Stand-in for Mono.Android's Android.Hardware.Camera: a device camera that keeps its preview display and state.
using Android.Views;

namespace Android.Hardware
{
    public class Camera : Java.Lang.Object
    {
        public int CameraId { get; private set; }
        public ISurfaceHolder PreviewDisplay { get; private set; }
        public bool IsPreviewing { get; private set; }
        public bool IsReleased { get; private set; }

        public static Camera Open(int cameraId) => new Camera { CameraId = cameraId };

        public void SetPreviewDisplay(ISurfaceHolder holder) => PreviewDisplay = holder;

        /// <summary>
        /// Starting after Release raises no error here, unlike Android, which throws.
        /// </summary>
        public void StartPreview() => IsPreviewing = true;

        public void StopPreview() => IsPreviewing = false;

        public void Release() => IsReleased = true;
    }
}
