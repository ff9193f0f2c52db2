namespace SolvaLin.Models
{
    /// <summary>
    /// A feature recorded in the K-AR app, as its "data" JSON carries it.
    /// </summary>
    public class ARRecordedFeature
    {
        public string Foid { get; set; }
        public string Class { get; set; }
        public string FeatureType { get; set; }
        public string Geometry { get; set; }
        public string ExtraJson { get; set; }
        public string ARScreenShotName { get; set; }
        public byte[] ARScreenShotContents { get; set; }
    }
}
