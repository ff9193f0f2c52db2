// Stand-in for the Rg.Plugins.Popup plugin: keeps the activity popups show on.
using Android.Content;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static Context Context { get; private set; }

        public static void Init(Context context) => Context = context;
    }
}
