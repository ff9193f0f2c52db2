/*
 * Carries one receiver fix raised through ICatalyst.LocationEvent: position and height, horizontal
 * and vertical precision, dilution-of-precision values, heading and velocities, satellite count,
 * correction status and solution labels. Every property is a plain settable value with no
 * validation. Handlers therefore get whatever the implementation filled in, and default values
 * (zero, false or null) for anything it left unset.
 */
using System;

namespace SolvaLin.Event_Handlers_and_Event_Arguments
{
    /// <summary>
    /// Handlers receive the raising ICatalyst implementation as sender and the fix as e.
    /// </summary>
    public delegate void CatalystEventHandler(object sender, CatalystEventArgs e);

    public class CatalystEventArgs : EventArgs
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Height { get; set; }
        public double HorizontalPrecision { get; set; }
        public double VerticalPrecision { get; set; }
        public double CorrectionAge { get; set; }
        public bool DatumTransformationApplied { get; set; }
        public int Epoch { get; set; }
        public double GpsTime { get; set; }
        public double Hdop { get; set; }
        public double Pdop { get; set; }
        public double Vdop { get; set; }
        public double Heading { get; set; }
        public double HorizontalVelocity { get; set; }
        public double VerticalVelocity { get; set; }
        public int NumberSatellites { get; set; }
        public bool ReceivedCorrectionData { get; set; }
        public string ReferenceFrame { get; set; }
        public string Solution { get; set; }
        public int StaticEpochs { get; set; }
        public double ApcOffset { get; set; }
    }
}
