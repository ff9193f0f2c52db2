using System;
using System.Threading.Tasks;
using SolvaLin.Shared.Event_Arguments;
using SolvaLin.Shared.Mapping;
using SolvaLin.Shared.Models;

namespace SolvaLin.TileDownloading.Tile_Downloading_Managers
{
    /// <summary>
    /// Manages the asynchronous downloading of tiles from a web map service to map a large area.
    /// </summary>
    public class BulkTileDownloadManager : BaseTileDownloadManager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="config">The configuration for tile downloading</param>
        /// <param name="gridCoordinateTransformer">Transformer service to handle grid transformations</param>
        public BulkTileDownloadManager(IMapLayersConfig config, IGridCoordinateTransformer gridCoordinateTransformer) : base(config, gridCoordinateTransformer)
        {
        }

        public event EventHandler<ProgressEventArgs> ProgressHandler;

        /// <summary>
        /// Public method to initiate the download of layers based on the request.
        /// </summary>
        /// <param name="tileDownloadRequests">A list of requests to download tiles</param>
        public async Task BeginLayerDownload(params TileDownloadRequest[] tileDownloadRequests)
        {
            var initialDownloadPercent = 5;
            ProgressHandler?.Invoke(this, new ProgressEventArgs("Downloading maps", initialDownloadPercent));
            var requestNum = 0;
            foreach (var request in tileDownloadRequests)
            {
                // Progress runs from 5 up to just under 100 across the requests, in integer
                // arithmetic with the multiply done before the divide. With 4 requests it reports
                // 5, 28, 52 and 76. With no requests the loop never runs, so there is no division
                // by zero.
                ProgressHandler?.Invoke(this, new ProgressEventArgs($"Downloading tiles for {request.LayerName} at level {request.MapLevel}", initialDownloadPercent + requestNum * (100 - initialDownloadPercent) / tileDownloadRequests.Length));
                // Each layer is awaited before the next starts, so progress messages follow
                // download order.
                await DownloadTilesForLayer(request.LayerName, request.MapLevel, request.MapCentreX, request.MapCentreY);
                ++requestNum;
            }
            ProgressHandler?.Invoke(this, new ProgressEventArgs("Finished", 100));
        }

        /// <summary>
        /// The method to calculate the extent of the area to be downloaded for a bulk download
        /// </summary>
        /// <param name="tileExtentInM">The extent of the tile (assumes uniform tiles in m)</param>
        /// <returns>The number of tiles to be downloaded in each row of the tile area</returns>
        protected override long CalculateNumberOfTilesToDownloadPerRow(double tileExtentInM)
        {
            if (!_config.TryGetAreaForMapTileDownloadRequest(out long mapExtentInM))
            {
                // With no configured area, fall back to a 4-tile row.
                return 4;
            }

            // Rounding up covers a partial edge tile. A 1000 m area with 300 m tiles gives 3.33,
            // so 4.
            return (long)Math.Ceiling(mapExtentInM / tileExtentInM);
        }
    }
}
