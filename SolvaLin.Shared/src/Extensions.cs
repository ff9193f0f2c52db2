using System;
using SolvaLin.Shared.Enums;

namespace SolvaLin.Shared
{
	public static class Extensions
	{
		/// <summary>
		/// Matches are exact and case-sensitive; any other text, including null, gives defaultValue.
		/// </summary>
		public static CoordinateSystems ToCoordinateSystem(this string coordinateSystem, CoordinateSystems defaultValue = CoordinateSystems.UKOSTN)
		{
			if (coordinateSystem == "Ireland 1965")
			{
				return CoordinateSystems.Ireland1965;
			}

			if (coordinateSystem == "UTM")
			{
				return CoordinateSystems.UTM;
			}

			if (coordinateSystem == "ITM")
			{
				return CoordinateSystems.ITM;
			}

			return defaultValue;
		}
	}

	public class PELRITOSharedUtils
	{
		/// <summary>
		/// Null gives 0, and bad format or overflow is caught and also gives 0, so 0 cannot be told
		/// apart from failed input.
		/// </summary>
		public static int ToInt(string val)
		{
			try
			{
				return Convert.ToInt32(val);
			}
			catch
			{
				return 0;
			}
		}
	}
}
