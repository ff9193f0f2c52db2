/*
 * Launches a separate AR app from Android and sends data to it, and is registered as the
 * Xamarin.Forms dependency for IARAppCommunicator. The launch calls start that app's activities.
 * The data calls send broadcasts addressed to its package, each with a JSON string in the "data"
 * extra. Features are first turned into string dictionaries by CreateKARFeatureDictionary, so
 * single and batched sends give the receiving side the same layout. ArAppInstalled is a separate
 * query that none of the other methods consults.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using SolvaLin.Interfaces;
using SolvaLin.PELRITOLibrary;
using SolvaLin.Models;
using SolvaLin.Utils;
using Newtonsoft.Json;

[assembly: Xamarin.Forms.Dependency(typeof(SolvaLin.Droid.ARAppCommunicatorAndroid))]
namespace SolvaLin.Droid
{
    internal class ARAppCommunicatorAndroid : IARAppCommunicator
    {
        /// <summary>
        /// Prefix for the close and location broadcast actions; the feature actions build the same
        /// prefix inline.
        /// </summary>
        private const string BASE_KAR_INTENT = $"com.{Values.PackageName}";
        /// <summary>
        /// Package id of the AR app. Every broadcast is pinned to it with SetPackage, and the
        /// launch-intent lookup also uses it.
        /// </summary>
        private const string AR_APP_PACKAGE_NAME = "com.daldarix.kar.androidApp";

        public bool ArAppInstalled()
        {
            // GetPackageInfo throws NameNotFoundException when the package is absent, so reaching
            // the next line means it is installed.
            try
            {
                Application.Context.PackageManager.GetPackageInfo(AR_APP_PACKAGE_NAME, 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }

        public void CloseApp()
        {
            Intent intent = new Intent();
            intent.SetAction($"{BASE_KAR_INTENT}.CLOSE_APP");
            intent.SetPackage(AR_APP_PACKAGE_NAME);
            // Lets the broadcast reach the AR app even when it is in the stopped state, for
            // example never launched or force-stopped.
            intent.AddFlags(ActivityFlags.IncludeStoppedPackages);
            Application.Context.SendBroadcast(intent);
        }

        public void OpenAppForARLineRecording()
        {
            Intent recordLineIntent = new Intent($"{AR_APP_PACKAGE_NAME}.LAUNCH_RECORD_LINE");
            // Needed because the activity is started from the application context, which has no
            // task of its own.
            recordLineIntent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(recordLineIntent);
        }

        public void OpenAppForARPointRecording()
        {
            // This is null when the package has no launcher activity or is not installed, and the
            // method then does nothing.
            Intent openAppIntent = Application.Context.PackageManager.GetLaunchIntentForPackage(AR_APP_PACKAGE_NAME);
            if (openAppIntent == null) { return; }

            openAppIntent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(openAppIntent);

        }

        public void OpenAppForARViewing()
        {
            Intent arViewerIntent = new Intent($"{AR_APP_PACKAGE_NAME}.LAUNCH_ASSET_VIEWER");
            arViewerIntent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(arViewerIntent);
        }

        public void SendPelritoFeature(pelritoFeature feature)
        {
            string intentName;
            // Maps the feature type to its broadcast action; any other type returns without
            // sending anything.
            switch (feature.featureType)
            {
                case pelritoFeature.pelritoFeatureType.PELRITO_POINT:
                    intentName = $"com.{Values.PackageName}.ADD_POINT";
                    break;
                case pelritoFeature.pelritoFeatureType.PELRITO_LINE:
                    intentName = $"com.{Values.PackageName}.ADD_LINE";
                    break;
                case pelritoFeature.pelritoFeatureType.PELRITO_POLYGON:
                    intentName = $"com.{Values.PackageName}.ADD_POLYGON";
                    break;
                default:
                    return;
            }

            // The JSON is this one feature's dictionary, e.g.
            // {"foid":…,"featureType":"PELRITO_LINE","geometry":…}.
            var featureData = CreateKARFeatureDictionary(feature);
            string json = JsonConvert.SerializeObject(featureData);

            var polygonWKT = PELRITOUtils.PTSToStandardPolygonWKT(feature.nodeList);

            Intent intent = new Intent();
            intent.SetAction(intentName);
            intent.SetPackage(AR_APP_PACKAGE_NAME);
            intent.AddFlags(ActivityFlags.IncludeStoppedPackages);
            intent.PutExtra("data", json);
            Application.Context.SendBroadcast(intent);
        }

        /// <summary>
        /// Sends all features in one broadcast whose JSON is an array of dictionaries. Mixed types
        /// work because each entry carries its own featureType, and an empty sequence still sends
        /// "[]".
        /// </summary>
        public void sendPelritoFeatures(IEnumerable<pelritoFeature> features)
        {
            string intentName = $"com.{Values.PackageName}.ADD_MULTIPLE_FEATURES";

            List<Dictionary<string, string>> featuresDictionary = new List<Dictionary<string, string>>();
            foreach (var feature in features)
            {
                featuresDictionary.Add(CreateKARFeatureDictionary(feature));
            }

            string json = JsonConvert.SerializeObject(featuresDictionary);
            Intent intent = new Intent();
            intent.SetAction(intentName);
            intent.SetPackage(AR_APP_PACKAGE_NAME);
            intent.AddFlags(ActivityFlags.IncludeStoppedPackages);
            intent.PutExtra("data", json);
            Application.Context.SendBroadcast(intent);

        }

        public void SendLocationData(LocationValues locationValues)
        {
            // LocationValues is serialized whole, so its public property names become the JSON
            // keys.
            string json = JsonConvert.SerializeObject(locationValues);
            Intent intent = new Intent();
            intent.SetAction($"{BASE_KAR_INTENT}.RECIEVE_LOCATION");
            intent.SetPackage(AR_APP_PACKAGE_NAME);
            intent.AddFlags(ActivityFlags.IncludeStoppedPackages);
            intent.PutExtra("data", json);
            Application.Context.SendBroadcast(intent);
        }

        /// <summary>
        /// Builds the flat string map that both send paths use, with the geometry as WKT chosen by
        /// feature type.
        /// </summary>
        private Dictionary<string, string> CreateKARFeatureDictionary(pelritoFeature feature)
        {
            Dictionary<string, string> pelritoFeatureDict = new Dictionary<string, string>();
            pelritoFeatureDict["foid"] = feature.FOID;
            pelritoFeatureDict["class"] = feature.CLASS;
            pelritoFeatureDict["styling"] = feature.stylingText;
            pelritoFeatureDict["featureType"] = feature.featureType.ToString();
            pelritoFeatureDict["extraJson"] = feature.JSON;

            if (feature.featureType == pelritoFeature.pelritoFeatureType.PELRITO_LINE)
            {
                pelritoFeatureDict["geometry"] = feature.nodeList.PTStoWKT(false);
            }
            else if (feature.featureType == pelritoFeature.pelritoFeatureType.PELRITO_POLYGON)
            {
                pelritoFeatureDict["geometry"] = feature.nodeList.PTSToStandardPolygonWKT();
            }
            else // Point
            {
                // Any type other than line or polygon is treated as a point and uses only the
                // first node, so an empty node list throws here.
                pelritoFeatureDict["geometry"] = feature.nodeList[0].AsWKT();
            }

            return pelritoFeatureDict;
        }
    }
}
