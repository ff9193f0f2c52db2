/*
 * Receives feature recordings broadcast back by the AR app, turns them into ARRecordedFeature
 * objects and publishes them through MessagingCenter under "ARRecordedFeature". The intent action
 * decides whether the broadcast is handled, and the "data" extra holds the feature JSON. An
 * optional screenshot file name is resolved to an image URI, then read into bytes and attached.
 * Before Android 10 the name is resolved as a file under the public Pictures/K-AR folder; from
 * Android 10 on it is found with a MediaStore query by display name. Any failure is shown as a
 * toast and written to the app log instead of propagating.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Widget;
using SolvaLin.Interfaces;
using SolvaLin.Models;
using SolvaLin.Utils;
using Newtonsoft.Json;
using Xamarin.Forms;
using Application = Android.App.Application;

namespace SolvaLin.Droid
{
    /// <summary>
    /// Exported so that broadcasts from the other app's process can reach it.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = true)]
    internal class ARDataBroadcastReceiver : BroadcastReceiver
    {
        private enum KARAction
        {
            NONE,
            RECORDED_POINT,
            RECORDED_LINE,
            RECORDED_POLYGON,
        }

        private const string baseIntentName = "com.DaldaRix.KAR";

        private readonly Activity _mainActivity;

        public ARDataBroadcastReceiver(Activity mainActivity)
        {
            _mainActivity = mainActivity;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            var data = intent.Extras?.Get("data")?.ToString();
            var screenshotFileName = intent.Extras?.Get("screenShotFileName")?.ToString();

            // Only the recorded actions continue; unknown or missing actions map to NONE and end
            // here.
            var recordedAction = ActionStringToActionEnum(intent.Action);
            switch (recordedAction)
            {
                case KARAction.NONE:
                    return;
                case KARAction.RECORDED_POINT:
                case KARAction.RECORDED_LINE:
                case KARAction.RECORDED_POLYGON:
                    break;
                default:
                    return;
            }

            try
            {
                // A null or malformed data extra makes this throw, which lands in the catch below.
                var arRecordedFeature = JsonConvert.DeserializeObject<ARRecordedFeature>(data);
                // A feature may come without a screenshot; it is then passed on without one.
                var uriToImage = screenshotFileName == null ? null : Build.VERSION.SdkInt < BuildVersionCodes.Q ?
                    GetUriToImageOldAndroid(Path.GetFileName(screenshotFileName)) :
                    GetUriToImageAndroidQ(Path.GetFileName(screenshotFileName));

                // Stays null when no screenshot was named or none was found, and the feature is
                // then sent without one.
                byte[] contents = null;
                if (uriToImage != null)
                {
                    // Handles both the file URI used on older Android and the MediaStore content
                    // URI.
                    using var stream = Application.Context.ContentResolver.OpenInputStream(uriToImage);
                    using var ms = new MemoryStream();
                    stream.CopyTo(ms);
                    contents = ms.ToArray();
                }

                // Both the name and the bytes must be present before either is set on the feature.
                if (screenshotFileName != null && contents != null)
                {
                    arRecordedFeature.ARScreenShotName = screenshotFileName;
                    arRecordedFeature.ARScreenShotContents = contents;
                }

                MessagingCenter.Send(arRecordedFeature, "ARRecordedFeature");
            }
            catch (Exception e)
            {
                Toast.MakeText(Application.Context, "Unable to parse received K-AR data, check the logs", ToastLength.Long).Show();
                Utils.KDBManager.Instance.InsertLogMessage($"Unable to parse K-AR Data: {e}");
            }
        }

        private Android.Net.Uri GetUriToImageOldAndroid(string screenshotFileName)
        {
            // Path.GetFileName in OnReceive strips any directory, so only the bare name is looked
            // up inside this folder.
            var picturesDir = Android.OS.Environment.GetExternalStoragePublicDirectory($"{Android.OS.Environment.DirectoryPictures}/K-AR");
            var myImageFile = new Java.IO.File(picturesDir, screenshotFileName);
            if (!myImageFile.Exists())
            {
                return null;
            }

            return Android.Net.Uri.FromFile(myImageFile);
        }

        private Android.Net.Uri GetUriToImageAndroidQ(string screenShotFileName)
        {
            var contentResolver = Application.Context.ContentResolver;
            var projection = new string[] {
                MediaStore.Images.ImageColumns.Id, MediaStore.Images.ImageColumns.DisplayName
            };

            // The name is bound through the placeholder rather than inserted into the query text.
            var selection = $"{MediaStore.Images.ImageColumns.DisplayName} = ?";
            var selectionArgs = new string[] { screenShotFileName };

            Android.Net.Uri uriToImage = null;

            using ICursor imagesCursor = contentResolver.Query(MediaStore.Images.Media.ExternalContentUri,
                                           projection,
                                           selection,
                                           selectionArgs,
                                           null,
                                           null);
            {
                var nameColumn = imagesCursor.GetColumnIndex(MediaStore.Images.ImageColumns.DisplayName);
                var idColumn = imagesCursor.GetColumnIndex(MediaStore.Images.ImageColumns.Id);

                // Scans all external images with that display name. When several match, the last
                // row's id wins, and no match leaves null.
                while (imagesCursor.MoveToNext())
                {
                    var name = imagesCursor.GetString(nameColumn);
                    var id = imagesCursor.GetLong(idColumn);
                    uriToImage = ContentUris.WithAppendedId(MediaStore.Images.Media.ExternalContentUri, id);
                }
            }
            return uriToImage;
        }

        private KARAction ActionStringToActionEnum(string action)
        {
            // Exact, case-sensitive match on the full action string.
            if (action == $"{baseIntentName}.RECORDED_POINT") { return KARAction.RECORDED_POINT; }
            else if (action == $"{baseIntentName}.RECORDED_LINE") { return KARAction.RECORDED_LINE; }
            else { return KARAction.NONE; }
        }
    }
}
