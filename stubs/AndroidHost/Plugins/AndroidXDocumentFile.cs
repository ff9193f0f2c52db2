// Stand-in for AndroidX.DocumentFile: a document tree the user picked, known by its URI.
using Android.Content;

namespace AndroidX.DocumentFile.Provider
{
    public class DocumentFile : Java.Lang.Object
    {
        public Android.Net.Uri Uri { get; private set; }

        public static DocumentFile FromTreeUri(Context context, Android.Net.Uri treeUri) => new DocumentFile { Uri = treeUri };
    }
}
