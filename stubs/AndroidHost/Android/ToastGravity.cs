// Stand-in for Mono.Android's Android.Widget.Toast placement: the gravity set is recorded.
using Android.Views;
using AndroidHost;

namespace Android.Widget
{
    public partial class Toast
    {
        public GravityFlags Gravity { get; private set; }

        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset)
        {
            Gravity = gravity;
            Host.Record($"toast gravity {gravity}");
        }
    }
}
