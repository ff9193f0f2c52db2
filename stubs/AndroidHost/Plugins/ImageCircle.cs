// Stand-in for the ImageCircle plugin's Android renderer, which the app only initialises.
namespace ImageCircle.Forms.Plugin.Droid
{
    public class ImageCircleRenderer
    {
        public static void Init()
        {
        }
    }
}
