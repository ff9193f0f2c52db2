/*
 * Converts between latitude, longitude and altitude and grid coordinates in a coordinate system
 * chosen through SetCoordinateSystem, which CurrentCoordinateSystem reports back.
 */
using SolvaLin.Shared.Enums;

namespace SolvaLin.Shared.Mapping
{
	public interface IGridCoordinateTransformer
	{
		CoordinateSystems CurrentCoordinateSystem { get; }

		void SetCoordinateSystem(CoordinateSystems coordinateSystem);

		GridCoordinate ToGridCoordinate(double latitude, double longitude, double altitude);

		/// <summary>
		/// This overload also takes a utmZone string; the overload below omits it.
		/// </summary>
		WGS84 ToLatitudeLongitudeAltitude(double x, double y, double z, string utmZone);
		WGS84 ToLatitudeLongitudeAltitude(double x, double y, double z);
	}
}
