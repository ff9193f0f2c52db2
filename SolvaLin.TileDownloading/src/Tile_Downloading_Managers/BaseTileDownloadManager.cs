/*
 * Fetches a square grid of tiles for one map layer around a grid centre and writes each tile's
 * bytes to disk. A subclass decides how many tiles go in each row from the tile extent.
 * DownloadTilesForLayer reads the layer's JSON config and builds a row/column downloader from it.
 * That downloader gets the centre converted to WGS84 and a sub-layer chosen from the map level.
 * Tiles are requested one at a time, each awaited before the next.
 */
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SolvaLin.Shared.Mapping;
using SolvaLin.TileDownloading.Models;
using SolvaLin.TileDownloading.Tile_Downloaders;

namespace SolvaLin.TileDownloading.Tile_Downloading_Managers
{
    /// <summary>
    /// Downloads the tiles of one layer around a centre and stores each tile as a file under
    /// root/layer/level/easting_northing, the corner rounded to whole metres.
    /// </summary>
    public abstract class BaseTileDownloadManager
    {
        protected readonly IMapLayersConfig _config;
        private readonly IGridCoordinateTransformer _gridCoordinateTransformer;

        protected BaseTileDownloadManager(IMapLayersConfig config, IGridCoordinateTransformer gridCoordinateTransformer)
        {
            _config = config;
            _gridCoordinateTransformer = gridCoordinateTransformer;
        }

        protected abstract long CalculateNumberOfTilesToDownloadPerRow(double tileExtentInM);

        /// <summary>
        /// Layers without a row/column config are skipped, as no other downloader exists.
        /// </summary>
        protected async Task DownloadTilesForLayer(string layerName, int mapLevel, double centreX, double centreY)
        {
            if (!_config.HasCustomLayerConfig(layerName, out var layerConfigText))
            {
                return;
            }

            var layerConfig = JsonConvert.DeserializeObject<LayerConfig>(layerConfigText);
            // Any other service type also ends without downloading or creating folders.
            if (layerConfig.ServiceType != "RowColumnBased")
            {
                return;
            }

            // Altitude 0 is passed. Tiles are still requested in grid coordinates below.
            var centreWgs84 = _gridCoordinateTransformer.ToLatitudeLongitudeAltitude(centreX, centreY, 0);
            var downloader = new RowColumnBasedTileDownloader(layerConfig.Config.ToObject<RowColumnBasedLayerConfig>(), _gridCoordinateTransformer, centreWgs84);
            downloader.SetSubLayerFromMapLevel(mapLevel);
            // The extent is read only after the sub-layer has been chosen from the map level.
            var extentInM = downloader.CurrentExtentsInM;
            var tilesPerRow = CalculateNumberOfTilesToDownloadPerRow(extentInM);
            var folder = Path.Combine(_config.GetRootMappingTileStoragePath(), layerName, mapLevel.ToString());
            // This succeeds when the folder already exists.
            Directory.CreateDirectory(folder);

            // Tile centres step one extent apart, centred on the request centre.
            var firstOffset = (tilesPerRow - 1) / 2.0 * extentInM;
            // With 3 tiles per row and a 100 m extent, the offset is 100, so x runs centre-100,
            // centre, centre+100. With 4 tiles it is 150, giving -150, -50, 50 and 150.
            for (var column = 0; column < tilesPerRow; column++)
            {
                for (var row = 0; row < tilesPerRow; row++)
                {
                    var tile = await downloader.GetTileData(centreX - firstOffset + column * extentInM, centreY - firstOffset + row * extentInM);
                    // WriteAllBytes replaces any file with the same rounded corner name.
                    File.WriteAllBytes(Path.Combine(folder, $"{tile.TileEasting:0}_{tile.TileNorthing:0}"), tile.Data);
                }
            }
        }
    }
}
