/*
 * Models a map feature as an ordered list of x/y/z nodes tagged as a point, line or polygon, and
 * writes nodes out as WKT text. Every WKT builder goes through Coordinates, which formats numbers
 * with the invariant culture. Decimals therefore always use a dot, whatever the device locale, and
 * the output parses the same everywhere.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SolvaLin.PELRITOLibrary
{
    public class pelritoNode
    {
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        /// <summary>
        /// Always two-dimensional: z is dropped, so x=1.5, y=2 gives POINT (1.5 2).
        /// </summary>
        public string AsWKT() => $"POINT ({PELRITOUtils.Coordinates(this, false)})";
    }

    public class pelritoFeature
    {
        public enum pelritoFeatureType
        {
            PELRITO_POINT,
            PELRITO_LINE,
            PELRITO_POLYGON,
        }

        public string FOID { get; set; }
        public string CLASS { get; set; }
        public string stylingText { get; set; }
        public pelritoFeatureType featureType { get; set; }
        public string JSON { get; set; }
        public List<pelritoNode> nodeList { get; set; } = new List<pelritoNode>();
    }

    public static class PELRITOUtils
    {
        /// <summary>
        /// When includeZ is false the format string has only two placeholders, so z is passed in
        /// but never written.
        /// </summary>
        internal static string Coordinates(pelritoNode node, bool includeZ) => string.Format(CultureInfo.InvariantCulture, includeZ ? "{0} {1} {2}" : "{0} {1}", node.x, node.y, node.z);

        /// <summary>
        /// The nodes in order as a WKT LINESTRING, with heights when includeZ.
        /// </summary>
        public static string PTStoWKT(this List<pelritoNode> pts, bool includeZ) => $"LINESTRING{(includeZ ? " Z" : "")} ({string.Join(", ", pts.Select(p => Coordinates(p, includeZ)))})";

        /// <summary>
        /// The nodes as a WKT POLYGON whose ring is closed on its first node.
        /// </summary>
        public static string PTSToStandardPolygonWKT(this List<pelritoNode> pts)
        {
            var ring = pts.Select(p => Coordinates(p, false)).ToList();
            // Compares the formatted text of the first and last nodes rather than the doubles. For
            // example, nodes (0 0),(1 0),(1 1) get (0 0) appended, giving POLYGON ((0 0, 1 0, 1 1,
            // 0 0)). An already closed list is left unchanged, and an empty list gives POLYGON
            // (()).
            if (ring.Count > 0 && ring[0] != ring[ring.Count - 1])
                ring.Add(ring[0]);
            return $"POLYGON (({string.Join(", ", ring)}))";
        }
    }
}
