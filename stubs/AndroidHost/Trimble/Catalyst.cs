// Stand-in for Trimble's Catalyst SDK (CatalystFacade, Trimble.Ssi) and the GNSS receiver it drives: the receiver in range,
// the channels it scans and the positions it reports are what the test or try sets; the subscription check always refuses,
// so every survey is refused too.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using AndroidHost;
using CatalystFacade;
using Trimble.Ssi;
using Trimble.Ssi.Interfaces.Gnss;
using Trimble.Ssi.Interfaces.Gnss.Rtk;

namespace CatalystFacade
{
    public enum DriverReturnCode
    {
        CAT_OK,
        SENSOR_NOT_FOUND,
        SENSOR_NOT_CONNECTED,
        CAT_SURVEY_NOT_RUNNING,
        CAT_SUBSCRIPTION_NOT_VALID,
        CAT_LIVEDATA_OPTION_MISSING,
    }

    public class PositionUpdateArgs : EventArgs
    {
        public double Latitude, Longitude, Height, HorizontalPrecision, VerticalPrecision, CorrectionAge, GpsTime, Hdop, Pdop, Vdop, Heading, HorizontalVelocity, VerticalVelocity;
        public int Epoch, NumberSatellites, StaticEpochs;
        public bool DatumTransformationApplied, ReceivedCorrectionData;
        public TargetReferenceFrame ReferenceFrame;
        public Trimble.Ssi.Gnss.SolutionType Solution;
    }
}

namespace CatalystFacade.Droid
{
    public class CatalystFacade
    {
        protected Sensor _sensor = new Sensor();
        bool subscriptionLoaded;

        public CatalystFacade(string appGuid, Context context)
        {
        }

        public event EventHandler<PositionUpdateArgs> PositionUpdate;

        internal void OnPosition(PositionUpdateArgs position) => PositionUpdate?.Invoke(this, position);

        /// <summary>
        /// Trimble's licence server: it refuses every subscription.
        /// </summary>
        public DriverReturnCode LoadSubscription(string tid)
        {
            Host.Record($"catalyst subscription {tid} refused");
            subscriptionLoaded = false;
            return DriverReturnCode.CAT_SUBSCRIPTION_NOT_VALID;
        }

        public DriverReturnCode Connect(string bluetoothDevice)
        {
            if (bluetoothDevice == null || bluetoothDevice != Receiver.Name)
                return DriverReturnCode.SENSOR_NOT_FOUND;
            Receiver.Connected = this;
            return DriverReturnCode.CAT_OK;
        }

        public bool IsSensorConnected() => Receiver.Connected == this;

        public DriverReturnCode Disconnect()
        {
            if (!IsSensorConnected())
                return DriverReturnCode.SENSOR_NOT_CONNECTED;
            Receiver.Connected = null;
            Receiver.Survey = null;
            return DriverReturnCode.CAT_OK;
        }

        public double GetApcOffset() => Receiver.ApcOffset;

        public void ResetParameter() => Receiver.Survey = null;

        public DriverReturnCode StartRtxSurvey() => Start("RTX");

        public DriverReturnCode StartVrsSurvey(string server, int port, string username, string password, string mountPoint) => Start($"VRS {username}@{server}:{port}/{mountPoint}");

        public DriverReturnCode StartSurvey(ISsiRtkSurvey survey, ILinkParameter link, ICorrectionDataSource source, TargetReferenceFrame frame, string name) => Start($"{name}: {link}, {source}, {frame}");

        public DriverReturnCode StopSurvey()
        {
            if (!IsSensorConnected() || Receiver.Survey == null)
                return DriverReturnCode.CAT_SURVEY_NOT_RUNNING;
            Receiver.Survey = null;
            return DriverReturnCode.CAT_OK;
        }

        DriverReturnCode Start(string survey)
        {
            if (!IsSensorConnected())
                return DriverReturnCode.SENSOR_NOT_CONNECTED;
            Host.Record($"catalyst survey {survey}");
            if (!subscriptionLoaded)
                return DriverReturnCode.CAT_SUBSCRIPTION_NOT_VALID;
            Receiver.Survey = survey;
            return DriverReturnCode.CAT_OK;
        }
    }
}

namespace Trimble.Ssi
{
    /// <summary>
    /// The receiver in range of the device: tests and tries set its name, channels and antenna offset, and have it report positions.
    /// </summary>
    public static class Receiver
    {
        public static string Name;
        public static double ApcOffset;
        public static readonly List<RadioChannel> Channels = new List<RadioChannel>();
        internal static CatalystFacade.Droid.CatalystFacade Connected;
        internal static string Survey;

        /// <summary>
        /// A position the receiver works out; it reaches the connected app while a survey runs.
        /// </summary>
        public static void Report(PositionUpdateArgs position)
        {
            if (Survey != null)
                Connected?.OnPosition(position);
        }
    }

    public class Sensor : ISsiRtkSurvey
    {
        public T GetInterface<T>() where T : class => this as T;

        public ILinkParameter CreateLinkParameter(LinkParameterType type) => new InternalRadioLink();

        public ICorrectionDataSource CreateCorrectionDataSource(CorrectionDataSourceType type) =>
            type == CorrectionDataSourceType.RadioBase ? new RadioBaseSource() : new RadioRoverSource();
    }

    record InternalRadioLink : ILinkParameterInternalRadioSettings
    {
        public int ChannelId { get; set; }

        public IEnumerable<RadioChannel> ScanForChannels() => Receiver.Channels.ToList();
    }

    record RadioBaseSource : ICorrectionDataSourceRadioBaseSettings
    {
        public Coordinates Coordinates { get; set; }
        public int StationIndex { get; set; }
        public CorrectionDataFormat DataFormat { get; set; }
    }

    record RadioRoverSource : ICorrectionDataSourceRadioRoverSettings
    {
        public int BaseStationIndex { get; set; }
        public CorrectionDataFormat DataFormat { get; set; }
    }
}

namespace Trimble.Ssi.Gnss
{
    public enum SolutionType
    {
        Autonomous,
        RtkFloat,
        RtkFixed,
        Rtx,
    }
}

namespace Trimble.Ssi.Interfaces.Gnss
{
    public enum TargetReferenceFrame
    {
        TRF_ETRF2000,
    }

    public enum CorrectionDataFormat
    {
        CmrPlus,
    }

    /// <summary>
    /// A position in radians (longitude, latitude) and metres.
    /// </summary>
    public record Coordinates(double Longitude, double Latitude, double Height);
}

namespace Trimble.Ssi.Interfaces.Gnss.Rtk
{
    public enum LinkParameterType
    {
        InternalRadio,
    }

    public enum CorrectionDataSourceType
    {
        RadioBase,
        RadioRover,
    }

    public record RadioChannel(int Id, double Frequency);

    public interface ISsiRtkSurvey
    {
        ILinkParameter CreateLinkParameter(LinkParameterType type);
        ICorrectionDataSource CreateCorrectionDataSource(CorrectionDataSourceType type);
    }

    public interface ILinkParameter
    {
    }

    public interface ICorrectionDataSource
    {
    }

    public interface ILinkParameterInternalRadioSettings : ILinkParameter
    {
        int ChannelId { get; set; }
        IEnumerable<RadioChannel> ScanForChannels();
    }

    public interface ICorrectionDataSourceRadioBaseSettings : ICorrectionDataSource
    {
        Coordinates Coordinates { get; set; }
        int StationIndex { get; set; }
        CorrectionDataFormat DataFormat { get; set; }
    }

    public interface ICorrectionDataSourceRadioRoverSettings : ICorrectionDataSource
    {
        int BaseStationIndex { get; set; }
        CorrectionDataFormat DataFormat { get; set; }
    }
}
