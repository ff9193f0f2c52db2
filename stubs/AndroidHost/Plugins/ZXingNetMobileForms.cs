// Stand-in for ZXing.Net.Mobile.Forms' Android platform, which the app only initialises.
namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init()
        {
        }
    }
}
