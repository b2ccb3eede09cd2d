using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests
{
    public class WaypointTests
    {
        [Fact]
        public void Save_appends_the_shown_position_to_mypoints()
        {
            string tracks = Phone.TempFolder();
            string file = Path.Combine(tracks, "mypoints.wpt");
            // These writes go to this process's registry, which the forms read when they load.
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_PathTrack", tracks);
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_LatPrev", "55°45'5'' N");
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_LonPrev", "37°36'5'' E");
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_LatPrevD", "55.7515");
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_LonPrevD", "37.6015");
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_Altimetr2", "165");

            foreach (string name in new[] { "Home", "Work" })
            {
                // Each name gets a new form because Save disposes the one it belongs to.
                FentaDex.fGpsTracker_PositionSave form = new FentaDex.fGpsTracker_PositionSave();
                form.Show();
                Assert.Equal("55°45'5'' N", Phone.Field<TextBox>(form, "tbLatitude").Text);
                Assert.Equal("37°36'5'' E", Phone.Field<TextBox>(form, "tbLongitude").Text);
                Phone.Field<TextBox>(form, "tbNamePoint").Text = name;
                Phone.Click(form, "mSave_Click");
                Assert.True(form.IsDisposed);
            }

            XmlDocument points = new XmlDocument();
            points.Load(file);
            // The waypoints are GPX elements, in the namespace the file's root declares.
            const string gpx = "http://www.topografix.com/GPX/1/1";
            XmlNodeList wpts = points.GetElementsByTagName("wpt", gpx);
            Assert.Equal(2, wpts.Count);
            // The file takes the decimal ...D values, not the degree text the form shows.
            Assert.Equal("55.7515", wpts[0].Attributes["lat"].Value);
            Assert.Equal("37.6015", wpts[0].Attributes["lon"].Value);
            Assert.Equal("165", wpts[0]["ele", gpx].InnerText);
            Assert.Equal("Home", wpts[0]["name", gpx].InnerText);
            Assert.Equal("Work", wpts[1]["name", gpx].InnerText);
            // The time has whole seconds and no zone suffix.
            Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d$", wpts[1]["time", gpx].InnerText);

            // Exit must not touch the file, so its last write time stays the same.
            DateTime written = File.GetLastWriteTimeUtc(file);
            FentaDex.fGpsTracker_PositionSave exit = new FentaDex.fGpsTracker_PositionSave();
            exit.Show();
            Phone.Click(exit, "mExit_Click");
            Assert.True(exit.IsDisposed);
            Assert.Equal(written, File.GetLastWriteTimeUtc(file));
        }
    }

    public class SettingsTests : IDisposable
    {
        private readonly TorneNo.fGPSSettings form;
        private readonly string tracks = Phone.TempFolder();

        public SettingsTests()
        {
            Registry.SetValue(Phone.ManilaKey, "Locale", "en-us");
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_AutoRecordTrack", "0");
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_FormatTrack", "1");
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_PathTrack", tracks + "/");
            Registry.SetValue(Phone.ManilaKey, "BL_PROG_PARAM1000", "+70001112233");
            Registry.SetValue(Phone.ManilaKey, "BL_PROG_TXT1000", "Anna");
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_SendSMSTime", "60");
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_SendSMSAuto", "1");
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_MaxSpeed", "90");
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_SpeedCam_Distance", "700");
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_NameSkin", "white");
            form = new TorneNo.fGPSSettings();
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private T Control<T>(string name)
        {
            return Phone.Field<T>(form, name);
        }

        private void Tab(int index)
        {
            Control<TabControl>("tcSettings").SelectedIndex = index;
        }

        [Fact]
        public void Each_tab_shows_the_stored_values_and_apply_stores_the_tab_shown()
        {
            Assert.True(Control<RadioButton>("rbGPSLogHand").Checked);
            // BL_GPS_FormatTrack 1 shows as Google checked and Yandex unchecked.
            Assert.True(Control<CheckBox>("rbGPS_GoogleMaps").Checked);
            Assert.False(Control<CheckBox>("rbGPS_YandexMaps").Checked);
            Assert.Equal(tracks + "/", Control<TextBox>("tbPathTrack").Text);
            Control<RadioButton>("rbGPSLogAuto").Checked = true;
            // Setting Checked does not raise Click, so OnClick runs the box's click handling as a
            // tap would; the Google box must then turn off.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Control<CheckBox>("rbGPS_YandexMaps"), new object[] { EventArgs.Empty });
            Assert.False(Control<CheckBox>("rbGPS_GoogleMaps").Checked);
            Control<TextBox>("tbPathTrack").Text = "/elsewhere/";
            // Each Save stores what the tab shown at that moment holds, so every tab is saved and
            // checked in turn.
            Phone.Click(form, "mSave_Click");
            Assert.Equal("1", Registry.GetValue(Phone.ManilaKey, "BL_GPS_AutoRecordTrack", ""));
            Assert.Equal("0", Registry.GetValue(Phone.ManilaKey, "BL_GPS_FormatTrack", ""));
            Assert.Equal("/elsewhere/", Registry.GetValue(Phone.ManilaKey, "BL_GPS_PathTrack", ""));

            Tab(1);
            Assert.Equal("+70001112233", Control<Label>("lbSMSNumber").Text);
            Assert.Equal("60", Control<TextBox>("tbTimeOutSMS").Text);
            Assert.True(Control<RadioButton>("rbSMSAuto").Checked);
            Control<TextBox>("tbRecipients").Text = "Boris";
            Control<TextBox>("tbTimeOutSMS").Text = "30";
            Control<RadioButton>("rbSMSHand").Checked = true;
            Phone.Click(form, "mSave_Click");
            Assert.Equal("Boris", Registry.GetValue(Phone.ManilaKey, "BL_GPS_SendSMSRecipient", ""));
            Assert.Equal("30", Registry.GetValue(Phone.ManilaKey, "BL_GPS_SendSMSTime", ""));
            Assert.Equal("0", Registry.GetValue(Phone.ManilaKey, "BL_GPS_SendSMSAuto", ""));

            Tab(2);
            Assert.Equal("90", Control<TextBox>("tbMaxSpeed").Text);
            Assert.Equal("700", Control<TextBox>("tbDalnostSpeedCam").Text);
            Control<TextBox>("tbMaxSpeed").Text = "110";
            Control<TextBox>("tbDalnostSpeedCam").Text = "800";
            Phone.Click(form, "mSave_Click");
            Assert.Equal("110", Registry.GetValue(Phone.ManilaKey, "BL_GPS_MaxSpeed", ""));
            // The speed is also stored as the integer 110 next to its text.
            Assert.Equal(110, Registry.GetValue(Phone.ManilaKey, "BL_GPS_MaxSpeedD", 0));
            Assert.Equal("800", Registry.GetValue(Phone.ManilaKey, "BL_GPS_SpeedCam_Distance", ""));
            Assert.Equal("800", Control<TextBox>("tbDalnostSpeedCam").Text);

            Tab(3);
            Assert.True(Control<RadioButton>("rbSkinWhite").Checked);
            Control<RadioButton>("rbSkinBlack").Checked = true;
            Phone.Click(form, "mSave_Click");
            Assert.Equal("black", Registry.GetValue(Phone.ManilaKey, "BL_GPS_NameSkin", ""));
        }

        [Fact]
        public void A_max_speed_that_is_not_a_number_is_not_stored()
        {
            Tab(2);
            Control<TextBox>("tbMaxSpeed").Text = "fast";
            Control<TextBox>("tbDalnostSpeedCam").Text = "800";
            Phone.Click(form, "mSave_Click");
            // A speed that does not parse keeps the stored 90 and puts it back in the box, while
            // the distance on the same tab is still stored.
            Assert.Equal("90", Registry.GetValue(Phone.ManilaKey, "BL_GPS_MaxSpeed", ""));
            Assert.Equal("90", Control<TextBox>("tbMaxSpeed").Text);
            Assert.Equal("800", Registry.GetValue(Phone.ManilaKey, "BL_GPS_SpeedCam_Distance", ""));
        }

        [Fact]
        public void Language_apply_relabels_the_form_from_the_chosen_file()
        {
            // The locale index sits at a fixed path used by every test, so it is restored in the
            // finally block.
            string index = File.ReadAllText("/windows/311650cc_manila");
            try
            {
                File.WriteAllText("/windows/311650cc_manila", index.Replace("</body>", "<trans-unit id=\"XX-Test\" source=\"test_manila\" /></body>"));
                File.WriteAllText("/windows/test_manila", "<xliff><file><body><trans-unit id=\"fGPSSettings\"><source>Test settings</source></trans-unit></body></file></xliff>");
                Tab(4);
                ListBox locales = Control<ListBox>("lbFilesLocales");
                // Unit ids appear lowercased: "XX-Test" is listed as "xx-test".
                Assert.Equal(new[] { "en-us", "xx-test" }, locales.Items.Cast<string>());
                Assert.Equal("en-us", locales.SelectedItem);
                locales.SelectedItem = "xx-test";
                // The file is shown in the phone's form, with backslashes.
                Assert.Equal(@"\windows\test_manila", Control<Label>("lbLocaleFile").Text);
                Phone.Click(form, "mSave_Click");
                Assert.Equal("xx-test", Registry.GetValue(Phone.ManilaKey, "Locale", ""));
                Assert.Equal("Test settings", form.Text);
            }
            finally
            {
                File.WriteAllText("/windows/311650cc_manila", index);
                File.Delete("/windows/test_manila");
                // Later tests expect the en-us labels.
                Registry.SetValue(Phone.ManilaKey, "Locale", "en-us");
            }
        }

        [Fact]
        public void Folder_picker_browses_and_save_fills_the_field()
        {
            Directory.CreateDirectory(Path.Combine(tracks, "trips", "summer"));
            // The stored folder uses backslashes and a trailing one: /tmp/abc becomes \tmp\abc\.
            string typed = tracks.Replace('/', '\\') + "\\";
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_PathTrack", typed);
            string[] shown = null, inTrips = null;
            Action check = Phone.WhenShown<TorneNo.fPathTrack>(picker =>
            {
                ListView folders = Phone.Field<ListView>(picker, "LV_Folders");
                shown = folders.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                // Row 0 is "..", so this enters trips, goes back up, and enters trips again.
                foreach (int row in new[] { 1, 0, 1 })
                {
                    folders.Items[row].Selected = true;
                    Phone.Click(picker, "LV_Folders_ItemActivate");
                }
                inTrips = folders.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                Phone.Click(picker, "SaveArchiveMenu_Click");
            });
            Phone.Click(form, "pbSearch_Click");
            check();
            Assert.Equal(new[] { "..", "trips" }, shown);
            Assert.Equal(new[] { "..", "summer" }, inTrips);
            // The chosen subfolder is added with a forward slash after the typed text.
            Assert.Equal(typed + "trips/", Control<TextBox>("tbPathTrack").Text);
            Assert.Equal(typed + "trips/", Registry.GetValue(Phone.ManilaKey, "BL_GPS_PathTrack", ""));
        }

        [Fact]
        public void Cancel_leaves_the_folder_as_it_was()
        {
            Action check = Phone.WhenShown<TorneNo.fPathTrack>(picker => Phone.Click(picker, "ExitSaveArchiveMenu_Click"));
            Phone.Click(form, "pbSearch_Click");
            check();
            Assert.Equal(tracks + "/", Control<TextBox>("tbPathTrack").Text);
            Assert.Equal(tracks + "/", Registry.GetValue(Phone.ManilaKey, "BL_GPS_PathTrack", ""));
        }

        [Fact]
        public void Select_without_the_contact_picker_reloads_the_sms_tab()
        {
            Tab(1);
            // The registry changes after the form has loaded, so the labels can only match if
            // Select reads it again.
            Registry.SetValue(Phone.ManilaKey, "BL_PROG_PARAM1000", "+79990000000");
            Registry.SetValue(Phone.ManilaKey, "BL_PROG_TXT1000", "Vera");
            Phone.Click(form, "btnSelect_Click");
            Assert.Equal("+79990000000", Control<Label>("lbSMSNumber").Text);
            Assert.Equal("Vera", Control<Label>("lbSMSName").Text);
        }
    }

    public class TrackListTests : IDisposable
    {
        private readonly string tracks = Phone.TempFolder();
        private readonly QualeTra.fTracks form;

        public TrackListTests()
        {
            // b_route is written before a_route, so the list order comes from sorting. Its points
            // lie 30 s apart.
            File.WriteAllText(Path.Combine(tracks, "b_route.gpx"), Gpx(("55.7500", "37.6000", "2026-12-13T10:00:00", "150", "5.0", "45"), ("55.7510", "37.6010", "2026-12-13T10:00:30", "158.46", "10.0", "44.96"), ("55.7520", "37.6020", "2026-12-13T10:01:00", "160", "7.5", "45")));
            File.WriteAllText(Path.Combine(tracks, "a_route.gpx"), Gpx(("55.75", "37.60", "2026-12-13T09:00:00", "1", "1", "0")));
            // The kml copy keeps the gpx points and changes only the opening tags.
            File.WriteAllText(Path.Combine(tracks, "c_route.kml"), "<kml><trk><trkseg>" + Gpx(("55.75", "37.60", "2026-12-13T09:00:00", "1", "1", "0")).Split(new[] { "<trkseg>" }, 2, StringSplitOptions.None)[1]);
            // A file that is not a track must not be listed.
            File.WriteAllText(Path.Combine(tracks, "notes.txt"), "not a track");
            Registry.SetValue(Phone.ManilaKey, "BL_GPS_PathTrack", tracks);
            form = new QualeTra.fTracks();
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private static string Gpx(params (string lat, string lon, string time, string ele, string speed, string course)[] points)
        {
            return "<gpx><trk><trkseg>" + string.Concat(points.Select(p => "<trkpt lat=\"" + p.lat + "\" lon=\"" + p.lon + "\"><ele>" + p.ele + "</ele><time>" + p.time + "</time><speed>" + p.speed + "</speed><course>" + p.course + "</course></trkpt>")) + "</trkseg></trk></gpx>";
        }

        private ListView List()
        {
            return Phone.Field<ListView>(form, "LV_Tracks");
        }

        private void Select(string name)
        {
            List().Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
            Phone.Click(form, "LV_Tracks_SelectedIndexChanged");
        }

        [Fact]
        public void Lists_the_tracks_sorted_with_their_icons()
        {
            Assert.Equal(new[] { "a_route", "b_route", "c_route" }, List().Items.Cast<ListViewItem>().Select(i => i.Text));
            // Icon 0 marks gpx and icon 1 marks kml.
            Assert.Equal(new[] { 0, 0, 1 }, List().Items.Cast<ListViewItem>().Select(i => i.ImageIndex));
        }

        [Fact]
        public void Track_info_shows_each_point_and_the_totals()
        {
            string[][] rows = null;
            string[] totals = null;
            Action check = Phone.WhenShown<QualeTra.MarshrutInfo>(info =>
            {
                rows = Phone.Field<ListView>(info, "lvMarshrut").Items.Cast<ListViewItem>().Select(r => r.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray();
                totals = new[] { "lbRasstoyanie", "lbSpeedMax", "lbSpeedSr", "lbTime" }.Select(label => Phone.Field<Label>(info, label).Text).ToArray();
                Phone.Click(info, "mExit_Click");
            });
            Select("b_route");
            Phone.Click(form, "mTrackInfo_Click");
            check();

            Assert.Equal(3, rows.Length);
            // Row 2: 10 m/s shows as 36 km/h, 158.46 m as 158.5, course 44.96 as 45°, 55.751 as
            // 45'03.6'' rounded to 04, and 128 is the metres from point 1.
            Assert.Equal(new[] { "2", "13.12.2026", "10:00:30", "55°45'04'' N", "37°36'04'' E", "45°", "36", "158.5", "128" }, rows[1]);
            Assert.Equal("0", rows[0][8]);
            // Length is 128 + 128 m ≈ 0.26 km, and the average is the mean of the point speeds:
            // (18 + 36 + 27) / 3 = 27 km/h.
            Assert.Equal(new[] { "Length: 0.26 km", "Speed (max): 36 km/h", "Speed (average): 27 km/h", "Time: 00:01:00" }, totals);
        }

        [Fact]
        public void Menu_actions_before_any_selection_do_nothing()
        {
            foreach (string handler in new[] { "mTrackInfo_Click", "mOpenYandex_Click", "mOpenGoogle_Click" })
            {
                Phone.Click(form, handler);
            }
            Assert.False(form.IsDisposed);
            Assert.Empty(Application.OpenForms.OfType<QualeTra.MarshrutInfo>());
        }

        [Fact]
        public void Delete_asks_then_removes_the_track()
        {
            Select("a_route");
            Phone.Click(form, "mDelete_Click");
            Assert.False(File.Exists(Path.Combine(tracks, "a_route.gpx")));
            Assert.Equal(new[] { "b_route", "c_route" }, List().Items.Cast<ListViewItem>().Select(i => i.Text));
        }

        [Fact]
        public void Open_in_maps_closes_the_list_when_no_maps_program_is_installed()
        {
            Select("b_route");
            Phone.Click(form, "mOpenYandex_Click");
            // With no maps program found, opening closes the list.
            Assert.True(form.IsDisposed);

            QualeTra.fTracks google = new QualeTra.fTracks();
            google.Show();
            // Item 2 is c_route, the kml track.
            Phone.Field<ListView>(google, "LV_Tracks").Items[2].Selected = true;
            Phone.Click(google, "LV_Tracks_SelectedIndexChanged");
            Phone.Click(google, "mOpenGoogle_Click");
            Assert.True(google.IsDisposed);
        }

        [Fact]
        public void Maps_programs_on_the_storage_card_are_found_on_every_selection()
        {
            string card = Phone.TempFolder();
            foreach (string program in new[] { "yandexmaps/yandexmaps.exe", "GoogleMaps/GoogleMaps.exe" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(card, "Program Files", program)));
                File.WriteAllText(Path.Combine(card, "Program Files", program), "");
            }
            // The phone names the card's folder without its leading backslash.
            string cardFolder = card.TrimStart('/');
            const string cardKey = @"HKEY_LOCAL_MACHINE\System\StorageManager\Profiles\SDMemory";
            Registry.SetValue(cardKey, "Folder", cardFolder);
            try
            {
                // Two selections show that the card is looked up again on each one.
                Select("a_route");
                Select("b_route");
                Assert.Equal("\\" + cardFolder + @"\Program Files\yandexmaps\yandexmaps.exe", form.exebs);
                Assert.Equal("\\" + cardFolder + @"\Program Files\GoogleMaps\GoogleMaps.exe", form.googleexebs);
            }
            finally
            {
                // Later tests expect no storage card folder.
                Registry.SetValue(cardKey, "Folder", "");
            }
        }
    }

    public class SpeedCamImportTests : IDisposable
    {
        private readonly string folder = Phone.TempFolder();
        private readonly WeltaRel.MainSCC form;
        private int pickerIcons;

        public SpeedCamImportTests()
        {
            // The header names the file's columns; row 2 has a limit of 0.
            File.WriteAllText(Path.Combine(folder, "cams.txt"), "id,lon,lat,kind,limit,dir_type,dir\n1,37.61,55.76,1,60,1,90\n2,37.62,55.77,2,0,0,0\n3,37.63,55.78,1,40,0,180\n");
            TrackerRun.PlaceCameras();
            Action check = Phone.WhenShown<WeltaRel.fPathFileSpeedCam>(picker =>
            {
                ListView files = Phone.Field<ListView>(picker, "LV_Files");
                pickerIcons = Phone.Field<ImageList>(picker, "imageList1").Images.Count;
                string[] down = folder.Trim('/').Split('/');
                // For /tmp/xyz this opens tmp, goes back with "..", then opens tmp, xyz and
                // finally cams.txt.
                foreach (string name in new[] { down[0], ".." }.Concat(down).Concat(new[] { "cams.txt" }))
                {
                    // Only the wanted item may be selected when it is activated.
                    files.SelectedItems.Clear();
                    files.Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
                    Phone.Click(picker, "LV_Files_ItemActivate");
                }
            });
            // The handler is registered before the form exists, so the picker opened from pbSearch
            // is caught.
            form = new WeltaRel.MainSCC();
            form.Show();
            Phone.Click(form, "pbSearch_Click");
            check();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private void Attach(int baseField, int fileField)
        {
            ListView fields = Phone.Field<ListView>(form, "LV_FieldName");
            fields.SelectedItems.Clear();
            fields.Items[baseField].Selected = true;
            Phone.Click(form, "LV_FieldName_SelectedIndexChanged");
            // A negative fileField detaches the base field instead of attaching a column.
            if (fileField < 0)
            {
                Phone.Click(form, "pbDetachField_Click");
                return;
            }
            Phone.Field<ComboBox>(form, "cbFieldName").SelectedIndex = fileField;
            Phone.Click(form, "cbFieldName_SelectedValueChanged");
            Phone.Click(form, "pbAttacheField_Click");
        }

        private static string[] Cameras()
        {
            // The database sits at a fixed root path shared with the forms under test.
            using (SqliteConnection db = new SqliteConnection("Data Source=/SC.sqlite;Version=3"))
            {
                db.Open();
                SqliteCommand command = db.CreateCommand();
                command.CommandText = "select x, y, type, speed, dirtype, direction from speedcam order by rowid";
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    // Reads at most 100 rows, each as its six columns joined by spaces.
                    return Enumerable.Range(0, 100).TakeWhile(i => reader.Read()).Select(i => string.Join(" ", Enumerable.Range(0, 6).Select(c => reader.GetValue(c)))).ToArray();
                }
            }
        }

        [Fact]
        public void The_chosen_file_header_fills_the_field_list()
        {
            Assert.Equal(2, pickerIcons);
            Assert.EndsWith("/cams.txt", Phone.Field<TextBox>(form, "tbPathFileSpeedCam").Text);
            Assert.Equal(new[] { "id", "lon", "lat", "kind", "limit", "dir_type", "dir" }, Phone.Field<ComboBox>(form, "cbFieldName").Items.Cast<string>());
        }

        [Fact]
        public void Update_replaces_the_cameras_with_the_rows_that_have_a_speed()
        {
            // Column 0 (id) is skipped: x, y, type, speed, dirtype and direction take lon, lat,
            // kind, limit, dir_type and dir.
            int[] columns = { 1, 2, 3, 4, 5, 6 };
            for (int i = 0; i < 6; i++)
            {
                Attach(i, columns[i]);
            }
            // Row 3 (speed) shows the attached column's name in its second cell.
            Assert.Equal("limit", Phone.Field<ListView>(form, "LV_FieldName").Items[3].SubItems[1].Text);
            Phone.Click(form, "pbUpdateBase_Click");
            // Camera 2, with a limit of 0, is not imported.
            Assert.Equal(new[] { "37.61 55.76 1 60 1 90", "37.63 55.78 1 40 0 180" }, Cameras());
        }

        [Fact]
        public void With_a_field_detached_update_imports_nothing()
        {
            for (int i = 0; i < 6; i++)
            {
                Attach(i, i + 1);
            }
            Attach(5, -1);
            // A detached field keeps only its own name cell.
            Assert.Equal(1, Phone.Field<ListView>(form, "LV_FieldName").Items[5].SubItems.Count);
            Phone.Click(form, "pbUpdateBase_Click");
            // The count stays at the three cameras already stored, not the two the file would
            // give.
            Assert.Equal(3, Cameras().Length);
        }

        [Fact]
        public void A_row_that_cannot_be_imported_keeps_the_cameras_stored()
        {
            File.AppendAllText(Path.Combine(folder, "cams.txt"), "4,37.64,55.79,1,fast,0,0\n");
            for (int i = 0; i < 6; i++)
            {
                Attach(i, i + 1);
            }
            // "fast" in the limit column fails to parse, and the stored cameras must stay as they
            // were.
            Assert.Throws<FormatException>(() => Phone.Click(form, "pbUpdateBase_Click"));
            Assert.Equal(new[] { "37.6012 55.7512 1 60 1 90", "37.6015 55.7508 2 40 0 0", "38.5 56.5 1 90 1 0" }, Cameras());
        }

        [Fact]
        public void Without_a_database_at_load_update_imports_nothing()
        {
            // As at a fresh start, no connection is open before the form loads.
            typeof(WeltaRel.MainSCC).GetField("sqlite_conn", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // The database is moved away before Load and always moved back for the tests that
            // follow.
            File.Move("/SC.sqlite", "/SC.sqlite.away");
            try
            {
                Phone.Click(form, "MainSCC_Load");
                for (int i = 0; i < 6; i++)
                {
                    Attach(i, i + 1);
                }
                Phone.Click(form, "pbUpdateBase_Click");
                // Update must not create a new database file.
                Assert.False(File.Exists("/SC.sqlite"));
            }
            finally
            {
                File.Move("/SC.sqlite.away", "/SC.sqlite");
            }
        }
    }

    public class RuleTests
    {
        /// <summary>
        /// Loaded by name from the CyneRel assembly and called through reflection.
        /// </summary>
        private static readonly Type Tracker = Type.GetType("CyneRel.Program, CyneRel");

        private static double Tracker_(string name, params object[] arguments)
        {
            return (double)Phone.CallStatic(Tracker, name, arguments);
        }

        [Fact]
        public void Distance_on_the_sphere_and_its_range_check()
        {
            // One degree of latitude on a sphere of radius 6378137 m is 6378137 · π / 180 ≈
            // 111319.49 m; latitude 91 is out of range and gives -1.
            Assert.Equal(111319.5, Tracker_("DistPointM_Ball_WGS84", 55.0, 37.0, 56.0, 37.0), 1);
            Assert.Equal(-1.0, Tracker_("DistPointM_Ball_WGS84", 91.0, 37.0, 56.0, 37.0));
            Assert.Equal(111319.5, QualeTra.MarshrutInfo.DistPointM_Ball_WGS84(55.0, 37.0, 56.0, 37.0), 1);
        }

        [Fact]
        public void Azimuth_is_kept_within_a_full_turn()
        {
            // West comes out as 270, not -90; longitude 181 gives -1.
            Assert.Equal(90.0, Tracker_("AzPoint_Ball", 0.0, 10.0, 0.0, 11.0), 6);
            Assert.Equal(270.0, Tracker_("AzPoint_Ball", 0.0, 11.0, 0.0, 10.0), 6);
            Assert.Equal(-1.0, Tracker_("AzPoint_Ball", 0.0, 181.0, 0.0, 10.0));
        }

        [Fact]
        public void Destination_point_lies_at_the_given_distance_and_bearing()
        {
            // The latitude call takes azimuth, distance and start latitude; the longitude call
            // also needs the start latitude after the start longitude.
            double lat = Tracker_("LatPointM_Ball_WGS84", 135.0, 500.0, 55.75);
            double lon = Tracker_("LongPointM_Ball_WGS84", 135.0, 500.0, 37.6, 55.75);
            Assert.Equal(500.0, Tracker_("DistPointM_Ball_WGS84", 55.75, 37.6, lat, lon), 3);
            Assert.Equal(135.0, Tracker_("AzPoint_Ball", 55.75, 37.6, lat, lon), 1);
            // 222638.98 m is 2° along the equator, so starting from 179 it wraps past 180 to -179.
            Assert.Equal(-179.0, Tracker_("LongPointM_Ball_WGS84", 90.0, 222638.98, 179.0, 0.0), 3);
        }

        [Fact]
        public void Degrees_minutes_seconds_text()
        {
            // 55.7515 is 55°45'05.4'', shown with two-digit seconds; the second argument picks N/S
            // (0) or E/W (1), and a negative value gives S.
            Assert.Equal("55°45'05'' N", QualeTra.MarshrutInfo.GeoToStr(55.7515, 0));
            Assert.Equal("07°30'00'' E", QualeTra.MarshrutInfo.GeoToStr(7.5, 1));
            Assert.Equal("33°30'00'' S", QualeTra.MarshrutInfo.GeoToStr(-33.5, 0));
        }
    }
}
