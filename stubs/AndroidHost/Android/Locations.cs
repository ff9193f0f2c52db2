// Stand-in for Mono.Android's Android.Locations: the device's enabled providers and their last-known locations,
// both set by the test or try.
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public List<string> EnabledProviders { get; } = new List<string>();
        public Dictionary<string, Location> LastKnownLocations { get; } = new Dictionary<string, Location>();

        public IList<string> GetProviders(bool enabledOnly) => EnabledProviders.ToList();

        public Location GetLastKnownLocation(string provider) => LastKnownLocations.GetValueOrDefault(provider);
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider) => Provider = provider;

        public string Provider { get; }
        public long Time { get; set; }
        public float Accuracy { get; set; }
        public Bundle Extras { get; set; }
    }
}
