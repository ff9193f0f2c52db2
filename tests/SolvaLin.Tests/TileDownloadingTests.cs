/*
 * Runs BulkTileDownloadManager against a local HttpListener that answers every request with its
 * own path, so each saved tile's content records the URL it came from. Layers are JSON strings in
 * a stub config, and a spherical Web Mercator transformer handles grid conversion. Each test sets
 * Area, awaits a download, then compares the files under the per-instance root with the fetched
 * paths. Dispose closes the listener, which ends the serve loop, and deletes the root.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SolvaLin.Shared.Enums;
using SolvaLin.Shared.Mapping;
using SolvaLin.Shared.Models;
using SolvaLin.TileDownloading;
using SolvaLin.TileDownloading.Tile_Downloading_Managers;
using Xunit;

namespace SolvaLin.Tests
{
    public class TileDownloadingTests : IDisposable
    {
        readonly HttpListener _server = new HttpListener();
        readonly ConcurrentQueue<string> _fetched = new ConcurrentQueue<string>();
        readonly LayersConfig _config = new LayersConfig();
        readonly List<int> _progress = new List<int>();

        public TileDownloadingTests()
        {
            // Binding port 0 lets the OS choose a free port; the probe is stopped so HttpListener
            // can claim it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            _server.Prefixes.Add(url);
            _server.Start();
            // Not awaited: the loop runs for the life of the test and ends when Dispose closes the
            // listener.
            _ = Serve();
            _config.Layers["bng"] = Layer(url + "bng", 27700, false);
            _config.Layers["wm"] = Layer(url + "wm", 3857, false);
            _config.Layers["tms"] = Layer(url + "tms", 3857, true);
            // The WMS layer is expected to be skipped, so nothing is ever fetched from it.
            _config.Layers["wms"] = """{"ServiceType":"WMS","Config":{"UrlTemplate":"http://127.0.0.1:1/{z}/{x}/{y}"}}""";
        }

        /// <summary>
        /// With $$$ only triple braces interpolate, so {z}/{x}/{y} stay literal in the URL
        /// template. By the expected paths, level 4 requests are fetched at tile z 7 while BNG
        /// level 0 stays at z 0.
        /// </summary>
        static string Layer(string url, int system, bool tms) =>
            $$$"""{"ServiceType":"RowColumnBased","Config":{"CoordinateSystem":{{{system}}},"TileSize":256,"IsTMS":{{{(tms ? "true" : "false")}}},"UrlTemplate":"{{{url}}}/{z}/{x}/{y}","MapZoomLevel3ToMapTileZ":7}}""";

        async Task Serve()
        {
            // GetContextAsync throws once Dispose closes the listener, and the empty catch turns
            // that into the loop's normal end.
            try
            {
                while (true)
                {
                    var context = await _server.GetContextAsync();
                    var path = context.Request.Url.AbsolutePath;
                    _fetched.Enqueue(path);
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(path));
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            _server.Close();
            if (Directory.Exists(_config.Root))
            {
                Directory.Delete(_config.Root, true);
            }
        }

        Task Download(params (string layer, int level, double x, double y)[] requests)
        {
            var manager = new BulkTileDownloadManager(_config, new WebMercatorTransformer());
            manager.ProgressHandler += (sender, e) => _progress.Add(e.PercentageComplete);
            return manager.BeginLayerDownload(requests.Select(r => new TileDownloadRequest { LayerName = r.layer, MapLevel = r.level, MapCentreX = r.x, MapCentreY = r.y }).ToArray());
        }

        // Each written file as "layer/level/name=content"; the content is the path served for it.
        string[] Written() => !Directory.Exists(_config.Root) ? new string[0] :
            Directory.GetFiles(_config.Root, "*", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(_config.Root, f) + "=" + File.ReadAllText(f)).OrderBy(s => s, StringComparer.Ordinal).ToArray();

        [Fact]
        public async Task DownloadsTheTilesAroundEachCentreForBngTmsAndWebMercatorLayers()
        {
            // By the bng names below, a level 0 BNG tile spans 229376 units, so an area of 400000
            // needs two tiles per row. x 449753 sits between columns 2 and 3, and y 458752 sits
            // between rows 3 and 4.
            _config.Area = 400000;
            // Each centre is a tile corner, so the four tiles meeting there are fetched.
            await Download(("bng", 0, 449753, 458752), ("tms", 4, 626172.14, 626172.14), ("wm", 4, 626172.14, 626172.14));

            var expected = new[]
            {
                "bng/0/220377_229376=/bng/0/2/4", "bng/0/220377_458752=/bng/0/2/3",
                "bng/0/449753_229376=/bng/0/3/4", "bng/0/449753_458752=/bng/0/3/3",
                "tms/4/313086_314589=/tms/7/65/65", "tms/4/313086_627676=/tms/7/65/66",
                "tms/4/626172_314589=/tms/7/66/65", "tms/4/626172_627676=/tms/7/66/66",
                "wm/4/313086_314589=/wm/7/65/62", "wm/4/313086_627676=/wm/7/65/61",
                "wm/4/626172_314589=/wm/7/66/62", "wm/4/626172_627676=/wm/7/66/61",
            };
            Assert.Equal(expected, Written());
            // Each fetched path appears exactly once as a file's content, so no tile was fetched
            // twice or left unsaved; both sides are sorted because requests finish in any order.
            Assert.Equal(expected.Select(e => e.Split('=')[1]).OrderBy(s => s, StringComparer.Ordinal), _fetched.OrderBy(s => s, StringComparer.Ordinal));
        }

        // One tile: BNG rows count down from the origin, each layer names the tile's south-west corner
        // (Web Mercator one tile extent, in ground metres at the centre, below the north-west corner),
        // and TMS flips only the row in the address.
        [Theory]
        [InlineData("bng", 0, 0, 0, "bng/0/-8999_-229376=/bng/0/1/6")]
        [InlineData("bng", 0, -8999.5, 0.5, "bng/0/-238375_0=/bng/0/0/5")]
        [InlineData("wm", 4, -470000, -470000, "wm/4/-626172_-625323=/wm/7/62/65")]
        [InlineData("tms", 4, -470000, -470000, "tms/4/-626172_-625323=/tms/7/62/62")]
        public async Task FetchesTheTileHoldingThePointAndNamesItsCorner(string layer, int level, double x, double y, string expected)
        {
            // Area 1 yields a single tile. For BNG, column = floor((x + 238375) / 229376), so x 0
            // is column 1, named -8999, and x -8999.5 falls just inside column 0. For Web Mercator
            // a z 7 tile is 313086 m wide, so -470000 is column 62 and row 65, which TMS addresses
            // as 127 - 65 = 62.
            _config.Area = 1;
            await Download((layer, level, x, y));
            Assert.Equal(new[] { expected }, Written());
        }

        [Theory]
        [InlineData(0, new[] { 5, 100 })]
        [InlineData(1, new[] { 5, 5, 100 })]
        [InlineData(4, new[] { 5, 5, 28, 52, 76, 100 })]
        public async Task ReportsProgressPerRequestAndSkipsLayersWithoutRowColumnConfig(int requests, int[] expected)
        {
            // Even indexes ask for "none", which has no layer entry, and odd ones ask for the WMS
            // layer; neither fetches anything.
            await Download(Enumerable.Range(0, requests).Select(i => (i % 2 == 0 ? "none" : "wms", 0, 0.0, 0.0)).ToArray());
            // By these rows, progress starts at 5 and reports 5 + 95·i/n before request i,
            // truncated to 28, 52 and 76 for n = 4. It ends at 100.
            Assert.Equal(expected, _progress);
            Assert.Empty(Written());
            Assert.Empty(_fetched);
        }

        [Theory]
        [InlineData(null, 16)]
        [InlineData(458752L, 4)]
        [InlineData(458753L, 9)]
        public async Task TilesPerRowComeFromTheAreaOrFallBackToFour(long? area, int expectedTiles)
        {
            // Tiles per row is the area divided by the 229376-unit BNG tile, rounded up. 458752 is
            // exactly 2 (4 tiles), one more unit needs 3 (9 tiles), and no area falls back to 4
            // per row (16 tiles).
            _config.Area = area;
            // With no progress handler subscribed.
            await new BulkTileDownloadManager(_config, new WebMercatorTransformer()).BeginLayerDownload(new TileDownloadRequest { LayerName = "bng", MapCentreX = 400000, MapCentreY = 400000 });
            Assert.Equal(expectedTiles, _fetched.Count);
        }

        class LayersConfig : IMapLayersConfig
        {
            public readonly Dictionary<string, string> Layers = new Dictionary<string, string>();
            /// <summary>
            /// A fresh GUID folder per test instance, so tests never share saved tiles.
            /// </summary>
            public readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            public long? Area;

            public bool HasCustomLayerConfig(string layerName, out string layerConfig) => Layers.TryGetValue(layerName, out layerConfig);
            public string GetRootMappingTileStoragePath() => Root;
            /// <summary>
            /// Returns false with 0 when Area is unset, which leads to the four-per-row fallback.
            /// </summary>
            public bool TryGetAreaForMapTileDownloadRequest(out long areaForMapTilesToCover)
            {
                areaForMapTilesToCover = Area ?? 0;
                return Area.HasValue;
            }
            public string[] GetOverlayerManagerLines() => null;
            public string GetConfigSetting(string configName) => null;
            public string GetDaldaRixWMSBaseURL() => null;
            public bool IsVectorBackgroundMap(string layerName) => false;
            public bool IsRasterBackgroundMap(string layerName) => false;
        }

        // Spherical Web Mercator metres to and from WGS84.
        class WebMercatorTransformer : IGridCoordinateTransformer
        {
            /// <summary>
            /// R is the WGS84 semi-major axis in metres. x = R·longitude in radians and y =
            /// R·ln(tan(π/4 + latitude/2)), and the inverse recovers latitude = atan(sinh(y/R)).
            /// </summary>
            const double R = 6378137;

            public CoordinateSystems CurrentCoordinateSystem => CoordinateSystems.WebMercator;
            /// <summary>
            /// The argument is ignored, so CurrentCoordinateSystem is always WebMercator.
            /// </summary>
            public void SetCoordinateSystem(CoordinateSystems coordinateSystem) { }
            public GridCoordinate ToGridCoordinate(double latitude, double longitude, double altitude) =>
                new GridCoordinate(CoordinateSystems.WebMercator, R * longitude * Math.PI / 180, R * Math.Log(Math.Tan(Math.PI / 4 + latitude * Math.PI / 360)), altitude);
            public WGS84 ToLatitudeLongitudeAltitude(double x, double y, double z, string utmZone) => ToLatitudeLongitudeAltitude(x, y, z);
            public WGS84 ToLatitudeLongitudeAltitude(double x, double y, double z) =>
                new WGS84(Math.Atan(Math.Sinh(y / R)) * 180 / Math.PI, x / R * 180 / Math.PI, z);
        }
    }
}
