/*
 * Holds one point in a named coordinate system; the system and its X, Y and Z values are set in
 * the constructor and are read-only afterwards.
 */
using SolvaLin.Shared.Enums;

namespace SolvaLin.Shared.Mapping
{
	public class GridCoordinate
	{
		public GridCoordinate(CoordinateSystems coordinateSystem, double x, double y, double z)
		{
			CoordinateSystem = coordinateSystem;
			X = x;
			Y = y;
			Z = z;
		}

		public CoordinateSystems CoordinateSystem { get; }

		public double X { get; }

		public double Y { get; }

		public double Z { get; }
	}
}
