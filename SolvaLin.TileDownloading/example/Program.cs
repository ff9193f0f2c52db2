/*
 * Runs a console demo that builds a layer config from the three arguments and downloads two layers
 * with BulkTileDownloadManager. It prints progress as it goes, then lists every file written under
 * the storage folder. ExampleLayersConfig feeds the manager its layer JSON, storage root and area,
 * and WebMercatorTransformer supplies the coordinate conversion.
 */
using System;
using System.IO;
using SolvaLin.Shared.Enums;
using SolvaLin.Shared.Mapping;
using SolvaLin.Shared.Models;
using SolvaLin.TileDownloading;
using SolvaLin.TileDownloading.Enums;
using SolvaLin.TileDownloading.Tile_Downloading_Managers;

// Usage: <tile server url> <storage folder> <area in m>
// Downloads the level 3 tiles of a BNG layer around London and of a Web Mercator layer around
// Kampala, from <url>/bng/{z}/{x}/{y}.png and <url>/osm/{z}/{x}/{y}.png.
var config = new ExampleLayersConfig(args[0].TrimEnd('/'), args[1], long.Parse(args[2]));
// The transformer is always Web Mercator, even for the BNG layer.
var manager = new BulkTileDownloadManager(config, new WebMercatorTransformer());
manager.ProgressHandler += (sender, e) => Console.WriteLine($"{e.PercentageComplete,3}% {e.ProgressUpdate}");
// The osm centre is in Web Mercator metres. Through the transformer, x 3626000 gives about 32.57°
// longitude and y 34500 gives about 0.31° latitude.
await manager.BeginLayerDownload(
    new TileDownloadRequest { LayerName = "bng", MapLevel = (int)LayerLevels.LEVEL3, MapCentreX = 530000, MapCentreY = 180000 },
    new TileDownloadRequest { LayerName = "osm", MapLevel = (int)LayerLevels.LEVEL3, MapCentreX = 3626000, MapCentreY = 34500 });
// Lists every file the download left under the storage folder, including subfolders.
foreach (var file in Directory.GetFiles(args[1], "*", SearchOption.AllDirectories))
{
    Console.WriteLine(file);
}

class ExampleLayersConfig : IMapLayersConfig
{
    readonly string _url, _root;
    readonly long _area;

    public ExampleLayersConfig(string url, string root, long area)
    {
        _url = url;
        _root = root;
        _area = area;
    }

    public bool HasCustomLayerConfig(string layerName, out string layerConfig)
    {
        // "bng" gets UKOSTN with level 3 mapped to tile z 9, and any other name gets Web Mercator
        // with z 16.
        var (system, zoom) = layerName == "bng" ? (CoordinateSystems.UKOSTN, 9) : (CoordinateSystems.WebMercator, 16);
        // The $$$ raw string interpolates only {{{…}}}, so JSON braces and {z}/{x}/{y} stay
        // literal. With url "U" and layer "osm", UrlTemplate becomes "U/osm/{z}/{x}/{y}.png".
        layerConfig = $$$"""{"ServiceType":"RowColumnBased","Config":{"CoordinateSystem":"{{{system}}}","TileSize":256,"UrlTemplate":"{{{_url}}}/{{{layerName}}}/{z}/{x}/{y}.png","MapZoomLevel3ToMapTileZ":{{{zoom}}}}}""";
        return true;
    }

    public string GetRootMappingTileStoragePath() => _root;

    /// <summary>
    /// Always succeeds and returns the area given as the third argument.
    /// </summary>
    public bool TryGetAreaForMapTileDownloadRequest(out long areaForMapTilesToCover)
    {
        areaForMapTilesToCover = _area;
        return true;
    }

    /// <summary>
    /// The remaining members report no overlays, settings or background maps.
    /// </summary>
    public string[] GetOverlayerManagerLines() => null;
    public string GetConfigSetting(string configName) => null;
    public string GetDaldaRixWMSBaseURL() => null;
    public bool IsVectorBackgroundMap(string layerName) => false;
    public bool IsRasterBackgroundMap(string layerName) => false;
}

// Spherical Web Mercator metres to and from WGS84; near the equator, as here, its metres match
// the ground metres the library sizes Web Mercator tiles in.
class WebMercatorTransformer : IGridCoordinateTransformer
{
    /// <summary>
    /// The WGS84 equatorial radius in metres, used by spherical Web Mercator.
    /// </summary>
    const double R = 6378137;

    public CoordinateSystems CurrentCoordinateSystem => CoordinateSystems.WebMercator;
    /// <summary>
    /// Does nothing, so the system stays Web Mercator.
    /// </summary>
    public void SetCoordinateSystem(CoordinateSystems coordinateSystem) { }

    /// <summary>
    /// Computes x = R·lon·π/180 and y = R·ln(tan(π/4 + lat·π/360)), so latitude 0 gives y 0.
    /// </summary>
    public GridCoordinate ToGridCoordinate(double latitude, double longitude, double altitude) =>
        new GridCoordinate(CoordinateSystems.WebMercator, R * longitude * Math.PI / 180, R * Math.Log(Math.Tan(Math.PI / 4 + latitude * Math.PI / 360)), altitude);

    /// <summary>
    /// The UTM zone is ignored.
    /// </summary>
    public WGS84 ToLatitudeLongitudeAltitude(double x, double y, double z, string utmZone) => ToLatitudeLongitudeAltitude(x, y, z);

    /// <summary>
    /// Inverts the forward formulas: latitude = atan(sinh(y/R)) and longitude = x/R, both in
    /// degrees.
    /// </summary>
    public WGS84 ToLatitudeLongitudeAltitude(double x, double y, double z) =>
        new WGS84(Math.Atan(Math.Sinh(y / R)) * 180 / Math.PI, x / R * 180 / Math.PI, z);
}
