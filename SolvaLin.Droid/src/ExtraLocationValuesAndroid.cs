/*
 * Picks the best cached location fix among the enabled location providers and returns that fix's
 * extras as a string dictionary. It is registered with the Xamarin.Forms DependencyService as
 * IExtraLocationValues. GetLocationBundleExtras walks the providers and keeps whichever fix
 * IsBetterLocation prefers over the current best. It only reads last known fixes, so it never
 * waits for a new one.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using SolvaLin.Interfaces;
using System.Collections.Generic;

[assembly: Xamarin.Forms.Dependency(typeof(SolvaLin.Droid.ExtraLocationValuesAndroid))]
namespace SolvaLin.Droid
{
    internal sealed class ExtraLocationValuesAndroid : IExtraLocationValues
    {
        /// <summary>
        /// Two minutes in milliseconds (1000 * 60 * 2 = 120000), the same unit as Location.Time.
        /// </summary>
        private const long twoMinutes = 1000 * 60 * 2;
        private LocationManager _manager;

        public ExtraLocationValuesAndroid()
        {
            _manager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
        }

        public Dictionary<string, string> GetLocationBundleExtras()
        {
            Location currentBestLocation = null;
            // Passing true lists only enabled providers; a provider without a cached fix returns
            // null and is skipped below.
            var availableLocationProviders = _manager.GetProviders(true);

            foreach (string provider in availableLocationProviders)
            {
                Location location = _manager.GetLastKnownLocation(provider);

                if (location != null && IsBetterLocation(location, currentBestLocation))
                    currentBestLocation = location;
            }

            var ret = new Dictionary<string, string>();

            // No fix at all, or a best fix without extras, gives an empty dictionary rather than
            // null.
            if (currentBestLocation == null || currentBestLocation.Extras == null)
                return ret;

            var bundle = currentBestLocation.Extras;

            foreach (var key in bundle.KeySet())
            {
                // Bundle keys are unique, so Add cannot meet a duplicate; GetString gives null for
                // non-string values.
                ret.Add(key, bundle.GetString(key));
            }

            return ret;
        }


        bool IsBetterLocation(Location location, Location bestLocation)
        {
            if (bestLocation is null)
                return true;

            if (location is null)
                return false;

            // A gap of more than two minutes decides on its own: 150000 ms newer returns true,
            // 150000 ms older returns false.
            long timeDelta = location.Time - bestLocation.Time;
            bool isSignificantlyNewer = timeDelta > twoMinutes;
            bool isSignificantlyOlder = timeDelta < -twoMinutes;
            bool isNewer = timeDelta > 0;

            if (isSignificantlyNewer)
            {
                return true;
            }

            else if (isSignificantlyOlder)
            {
                return false;
            }

            // Accuracy is a radius in meters, so smaller is better; the int cast truncates, so
            // 10.7 against 10.2 gives 0, neither more nor less accurate.
            int accuracyDelta = (int)(location.Accuracy - bestLocation.Accuracy);
            bool isLessAccurate = accuracyDelta > 0;
            bool isMoreAccurate = accuracyDelta < 0;
            bool isSignificantlyLessAccurate = accuracyDelta > 200;

            bool isFromSameProvider = location?.Provider?.Equals(bestLocation?.Provider, System.StringComparison.OrdinalIgnoreCase) ?? false;

            if (isMoreAccurate)
            {
                return true;
            }
            else if (isNewer && !isLessAccurate)
            {
                return true;
            }
            else if (isNewer && !isSignificantlyLessAccurate && isFromSameProvider)
            {
                return true;
            }

            return false;
        }
    }
}
