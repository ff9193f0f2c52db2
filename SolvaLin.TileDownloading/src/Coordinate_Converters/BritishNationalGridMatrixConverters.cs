/*
 * Converts between grid positions and tile column and row indices for two tiling schemes, and
 * gives a tile's width in metres. The British National Grid converters work directly in eastings
 * and northings from a fixed top-left origin, at 896 metres per pixel at zoom 0, halving with each
 * zoom level. The Web Mercator converters work in WGS84 latitude and longitude, and size tiles
 * from a per-zoom table scaled by latitude. In both schemes rows count down from the north edge.
 */
using System;
using System.Collections.Generic;

namespace SolvaLin.TileDownloading.Coordinate_Converters
{
    static class BritishNationalGridMatrixConverters
    {
        ///<remarks>
        ///  The values provided here are called the origin value by this page - https://developer.nearmap.com/docs/wmts-coordinate-conversion/bng
        /// "These values should match those given in the WMTS metadata document "MatrixSet.TileMatrix.TopLeftCorner""
        /// </remarks>
        static double _originX = -238375;
        /// <summary>
        /// Together with _originX this is the top-left corner of tile (0,0), so rows increase
        /// southward from this northing.
        /// </summary>
        static double _originY = 1376256;

        public static (double matrixX, double matrixY) ToMatrixXAndMatrixY(double easting, double northing, double zoomLevel, double tileSize)
        {
            var metresPerTile = GetTileMetres(zoomLevel, tileSize);
            // Floors the metre offset from the origin: at zoom 2 with 256-pixel tiles (57344 m per
            // tile), easting 400000 and northing 300000 give column 11 and row 18.
            var matrixX = Math.Floor((easting - _originX) / metresPerTile);
            var matrixY = Math.Floor((_originY - northing) / metresPerTile);
            return (matrixX, matrixY);
        }

        public static (double easting, double northing) ToEastingNorthing(double tileX, double tileY, double zoomLevel, double tileSize)
        {
            var metresPerTile = GetTileMetres(zoomLevel, tileSize);
            var easting = _originX + tileX * metresPerTile;
            // Adding 1 to tileY steps to the bottom edge of the row, so this is the south-west
            // corner: column 11, row 18 at 57344 m gives 392409, 286720.
            var northing = _originY - (tileY + 1) * metresPerTile;
            return (easting, northing);
        }

        public static double GetTileMetres(double zoomLevel, double tileSize)
        {
            // Zoom 2 gives 224 m per pixel, which times 256 gives 57344 m per tile.
            var metresPerPixelAtEquator = 896 / Math.Pow(2, zoomLevel);

            var metersPerTile = tileSize * metresPerPixelAtEquator;

            return metersPerTile;
        }
    }

    public static class WebMercatorMatrixConverters
    {
        public static (double tileX, double tileY) ToMatrixXAndMatrixY(double wgs84Lat, double wgs84Lng, double zoomLevel)
        {
            //https://gis.stackexchange.com/a/433674
            double Sec(double xRads) => 1 / Math.Cos(xRads);

            var latRads = wgs84Lat * Math.PI / 180;
            var n = Math.Pow(2, zoomLevel);
            var tileX = n * ((wgs84Lng + 180) / 360);

            // At latitude 0 this is 0, and the next steps then give row n/2, for example row 1 at
            // zoom 1.
            var tileY = Math.Log(Math.Tan(latRads) + Sec(latRads));
            tileY = tileY / Math.PI;
            tileY = (1 - tileY);
            tileY = tileY / 2;
            tileY = tileY * n;


            //Wouldn't need the floor if we are passing metres as easting and northing instead of converting back to matrix x and matrix Y.
            tileY = Math.Floor(tileY);
            tileX = Math.Floor(tileX);

            return (tileX, tileY);
        }


        /// <summary>
        /// Gives the north-west corner of the tile, reversing ToMatrixXAndMatrixY: at zoom 1, tile
        /// (1,1) gives latitude 0 and longitude 0.
        /// </summary>
        public static (double latitude, double longitude) ToLatLng(double tileX, double tileY, double zoomLevel)
        {
            //https://stackoverflow.com/a/71606911

            var n = Math.Pow(2, zoomLevel);
            var lon_deg = tileX / n * 360.0 - 180.0;
            var lat_deg = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * tileY / n))) * 180.0 / Math.PI;

            return (lat_deg, lon_deg);
        }

        /// <summary>
        /// Metres per pixel at the equator for zooms 0 to 30, each entry half the one before.
        /// </summary>
        static Dictionary<double, double> _zoomLevelToMetersPerPixelAtEquator = new Dictionary<double, double>
        {
            {0, 156543.03 },//NearMap
            {1, 78271.52 },
            {2, 39135.76 },
            {3, 19567.88 },
            {4, 9783.94 },
            {5, 4891.97 },
            {6, 2445.98 },
            {7, 1222.99 },
            {8, 611.5 },
            {9, 305.75 },
            {10, 152.87 },
            {11, 76.437 },
            {12, 38.219 },
            {13, 19.109 },
            {14, 9.5546 },
            {15, 4.7773 },
            {16, 2.3887 },
            {17, 1.1943 },
            {18, 0.5972 },
            {19, 0.2986 },
            {20, 0.1493 },
            {21, 0.07465 },
            {22, 0.037325 },
            {23, 0.0186625 },
            {24, 0.00933125 },
            {25, 0.004665625 },
            {26, 0.0023328125 },
            {27, 0.00116640625 },
            {28, 0.000583203125 },
            {29, 0.0002916015625 },
            {30, 0.00014580078125 }
        };

        public static double GetTileMetres(double zoomLevel, double tileSize, double latitude)
        {
            // A zoom not in the table, such as 31 or 2.5, leaves the value at 0, so the result is
            // 0.
            _zoomLevelToMetersPerPixelAtEquator.TryGetValue(zoomLevel, out var metersPerPixelAtEquator);

            var latitudeRadians = latitude * Math.PI / 180;

            // At zoom 18 with 256-pixel tiles and latitude 60, this gives 0.5972 × 0.5 × 256 ≈
            // 76.4 m per tile.
            var metersPerPixelAtLatitude = metersPerPixelAtEquator * Math.Cos(latitudeRadians);

            var metersPerTile = metersPerPixelAtLatitude * tileSize;

            return metersPerTile;
        }
    }
}
