/*
 * Fetches the bytes of the tile that holds an easting and northing, at the map level set
 * beforehand, and finds that tile's south-west corner.
 */
using SolvaLin.TileDownloading.Models;
using System.Threading.Tasks;

namespace SolvaLin.TileDownloading
{
    public interface ITileDownloader
    {
        double CurrentExtentsInM { get; }
        void SetSubLayerFromMapLevel(int mapLevel);
        Task<TileDataResult> GetTileData(double easting, double northing);
        (double tileEasting, double tileNorthing) GetTileSouthWestCorner(double easting, double northing);
    }
}
