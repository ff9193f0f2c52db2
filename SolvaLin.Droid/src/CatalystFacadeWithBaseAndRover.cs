using CatalystFacade.Droid;
using CatalystFacade;
using Trimble.Ssi.Interfaces.Gnss.Rtk;
using System.Linq;
using Android.Content;
using Trimble.Ssi.Interfaces.Gnss;
using SolvaLin.PELRITOLibrary;
using Trimble.Ssi;
using System;

namespace SolvaLin.Droid
{
    /// <summary>
    /// Class that extends CatalystFacade to be able to start the internal
    /// radio base/rover modes
    /// </summary>
    public class CatalystFacadeWithBaseAndRover : CatalystFacade.Droid.CatalystFacade
    {
        /// <summary>
        /// Frequency in MHz that both base and rover look for. A scanned channel is used only if
        /// its Frequency equals this value exactly.
        /// </summary>
        const double BASE_CHANNEL_FREQ = 458.525;

        /// <summary>
        /// Adds internal radio base and rover start methods to the facade. Both return a status
        /// code plus a message for the user.
        /// </summary>
        public CatalystFacadeWithBaseAndRover(string appGuid, Context context)
            : base(appGuid, context) { }

        /// <summary>
        /// Start a radio base using the internal r12 radio
        /// </summary>
        /// <param name="lat">Degrees</param>
        /// <param name="lng">Degrees</param>
        /// <param name="height">Height (meters)</param>
        /// <returns></returns>
        public (DriverReturnCode, string) StartInternalRadioBaseSurvey(double lat, double lng, double height,
            TargetReferenceFrame targetReferenceFrame = TargetReferenceFrame.TRF_ETRF2000) 
        {
            // Nothing is configured unless a receiver is connected. The message is empty in that
            // case.
            if (!IsSensorConnected())
            {
                return (DriverReturnCode.SENSOR_NOT_CONNECTED, "");
            }

            var surveyInterface = _sensor.GetInterface<ISsiRtkSurvey>();
            var status = DriverReturnCode.CAT_OK;

            //Create link and correction data source to internal radio
            var linkInternalRadio = (ILinkParameterInternalRadioSettings) surveyInterface.CreateLinkParameter(LinkParameterType.InternalRadio);
            var channelCollection = linkInternalRadio.ScanForChannels();
            // FirstOrDefault gives null when no scanned channel matches, and that case is handled
            // below.
            var channel = channelCollection.Where(x => x.Frequency == BASE_CHANNEL_FREQ).FirstOrDefault();

            //Exit if 458.525MHz is not available. This should never happen as the base runs continuously on this channel. R12 models
            //that aren't configured for RTX will show out-of-frequency range
            if (channel == null)
            {
                return (DriverReturnCode.CAT_LIVEDATA_OPTION_MISSING, $"Error: {BASE_CHANNEL_FREQ}MHz not available");
            }

            // The link carries the channel Id, not the frequency, so the scanned channel must be
            // found first.
            linkInternalRadio.ChannelId = channel.Id;

            var corrDataSourceRadio = (ICorrectionDataSourceRadioBaseSettings) surveyInterface.CreateCorrectionDataSource(CorrectionDataSourceType.RadioBase);

            // Input is in degrees and the converter expects radians.
            double latRads = PELRITOMaths.asRads(lat);
            double longRads = PELRITOMaths.asRads(lng);
            //Coordinates in radians
            corrDataSourceRadio.Coordinates = new Coordinates(longRads, latRads, height);

            //StationId/Index means the same thing
            corrDataSourceRadio.StationIndex = 1;

            //R12 Radio communications use the old format
            corrDataSourceRadio.DataFormat = CorrectionDataFormat.CmrPlus;

            ResetParameter();

            //Start the base
            status = StartSurvey(surveyInterface, linkInternalRadio, corrDataSourceRadio, targetReferenceFrame, "StartRTXBase");

            // A position of exactly 0, 0, 0 is read as not yet set. The base is still started and
            // only the message changes.
            string message = lat == 0 && lng == 0 && height == 0 ? "Base position still needs to be configured" : 
                $"Current R12 successfully set as base using {channel.Frequency}MHz";

            return (status, message);
        }

        /// <summary>
        /// Start a rover using the internal R12 Radio link
        /// </summary>
        /// <returns></returns>
        public (DriverReturnCode, string) StartInternalRadioRoverSurvey(TargetReferenceFrame targetReferenceFrame =
            TargetReferenceFrame.TRF_ETRF2000) 
        {
            // Same connection guard as the base. The rover must be set to the same channel and
            // format as the base.
            if (!IsSensorConnected())
            {
                return (DriverReturnCode.SENSOR_NOT_CONNECTED, "");
            }

            var surveyInterface = _sensor.GetInterface<ISsiRtkSurvey>();
            var status = DriverReturnCode.CAT_OK;

            var corrDataSourceRadio = surveyInterface.CreateCorrectionDataSource(CorrectionDataSourceType.RadioRover);

            //Create link and correction data source to internal radio
            var linkInternalRadio = (ILinkParameterInternalRadioSettings)surveyInterface.CreateLinkParameter(LinkParameterType.InternalRadio);
            var channelCollection = linkInternalRadio.ScanForChannels();
            // The rover scans for the same channel as the base. Both sides must agree on the
            // frequency or no corrections arrive.
            var channel = channelCollection.Where(x => x.Frequency == BASE_CHANNEL_FREQ).FirstOrDefault();

            //Exit if 458.525MHz is not available. This should never happen as the base runs continuously on this channel. R12 models
            //that aren't configured for RTX will show out-of-frequency range
            if (channel == null)
            {
                return (DriverReturnCode.CAT_LIVEDATA_OPTION_MISSING, $"Error: {BASE_CHANNEL_FREQ}MHz not available");
            }

            linkInternalRadio.ChannelId = channel.Id;

            //Set the rover correction source
            var corrDataSourceRadioRover = (ICorrectionDataSourceRadioRoverSettings)surveyInterface.CreateCorrectionDataSource(CorrectionDataSourceType.RadioRover);
            

            //This is the station index defined on the base. K-Mobile only works with a single base and rover,
            //so default this to 1
            corrDataSourceRadioRover.BaseStationIndex = 1;
            // Must match the CmrPlus format the base sends.
            corrDataSourceRadioRover.DataFormat = CorrectionDataFormat.CmrPlus;

            ResetParameter();

            //Start the rover
            status = StartSurvey(surveyInterface, linkInternalRadio, corrDataSourceRadioRover, targetReferenceFrame, "StartRTXRover");

            // The message reports success even when StartSurvey returned an error. Callers should
            // check the status code.
            return (status, $"Rover successfully configured for internal radio using {channel.Frequency}MHz");
        }
    }
}
