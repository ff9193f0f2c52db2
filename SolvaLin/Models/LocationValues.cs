/*
 * Plain position record returned by ICatalyst.GetCatalystLocation and sent through
 * IARAppCommunicator.SendLocationData. It holds latitude/longitude and easting/northing side by
 * side, and nothing here keeps them consistent.
 */
using System;

namespace SolvaLin.Models
{
    public class LocationValues
    {
        public double Accuracy { get; set; }
        public double Altitude { get; set; }
        public double Easting { get; set; }
        public double Northing { get; set; }
        public double Heading { get; set; }
        public Guid Guid { get; set; }
        public double Lat { get; set; }
        public double Long { get; set; }
        public double Speed { get; set; }
    }
}
