// Stand-in for Mono.Android's Android.Media.MediaPlayer: opens the raw resource's file and records that it played.
using System.IO;
using Android.Content;
using AndroidHost;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        string name;

        public static MediaPlayer Create(Context context, int resid)
        {
            var path = Host.ResourcePath(resid);
            using (File.OpenRead(path))
                return new MediaPlayer { name = Path.GetFileName(path) };
        }

        public void Start() => Host.Record($"played {name}");
    }
}
