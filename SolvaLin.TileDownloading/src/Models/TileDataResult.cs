namespace SolvaLin.TileDownloading.Models
{
    /// <summary>
    /// A fetched tile's bytes and the grid corner the downloader gives for it.
    /// </summary>
    public class TileDataResult
    {
        public TileDataResult(double tileEasting, double tileNorthing, byte[] data)
        {
            TileEasting = tileEasting;
            TileNorthing = tileNorthing;
            Data = data;
        }

        public double TileEasting { get; }
        public double TileNorthing { get; }
        public byte[] Data { get; }
    }
}
