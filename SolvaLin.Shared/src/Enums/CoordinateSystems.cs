/*
 * Lists the supported coordinate systems, each member pinned to an explicit integer value.
 */
namespace SolvaLin.Shared.Enums
{
	public enum CoordinateSystems
	{
		UKOSTN = 27700,
		Ireland1965 = 29902,
		ITM = 2157,
		UTM = 32632,
		WebMercator = 3857
	}
}
