namespace SolvaLin.TileDownloading
{
    public interface IMapLayersConfig
    {
        /// <summary>
        /// Get the list of Overlay Manager Map Layer Config entries, i.e. those which have a MAP_URL.
        /// </summary>
        /// <returns>List of lines</returns>
        string[] GetOverlayerManagerLines();

        /// <summary>
        /// Gets the path for tile storage.
        /// </summary>
        /// <returns>The path string.</returns>
        string GetRootMappingTileStoragePath();

        /// <summary>
        /// Get a specific configuration setting, e.g. SolvaLin.API.Cache.Maxheight.
        /// </summary>
        /// <param name="configName">Config to search for.</param>
        /// <returns>Configuration value if present.</returns>
        string GetConfigSetting(string configName);

        /// <summary>
        /// Get the WMS base URL.
        /// </summary>
        /// <returns>The WMS base URL.</returns>
        string GetDaldaRixWMSBaseURL();

        /// <summary>
        /// Returns true and gives the layer's config text when the layer has its own configuration.
        /// </summary>
        bool HasCustomLayerConfig(string layerName, out string layerConfig);

        /// <summary>
        /// Is the  passed  map layer the background vector map?
        /// </summary>
        /// <param name="layerName">Map layer.</param>
        /// <returns>Is the vector map? Or raster/other map?</returns>
        bool IsVectorBackgroundMap(string layerName);

        /// <summary>
        /// Is the  passed  map layer the background raster map?
        /// </summary>
        /// <param name="layerName">Map layer.</param>
        /// <returns>Is the raster map? Or vector/other map?</returns>
        bool IsRasterBackgroundMap(string layerName);

        /// <summary>
        /// Try to get a specific setting for how much map tile data to downlaod for the offline request flow.
        /// If the setting is absent or not a number, out is set to default and method returns false
        /// </summary>
        /// <param name="areaForMapTilesToCover">Preferred answer.</param>
        /// <returns>Is the requested settings valid.</returns>
        bool TryGetAreaForMapTileDownloadRequest(out long areaForMapTilesToCover);
    }
}
