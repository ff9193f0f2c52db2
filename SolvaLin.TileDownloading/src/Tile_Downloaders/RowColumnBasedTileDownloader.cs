using System;
using System.Net.Http;
using System.Threading.Tasks;
using SolvaLin.Shared.Mapping;
using SolvaLin.TileDownloading.Coordinate_Converters;
using SolvaLin.TileDownloading.Enums;
using SolvaLin.TileDownloading.Models;

namespace SolvaLin.TileDownloading.Tile_Downloaders
{
    /// <summary>
    /// Turns a grid position into a tile row and column for either British National Grid or Web
    /// Mercator services, fetches the tile image and reports the tile's corner back in grid
    /// coordinates.
    /// </summary>
    internal class RowColumnBasedTileDownloader : ITileDownloader
    {
        private readonly RowColumnBasedLayerConfig _config;
        private IGridCoordinateTransformer _gridCoordinateTransformer;
        private readonly WGS84 _tileRequestCenterWgs84;

        /// <summary>
        /// Starts at zero, which MapLevelToWMTSZoom reads as LEVEL1, until SetSubLayerFromMapLevel
        /// is called.
        /// </summary>
        private int _currentMapLevel;
        readonly HttpClient client = new HttpClient();

        public RowColumnBasedTileDownloader(RowColumnBasedLayerConfig config, IGridCoordinateTransformer gridCoordinateTransformer, WGS84 tileRequestCenterWgs84)
        {
            _config = config;
            _gridCoordinateTransformer = gridCoordinateTransformer;
            _tileRequestCenterWgs84 = tileRequestCenterWgs84;
        }

        public double CurrentExtentsInM => GetExtentsFromLevel(_currentMapLevel);

        public async Task<TileDataResult> GetTileData(double easting, double northing)
        {
            var mapZoom = MapLevelToWMTSZoom(_currentMapLevel);

            // British National Grid tiles are indexed straight from easting and northing, so no
            // round trip through latitude and longitude is needed.
            if (_config.CoordinateSystem == SolvaLin.Shared.Enums.CoordinateSystems.UKOSTN)
            {
                //BNG Matrix TileX, TileY, Zoom is consistent with the routed grid.
                var (matrixX, matrixY) = BritishNationalGridMatrixConverters.ToMatrixXAndMatrixY(easting, northing, mapZoom, _config.TileSize);
                // Only the row placed in the address is flipped; the corner below is still worked
                // out from the unflipped matrixY.
                var tileY = _config.IsTMS ? FlipYForTMS(matrixY, mapZoom) : matrixY;
                var url = GetTileUrlFromConfigUrlTemplate(mapZoom, matrixX, tileY);

                var (tileEasting, tileNorthing) = BritishNationalGridMatrixConverters.ToEastingNorthing(matrixX, matrixY, mapZoom, _config.TileSize);

                var bytes = await client.GetByteArrayAsync(url);

                return new TileDataResult(tileEasting, tileNorthing, bytes);
            }

            // Web Mercator rows and columns come from latitude and longitude, so the grid position
            // is converted first and the tile corner converted back afterwards.
            var latLng = _gridCoordinateTransformer.ToLatitudeLongitudeAltitude(easting, northing, 0); // the altitude change will make no difference here

            //Easting and northing alone aren't consistent with matrix row, column and zoom
            //Convert back to lat, lng and transform back to grid coordinates to sort them
            //!! Here down we don't need to take altitide into account and it would mean changing many methods 

            var (matrixxWebMercator, matrixyWebMercator) = WebMercatorMatrixConverters.ToMatrixXAndMatrixY(latLng.Latitude, latLng.Longitude, mapZoom);

            // TMS counts rows from the south, so the north-origin row is flipped before it goes
            // into the address.
            var yMercator = _config.IsTMS ? FlipYForTMS(matrixyWebMercator, mapZoom) : matrixyWebMercator;

            var urlWebMercator = GetTileUrlFromConfigUrlTemplate(mapZoom, matrixxWebMercator, yMercator);

            var bytesWebMercator = await client.GetByteArrayAsync(urlWebMercator);

            // ToLatLng returns the top-left corner of the row and column passed in, so one tile
            // height is subtracted below to reach the south-west corner, as GetTileSouthWestCorner does.
            var (tileLat, tileLng) = WebMercatorMatrixConverters.ToLatLng(matrixxWebMercator, matrixyWebMercator, mapZoom);

            var tileGridCoordinate = _gridCoordinateTransformer.ToGridCoordinate(tileLat, tileLng, 0);

            return new TileDataResult(tileGridCoordinate.X, tileGridCoordinate.Y - CurrentExtentsInM, bytesWebMercator);
        }

        /// <summary>
        /// Example: at zoom 3 there are 8 rows, so row 2 becomes 8 - 2 - 1 = 5.
        /// </summary>
        private double FlipYForTMS(double y, double mapZoom) => Math.Pow(2, mapZoom) - y - 1;

        /// <summary>
        /// Each placeholder is replaced by the number's plain ToString, so whole tile indices
        /// appear without decimals.
        /// </summary>
        private string GetTileUrlFromConfigUrlTemplate(int mapZoom, double x, double y) => _config.UrlTemplate
                                                                .Replace("{z}", mapZoom.ToString())
                                                                .Replace("{y}", y.ToString())
                                                                .Replace("{x}", x.ToString());


        /// <summary>
        /// The result must match the corner GetTileData returns for the same position, so both
        /// paths use the same converters.
        /// </summary>
        public (double tileEasting, double tileNorthing) GetTileSouthWestCorner(double easting, double northing)
        {
            var mapZoom = MapLevelToWMTSZoom(_currentMapLevel);

            if (_config.CoordinateSystem == SolvaLin.Shared.Enums.CoordinateSystems.UKOSTN)
            {
                var (matrixX, matrixY) = BritishNationalGridMatrixConverters.ToMatrixXAndMatrixY(easting, northing, mapZoom, _config.TileSize);
                return BritishNationalGridMatrixConverters.ToEastingNorthing(matrixX, matrixY, mapZoom, _config.TileSize);
            }

            var wgs84 = _gridCoordinateTransformer.ToLatitudeLongitudeAltitude(easting, northing, 0); // the altitude change will make no difference here

            //Easting and northing alone aren't consistent with matrix row, column and zoom
            //Convert back to lat, lng and transform back to grid coordinates to sort them
            //!! Here down we don't need to take altitide into account and it would mean changing many methods 

            var (westToEastIndex, northToSouthIndex) = WebMercatorMatrixConverters.ToMatrixXAndMatrixY(wgs84.Latitude, wgs84.Longitude, mapZoom);

            // Gives the top edge of the tile, so one tile height is subtracted below to reach the
            // south edge.
            var (tileLat, tileLng) = WebMercatorMatrixConverters.ToLatLng(westToEastIndex, northToSouthIndex, mapZoom);

            var gridCoordinate = _gridCoordinateTransformer.ToGridCoordinate(tileLat, tileLng, 0);

            var extentsInM = GetExtentsFromLevel(_currentMapLevel);

            // The tile height comes from the latitude of the request centre, not of this tile, so
            // away from that latitude it is approximate.
            var wmsTileY = gridCoordinate.Y - extentsInM;

            return (gridCoordinate.X, wmsTileY);
        }

        public void SetSubLayerFromMapLevel(int mapLevel)
        {
            _currentMapLevel = mapLevel;
        }

        /// <summary>
        /// Gives one tile's edge length in metres at the zoom mapped from this level.
        /// </summary>
        private double GetExtentsFromLevel(int mapLevel)
        {
            var mapZoom = MapLevelToWMTSZoom(mapLevel);

            return _config.CoordinateSystem == SolvaLin.Shared.Enums.CoordinateSystems.UKOSTN ?
                            BritishNationalGridMatrixConverters.GetTileMetres(mapZoom, _config.TileSize)
                            : WebMercatorMatrixConverters.GetTileMetres(mapZoom, _config.TileSize, _tileRequestCenterWgs84.Latitude);
        }

        /// <summary>
        /// Any level that is not one of the first four, including unknown values, falls through to
        /// the level 5 zoom.
        /// </summary>
        private int MapLevelToWMTSZoom(int mapLevel)
        {
            switch (mapLevel)
            {
                //MAP_LAYER_LEVEL_1
                case (int)LayerLevels.LEVEL1:
                    return _config.MapZoomLevel1ToMapTileZ;
                //MAP_LAYER_LEVEL_2
                case (int)LayerLevels.LEVEL2:
                    return _config.MapZoomLevel2ToMapTileZ;
                //MAP_LAYER_LEVEL_3
                case (int)LayerLevels.LEVEL3:
                    return _config.MapZoomLevel3ToMapTileZ;
                //MAP_LAYER_LEVEL_4
                case (int)LayerLevels.LEVEL4:
                    return _config.MapZoomLevel4ToMapTileZ;
                //MAP_LAYER_LEVEL_5
                default:
                    return _config.MapZoomLevel5ToMapTileZ;

            }
        }
    }
}
