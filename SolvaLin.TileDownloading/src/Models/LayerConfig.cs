/*
 * Holds a service type name and its settings as a JSON object.
 */
using Newtonsoft.Json.Linq;

namespace SolvaLin.TileDownloading.Models
{
    public class LayerConfig
    {
        public string ServiceType { get; set; }
        public JObject Config { get; set; }
    }
}
