namespace SolvaLin.Shared.Models
{
	/// <summary>
	/// One layer and map level to download around a centre given in grid coordinates.
	/// </summary>
	public class TileDownloadRequest
	{
		public string LayerName { get; set; }
		public int MapLevel { get; set; }
		public double MapCentreX { get; set; }
		public double MapCentreY { get; set; }
	}
}
