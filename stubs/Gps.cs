// Stand-in for BL_GPS_Location, the phone's GPS receiver and its driver: a device that cannot be
// had here. Open() starts a thread that replays the NMEA 0183 log named by GPS_NMEA_LOG, one fix a
// second. Each fix begins with an RMC sentence (time, position, speed in knots); GGA adds the
// sea-level altitude and the satellites used, GSA the ids used with PDOP and HDOP, GSV the
// satellites in view. A value is valid only when the log gave it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace BL_GPS_Location
{
    public enum GpsServiceState
    {
        Off,
        On
    }

    public class GpsDeviceState
    {
        public string FriendlyName { get; internal set; }
        public GpsServiceState ServiceState { get; internal set; }
        public GpsServiceState DeviceState { get; internal set; }
    }

    public class Satellite
    {
        public int Id { get; internal set; }
        public int Elevation { get; internal set; }
        public int Azimuth { get; internal set; }
        public int SignalStrength { get; internal set; }
    }

    public class DegreesMinutesSeconds
    {
        public DegreesMinutesSeconds(double decimalDegrees)
        {
            IsPositive = decimalDegrees >= 0;
            double value = Math.Abs(decimalDegrees);
            Degrees = (int)value;
            Minutes = (int)((value - Degrees) * 60);
            Seconds = (value - Degrees - Minutes / 60.0) * 3600;
        }

        public bool IsPositive { get; private set; }
        public int Degrees { get; private set; }
        public int Minutes { get; private set; }
        public double Seconds { get; private set; }
    }

    public class GpsPosition
    {
        internal List<Satellite> inView = new List<Satellite>();
        internal List<int> idsInSolution = new List<int>();

        public DateTime Time { get; internal set; }
        public bool TimeValid { get; internal set; }
        public double Latitude { get; internal set; }
        public double Longitude { get; internal set; }
        public float Speed { get; internal set; }
        public bool SpeedValid { get; internal set; }
        public float SeaLevelAltitude { get; internal set; }
        public int SatelliteCount { get; internal set; }
        public bool SatelliteCountValid { get; internal set; }
        public float PositionDilutionOfPrecision { get; internal set; }
        public float HorizontalDilutionOfPrecision { get; internal set; }
        public bool SatellitesInSolutionValid { get; internal set; }
        public bool SatellitesInViewValid { get; internal set; }

        public DegreesMinutesSeconds LatitudeInDegreesMinutesSeconds
        {
            get { return new DegreesMinutesSeconds(Latitude); }
        }

        public DegreesMinutesSeconds LongitudeInDegreesMinutesSeconds
        {
            get { return new DegreesMinutesSeconds(Longitude); }
        }

        public int SatellitesInViewCount
        {
            get { return inView.Count; }
        }

        public Satellite[] GetSatellitesInView()
        {
            return inView.ToArray();
        }

        /// <summary>
        /// The satellites in view whose ids the GSA sentence lists as used.
        /// </summary>
        public Satellite[] GetSatellitesInSolution()
        {
            return inView.FindAll(s => idsInSolution.Contains(s.Id)).ToArray();
        }
    }

    public class LocationChangedEventArgs : EventArgs
    {
        public LocationChangedEventArgs(GpsPosition position)
        {
            Position = position;
        }

        public GpsPosition Position { get; private set; }
    }

    public class DeviceStateChangedEventArgs : EventArgs
    {
        public DeviceStateChangedEventArgs(GpsDeviceState deviceState)
        {
            DeviceState = deviceState;
        }

        public GpsDeviceState DeviceState { get; private set; }
    }

    public delegate void LocationChangedEventHandler(object sender, LocationChangedEventArgs args);

    public delegate void DeviceStateChangedEventHandler(object sender, DeviceStateChangedEventArgs args);

    public class Gps
    {
        private Thread replay;
        private volatile bool opened;

        public event LocationChangedEventHandler LocationChanged;
        public event DeviceStateChangedEventHandler DeviceStateChanged;

        public bool Opened
        {
            get { return opened; }
        }

        public void Open()
        {
            opened = true;
            replay = new Thread(Replay);
            replay.IsBackground = true;
            replay.Start();
        }

        public void Close()
        {
            opened = false;
        }

        private void Replay()
        {
            string log = Environment.GetEnvironmentVariable("GPS_NMEA_LOG");
            GpsPosition position = null;
            bool announced = false;
            foreach (string line in (string.IsNullOrEmpty(log) ? new string[0] : File.ReadAllLines(log)))
            {
                int star = line.IndexOf('*');
                string[] f = (star < 0 ? line : line.Substring(0, star)).Trim().Split(',');
                if (f[0].Length != 6 || f[0][0] != '$')
                {
                    continue;
                }
                string sentence = f[0].Substring(3);
                if (sentence == "RMC")
                {
                    if (position != null && !Deliver(position, ref announced))
                    {
                        return;
                    }
                    position = new GpsPosition();
                    if (f[2] == "A")
                    {
                        position.Time = DateTime.ParseExact(f[9] + f[1].Substring(0, 6), "ddMMyyHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                        position.TimeValid = true;
                        position.Latitude = Coordinate(f[3], f[4]);
                        position.Longitude = Coordinate(f[5], f[6]);
                        position.Speed = Number(f[7]);
                        position.SpeedValid = f[7].Length > 0;
                    }
                }
                else if (position == null)
                {
                    continue;
                }
                else if (sentence == "GGA" && f[7].Length > 0)
                {
                    position.SatelliteCount = (int)Number(f[7]);
                    position.SatelliteCountValid = true;
                    position.SeaLevelAltitude = Number(f[9]);
                }
                else if (sentence == "GSA")
                {
                    for (int i = 3; i < 15; i++)
                    {
                        if (f[i].Length > 0)
                        {
                            position.idsInSolution.Add((int)Number(f[i]));
                        }
                    }
                    position.SatellitesInSolutionValid = true;
                    position.PositionDilutionOfPrecision = Number(f[15]);
                    position.HorizontalDilutionOfPrecision = Number(f[16]);
                }
                else if (sentence == "GSV")
                {
                    for (int i = 4; i + 3 < f.Length; i += 4)
                    {
                        Satellite satellite = new Satellite();
                        satellite.Id = (int)Number(f[i]);
                        satellite.Elevation = (int)Number(f[i + 1]);
                        satellite.Azimuth = (int)Number(f[i + 2]);
                        satellite.SignalStrength = (int)Number(f[i + 3]);
                        position.inView.Add(satellite);
                    }
                    position.SatellitesInViewValid = true;
                }
            }
            if (position != null)
            {
                Deliver(position, ref announced);
            }
        }

        /// <summary>
        /// Waits a second, then hands the fix on; false once the receiver has been closed.
        /// </summary>
        private bool Deliver(GpsPosition position, ref bool announced)
        {
            Thread.Sleep(1000);
            if (!opened)
            {
                return false;
            }
            if (!announced && DeviceStateChanged != null)
            {
                GpsDeviceState state = new GpsDeviceState();
                state.FriendlyName = "NMEA log";
                state.ServiceState = GpsServiceState.On;
                state.DeviceState = GpsServiceState.On;
                DeviceStateChanged(this, new DeviceStateChangedEventArgs(state));
                announced = true;
            }
            if (LocationChanged != null)
            {
                LocationChanged(this, new LocationChangedEventArgs(position));
            }
            return true;
        }

        private static float Number(string text)
        {
            return text.Length == 0 ? 0 : float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// NMEA gives ddmm.mmmm (dddmm.mmmm for longitude) and a hemisphere letter.
        /// </summary>
        private static double Coordinate(string value, string hemisphere)
        {
            double raw = double.Parse(value, CultureInfo.InvariantCulture);
            double degrees = Math.Floor(raw / 100) + (raw % 100) / 60;
            return (hemisphere == "S" || hemisphere == "W") ? -degrees : degrees;
        }
    }
}
