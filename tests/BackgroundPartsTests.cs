using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One run of the tracker (CyneRel) through the Manila stand-in on a log of 20 fixes moving
    /// north-east from 55.75 N 37.60 E (speed rising from 5 to 19 knots, altitude 150 to 169 m),
    /// then a fix standing still there, with no radar range stored. Its answers are read after
    /// 24 s; the registry and the track folder after it was switched off.
    /// </summary>
    public abstract class TrackerRun
    {
        public readonly string Home = Phone.TempFolder();
        public readonly string Tracks = Phone.TempFolder();
        public readonly string Outbox;
        public readonly Dictionary<string, string> During;
        public readonly Dictionary<string, string> After;
        public readonly Dictionary<string, string> BackLightAfter;

        /// <summary>
        /// Each subclass is an xUnit class fixture, so this whole run happens once and its results
        /// are shared by every test in its class.
        /// </summary>
        protected TrackerRun(string formatTrack, string radarBig, string smsNumber, string smsTime)
        {
            Outbox = Path.Combine(Home, "outbox.txt");
            string log = Path.Combine(Home, "moving.nmea");
            File.WriteAllText(log, MovingLog());
            PlaceCameras();
            // BatteryTimeout starts at 60 so the switch-off test can see it restored to that
            // value.
            Phone.WriteRegistry(Home, @"ControlPanel\BackLight", new Dictionary<string, string> { { "BatteryTimeout", "60" } });
            // Tracks is a fresh folder per run, so Assert.Single finds only this run's track file.
            Phone.WriteRegistry(Home, Phone.Manila, new Dictionary<string, string>
            {
                { "BL_GPS_AutoRecordTrack", "1" }, { "BL_GPS_FormatTrack", formatTrack }, { "BL_GPS_PathTrack", Tracks },
                { "BL_GPS_SatellitesBig", "1" }, { "BL_GPS_RadarBig", radarBig },
                { "BL_GPS_SynchroTime", "1" }, { "BL_GPS_SendSMSAuto", "1" }, { "BL_GPS_SendSMSTime", smsTime },
                { "BL_PROG_PARAM1000", smsNumber }, { "BL_GPS_SendSMSRecipient", "Anna" },
            });
            string[] asked = { "BL_GPS_LatStart", "BL_GPS_LatEnd", "BL_GPS_LonEnd", "BL_GPS_LatEndD", "BL_GPS_LonEndD",
                "BL_GPS_Speed", "BL_GPS_StatMaxSpeed", "BL_GPS_StatAverSpeed", "BL_GPS_Course", "BL_GPS_Azimut", "BL_GPS_Distancia",
                "BL_GPS_StatDistance", "BL_GPS_StatTimeMarshrut", "BL_GPS_Altimetr1", "BL_GPS_Altimetr2", "BL_GPS_Altimetr3",
                "BL_GPS_Satellites", "BL_GPS_PDOP", "BL_GPS_HDOP", "BL_GPS_SynchroTime", "BL_GPS_SpeedCams",
                "BL_GPS_SatellitesID_1", "BL_GPS_SatellitesID_3", "BL_GPS_SatellitesID_4", "BL_GPS_SatellitesAzimuth_1",
                "BL_GPS_SatellitesElevation_1", "BL_GPS_SatellitesCalculate_1", "BL_GPS_SatellitesPosX_1", "BL_GPS_SatellitesPosY_1",
                "BL_GPS_SpeedCam_Speed_1", "BL_GPS_SpeedCam_Speed_2", "BL_GPS_SpeedCam_Speed_3", "BL_GPS_SpeedCam_X_1", "BL_GPS_SpeedCam_Y_1" };
            List<object> script = new List<object> { 24 };
            script.AddRange(asked);
            During = Phone.RunPart("CyneRel.exe", "BL_GPS_On", Home,
                new Dictionary<string, string> { { "GPS_NMEA_LOG", log }, { "SMS_OUTBOX", Outbox } }, script.ToArray());
            After = Phone.ReadRegistry(Home, Phone.Manila);
            BackLightAfter = Phone.ReadRegistry(Home, @"ControlPanel\BackLight");
        }

        private static string MovingLog()
        {
            StringBuilder log = new StringBuilder();
            // i runs to 20: 21 fixes, the last at step 19's spot with speed 0, so the tracker ends
            // standing still.
            for (int i = 0; i <= 20; i++)
            {
                int step = Math.Min(i, 19);
                string time = "1000" + i.ToString("00") + ".00";
                string lat = Nmea(55.75 + step * 0.0001, 2) + ",N";
                string lon = Nmea(37.60 + step * 0.0001, 3) + ",E";
                // Speed is 5 + i knots, capped at 19, and 0 on the last fix.
                log.Append(Sentence("GPRMC," + time + ",A," + lat + "," + lon + "," + (i == 20 ? 0 : Math.Min(5 + i, 19)) + ".0,45.0,131226,,"));
                // GGA reports 3 satellites used and an altitude of 150 + step metres, so 169 at
                // the end.
                log.Append(Sentence("GPGGA," + time + "," + lat + "," + lon + ",1,03,1.2," + (150 + step) + ".0,M,0,M,,"));
                log.Append(Sentence("GPGSA,A,3,05,12,17,,,,,,,,,,2.4,1.2,2.0"));
                // The two GSV sentences list 4 + 1 = 5 satellites in view; GSA marks 5, 12 and 17
                // as used, hence "3/5".
                log.Append(Sentence("GPGSV,2,1,05,05,45,090,40,12,30,200,35,17,60,300,42,20,10,010,20"));
                log.Append(Sentence("GPGSV,2,2,05,25,05,150,15"));
            }
            return log.ToString();
        }

        /// <summary>
        /// Writes NMEA ddmm.mmmm: 55.7519 with width 2 gives "55" + 0.7519 × 60, that is
        /// "5545.1140"; width 3 pads longitude, as "03736.1140".
        /// </summary>
        private static string Nmea(double degrees, int width)
        {
            int whole = (int)degrees;
            return whole.ToString(new string('0', width)) + ((degrees - whole) * 60).ToString("00.0000", CultureInfo.InvariantCulture);
        }

        private static string Sentence(string body)
        {
            return "$" + body + "*" + body.Aggregate(0, (sum, c) => sum ^ c).ToString("X2") + "\r\n";
        }

        /// <summary>
        /// Two cameras beside the path and one about 100 km away.
        /// </summary>
        public static void PlaceCameras()
        {
            using (SqliteConnection db = new SqliteConnection("Data Source=/SC.sqlite;Version=3"))
            {
                db.Open();
                SqliteCommand command = db.CreateCommand();
                // The first two values are longitude then latitude; the fourth is the limit the
                // radar publishes (60 and 40).
                command.CommandText = "delete from speedcam; insert into speedcam values (37.6012, 55.7512, 1, 60, 1, 90), (37.6015, 55.7508, 2, 40, 0, 0), (38.5, 56.5, 1, 90, 1, 0)";
                command.ExecuteNonQuery();
            }
        }
    }

    public class GpxRun : TrackerRun
    {
        public GpxRun() : base("0", "1", "+70001112233", "5") { }
    }

    public class KmlRun : TrackerRun
    {
        public KmlRun() : base("1", "0", "", "") { }
    }

    public class TrackerGpxTests : IClassFixture<GpxRun>
    {
        private readonly GpxRun run;

        public TrackerGpxTests(GpxRun run)
        {
            this.run = run;
        }

        [Fact]
        public void Sms_labels_come_from_the_locale_file()
        {
            string message = File.ReadAllLines(run.Outbox)[0];
            Assert.Contains("Date - ", message);
            Assert.Contains(", Time - ", message);
            Assert.Contains(", Latitude - ", message);
            Assert.Contains(", Longitude - ", message);
            Assert.EndsWith(". Anna (sent automatically)", message);
        }

        [Fact]
        public void Each_tick_publishes_the_fix_and_the_route_statistics()
        {
            Dictionary<string, string> v = run.During;
            // 55.7519: 0.7519 × 60 = 45.114', and 0.114 × 60 = 6.84'' shows as 7''.
            Assert.Equal("55°45'7'' N", v["BL_GPS_LatEnd"]);
            Assert.Equal("37°36'7'' E", v["BL_GPS_LonEnd"]);
            Assert.Equal(55.7519, double.Parse(v["BL_GPS_LatEndD"], CultureInfo.InvariantCulture), 6);
            Assert.Equal(37.6019, double.Parse(v["BL_GPS_LonEndD"], CultureInfo.InvariantCulture), 6);
            Assert.Equal("55°45'0'' N", v["BL_GPS_LatStart"]);
            Assert.Equal("0", v["BL_GPS_Speed"]);
            Assert.Equal("36.9", v["BL_GPS_StatMaxSpeed"]);
            Assert.InRange(double.Parse(v["BL_GPS_StatAverSpeed"], CultureInfo.InvariantCulture), 9.8, 36.8);
            // Per step the fix moves 11.12 m north and 6.26 m east (0.0001° × cos 55.75°), so the
            // course is atan(6.26 / 11.12) ≈ 29°, not the 45.0 in RMC.
            Assert.Equal("29°", v["BL_GPS_Course"]);
            // The bearing back to the start: 29 + 180 = 209.
            Assert.StartsWith("209", v["BL_GPS_Azimut"]);
            double fromStart = double.Parse(v["BL_GPS_Distancia"].Replace("м.", ""), CultureInfo.InvariantCulture);
            double travelled = double.Parse(v["BL_GPS_StatDistance"].Replace("м.", ""), CultureInfo.InvariantCulture);
            // 19 steps of √(11.12² + 6.26²) ≈ 12.76 m give about 242 m.
            Assert.InRange(fromStart, 215, 260);
            Assert.InRange(travelled, fromStart - 1, fromStart + 1);
            Assert.Matches("^00:00:(19|20)$", v["BL_GPS_StatTimeMarshrut"]);
            Assert.Equal("169", v["BL_GPS_Altimetr1"]);
            Assert.Equal("169", v["BL_GPS_Altimetr2"]);
            Assert.InRange(int.Parse(v["BL_GPS_Altimetr3"]), 150, 152);
            Assert.Equal("3/5", v["BL_GPS_Satellites"]);
            Assert.Equal("2", v["BL_GPS_PDOP"]);
            Assert.Equal("1", v["BL_GPS_HDOP"]);
        }

        [Fact]
        public void Sky_plot_shows_the_satellites_used()
        {
            Dictionary<string, string> v = run.During;
            Assert.Equal("5", v["BL_GPS_SatellitesID_1"]);
            Assert.Equal("17", v["BL_GPS_SatellitesID_3"]);
            // Only three satellites are used, so the fourth slot reads 0.
            Assert.Equal("0", v["BL_GPS_SatellitesID_4"]);
            Assert.Equal("90", v["BL_GPS_SatellitesAzimuth_1"]);
            Assert.Equal("45", v["BL_GPS_SatellitesElevation_1"]);
            Assert.Equal("1", v["BL_GPS_SatellitesCalculate_1"]);
            // Satellite 5, due east at 45° elevation on a plot scaled to the highest one used (60°):
            // right of the centre (235, 180) by 45 * 146 / 65, less the icon's 16 px.
            Assert.Equal("320", v["BL_GPS_SatellitesPosX_1"]);
            // Due east gives no vertical offset: 180 less the 16 px icon is 164.
            Assert.Equal("164", v["BL_GPS_SatellitesPosY_1"]);
        }

        [Fact]
        public void Radar_shows_the_nearby_cameras_only()
        {
            Dictionary<string, string> v = run.During;
            Assert.Equal("2", v["BL_GPS_SpeedCams"]);
            Assert.Equal("60", v["BL_GPS_SpeedCam_Speed_1"]);
            Assert.Equal("40", v["BL_GPS_SpeedCam_Speed_2"]);
            Assert.Equal("0", v["BL_GPS_SpeedCam_Speed_3"]);
            // The first camera lies south-west of the fix: left of and below the centre (235, 235).
            Assert.InRange(int.Parse(v["BL_GPS_SpeedCam_X_1"]), 150, 234);
            Assert.InRange(int.Parse(v["BL_GPS_SpeedCam_Y_1"]), 150, 234);
        }

        [Fact]
        public void The_recorded_track_is_written_as_gpx_that_track_info_reads()
        {
            // One point from steps 15 to 18 is enough, so the check does not hang on how many
            // fixes were written before switch-off.
            string track = Assert.Single(Directory.GetFiles(run.Tracks, "BL_Y_*.gpx"));
            Assert.Matches("<trkpt lat=\"55\\.751[5-8]\" lon=\"37\\.601[5-8]\">\\s*<ele>16[5-8]</ele>", File.ReadAllText(track));
            using (QualeTra.MarshrutInfo info = new QualeTra.MarshrutInfo())
            {
                info.path = track;
                info.Show();
                Assert.NotEmpty(Phone.Field<System.Windows.Forms.ListView>(info, "lvMarshrut").Items);
            }
        }

        [Fact]
        public void Position_is_sent_by_sms_at_the_interval()
        {
            string[] messages = File.ReadAllLines(run.Outbox);
            Assert.InRange(messages.Length, 3, 5);
            Assert.StartsWith("+70001112233: ", messages[0]);
            Assert.Contains("Latitude - 55°45'", messages.Last());
        }

        [Fact]
        public void Clock_request_is_cleared()
        {
            Assert.Equal("0", run.During["BL_GPS_SynchroTime"]);
        }

        [Fact]
        public void Switch_off_restores_timeouts_and_publishes_no_data()
        {
            Assert.Equal("60", run.BackLightAfter["BatteryTimeout"]);
            Assert.Equal("--°--'--''", run.After["BL_GPS_LatEnd"]);
            Assert.Equal("--", run.After["BL_GPS_Speed"]);
            Assert.Equal("--/--", run.After["BL_GPS_Satellites"]);
            Assert.Equal("--", run.After["BL_GPS_SpeedCams"]);
            Assert.Equal("0", run.After["BL_GPS_RecordTrackOn"]);
            Assert.Equal("0", run.After["BL_GPS_On"]);
        }
    }

    public class TrackerKmlTests : IClassFixture<KmlRun>
    {
        private readonly KmlRun run;

        public TrackerKmlTests(KmlRun run)
        {
            this.run = run;
        }

        [Fact]
        public void Without_the_radar_only_the_count_is_published()
        {
            Assert.Equal("2", run.During["BL_GPS_SpeedCams"]);
            Assert.Equal("", run.During["BL_GPS_SpeedCam_Speed_1"]);
        }

        [Fact]
        public void Format_1_writes_the_track_as_kml()
        {
            string track = Assert.Single(Directory.GetFiles(run.Tracks, "BL_G_*.kml"));
            Assert.Matches("37\\.601[5-8],55\\.751[5-8],16[5-8]", File.ReadAllText(track));
        }

        [Fact]
        public void Nothing_is_sent_without_a_number_or_an_interval()
        {
            Assert.False(File.Exists(run.Outbox));
        }
    }

    public class TiltTests
    {
        [Fact]
        public void Publishes_the_tilt_while_on_and_resets_it_when_off()
        {
            string home = Phone.TempFolder();
            string tilt = Path.Combine(home, "tilt.txt");
            File.WriteAllText(tilt, "5 75");
            Phone.WriteRegistry(home, Phone.Manila, new Dictionary<string, string> { { "BL_GPS_Gorizont0", "90" } });
            Dictionary<string, string> during = Phone.RunPart("GarreDor.exe", "BL_GGorizont_On", home,
                new Dictionary<string, string> { { "GSENSOR_FILE", tilt } },
                2, "BL_GPS_GorizontX", "BL_GPS_GorizontY_Str", 1);
            Assert.Equal("5", during["BL_GPS_GorizontX"]);
            // The Y angle is shown against the stored BL_GPS_Gorizont0: 75 − 90 = −15.
            Assert.Equal("-15", during["BL_GPS_GorizontY_Str"]);
            Dictionary<string, string> after = Phone.ReadRegistry(home, Phone.Manila);
            Assert.Equal("0", after["BL_GPS_GorizontX"]);
            Assert.Equal("90", after["BL_GPS_GorizontY"]);
            Assert.Equal("--", after["BL_GPS_GorizontY_Str"]);
        }
    }
}
