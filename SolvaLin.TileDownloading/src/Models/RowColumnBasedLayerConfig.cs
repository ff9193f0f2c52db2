/*
 * Settings for a row-and-column tile service: a URL template with {z}, {x} and {y} placeholders,
 * tile size in pixels, TMS row flipping, and the tile zoom for each of five map levels.
 */
using SolvaLin.Shared.Enums;

namespace SolvaLin.TileDownloading.Models
{
    public class RowColumnBasedLayerConfig
    {
        public CoordinateSystems CoordinateSystem { get; set; }
        public int TileSize { get; set; }
        public string UrlTemplate { get; set; }
        
        public bool IsTMS { get; set; }

        public int MapZoomLevel1ToMapTileZ { get; set; }
        public int MapZoomLevel2ToMapTileZ { get; set; }
        public int MapZoomLevel3ToMapTileZ { get; set; }
        public int MapZoomLevel4ToMapTileZ { get; set; }
        public int MapZoomLevel5ToMapTileZ { get; set; }
    }
}
