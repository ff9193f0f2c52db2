/*
 * Immutable latitude, longitude and height, all set once by the constructor.
 */
namespace SolvaLin.Droid
{
    public class BaseLocation
    {
        public double Latitude { get; }
        public double Longitude { get; }
        public double Height { get; }

        public BaseLocation(double latitude, double longitude, double height)
        {
            Latitude = latitude;
            Longitude = longitude;
            Height = height;
        }
    }
}
