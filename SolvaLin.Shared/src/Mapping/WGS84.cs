namespace SolvaLin.Shared.Mapping
{
	/// <summary>
	/// Immutable: latitude and longitude in degrees, altitude in metres.
	/// </summary>
	public class WGS84
	{
		public WGS84(double latitude, double longitude, double altitude)
		{
			Latitude = latitude;
			Longitude = longitude;
			Altitude = altitude;
		}

		public double Latitude { get; }

		public double Longitude { get; }

		public double Altitude { get; }
	}
}
