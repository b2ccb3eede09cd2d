/*
 * Lets the user name the last known position and append it as a waypoint to a GPX file. On load,
 * the form finds the data folder from a registry value or creates a default folder. It then
 * relabels its controls from an XML language file chosen by the registry locale and shows the
 * stored latitude and longitude display strings. Save finds the same folder, creates mypoints.wpt
 * with an empty gpx root if it is missing, then appends one wpt element built from stored
 * coordinates, elevation, the typed name and the current time. After saving, it closes the form.
 * Every registry read and write goes through one key path.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using System.IO;
using System.Text;
using Microsoft.WindowsCE.Forms;

namespace FentaDex
{
    public partial class fGpsTracker_PositionSave : Form
    {
        public string SPath = "";
        const string HKCU_Root = "HKEY_CURRENT_USER";
        const string keyHTC = @"Software\HTC\Manila";
        /// <summary>
        /// Full key path including the hive name, which the static Registry.GetValue and SetValue
        /// need in order to pick the root; all registry calls in this form use this constant.
        /// </summary>
        const string keyLocalDC = @"HKEY_CURRENT_USER\Software\HTC\Manila";
        public string exePath = "";
        public string exebs = "";
        public string path = "";  //Путь к папке с данными
        public string localepath = "";
        public string locale = "";
        public string FileName = "";  //Путь к файлу с данными
        public string bs = "";
        /// <summary>
        /// Accumulates the text of a new GPX file with an XML declaration and an empty gpx root; it
        /// is only filled when mypoints.wpt does not exist yet.
        /// </summary>
        public string StringMarshrut = "";

        /// <summary>
        /// Zero-padded date and time parts of the moment Save is pressed, filled in mSave_Click and
        /// joined into the waypoint's time element.
        /// </summary>
        public string Den = "";
        public string Mesyac = "";
        public string God = "";
        public string Chasy = "";
        public string Minuty = "";
        public string Secundy = "";

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="fGpsTracker_PositionSave"/>.
        /// </summary>
        public fGpsTracker_PositionSave()
        {
            InitializeComponent();
        }

        private void tbTimeGPS_GotFocus(object sender, EventArgs e)
        {

        }

        private void tbTimeGPS_LostFocus(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs once when the form is shown, in this order: resolve the data folder, apply the
        /// language texts, then fill the two read-only coordinate boxes.
        /// </summary>
        private void fGpsTracker_PositionSave_Load(object sender, EventArgs e)
        {
            string set_path = "";
            string datapath = "";
            try
            {
                // GetValue returns null when the key itself is missing, so ToString throws; the
                // empty catch then leaves datapath empty and the default folder is used.
                datapath = Registry.GetValue(keyLocalDC, "BL_GPS_PathTrack", "").ToString();
            }
            catch
            {

            }
            // A blank or whitespace-only value counts as unset; unlike mSave_Click, this branch
            // does not write the default folder back to the registry.
            if (datapath.Trim().Equals(""))
            {
                set_path = @"\ManilaTracks";
                if (!System.IO.Directory.Exists(set_path))
                {
                    System.IO.Directory.CreateDirectory(set_path);
                }
            }
            else
            {
                set_path = datapath;
            }
            path = set_path;

            //Определяем локализацию
            Localization();

            try
            {
                // These are display strings, separate from the values used when saving; the
                // degree-minute-second placeholder appears when a value is absent.
                tbLatitude.Text = Registry.GetValue(keyLocalDC, "BL_GPS_LatPrev", "--°--'--''").ToString();
                tbLongitude.Text = Registry.GetValue(keyLocalDC, "BL_GPS_LonPrev", "--°--'--''").ToString();
            }
            catch
            {
                // Reached when the key is missing, because ToString is then called on null.
                tbLatitude.Text = "--°--'--''";
                tbLongitude.Text = "--°--'--''";
            }
        }

        /// <summary>
        /// Two passes over XML: first the language list maps the registry locale to a language
        /// file, then that file's trans-unit texts are copied onto matching controls. Any exception
        /// is swallowed, so controls keep their designer texts.
        /// </summary>
        private void Localization()
        {
            try
            {
                string CurrentElText = "";
                int FindFormCurrent = 0;
                locale = Registry.GetValue(keyLocalDC, "Locale", "").ToString();
                localepath = "";
                XmlTextReader reader;
                string pathLangList = @"\windows\311650cc_manila";
                string CurrentElAtr;
                if (File.Exists(pathLangList))
                {
                    // An empty locale skips the lookup and goes straight to the default file, also
                    // storing en-us as the locale.
                    if (locale.Length > 0)
                    {
                        reader = new XmlTextReader(pathLangList);
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.Name.Equals("trans-unit"))
                                {
                                    // The id comparison below ignores case, so a stored locale of
                                    // EN-US matches an id of en-us.
                                    CurrentElAtr = reader.GetAttribute("id").ToString();
                                    if (locale.ToLower().Equals(CurrentElAtr.ToLower()))
                                    {
                                        // The source attribute is a bare file name, so it is
                                        // placed under the windows folder; the first matching
                                        // entry wins.
                                        localepath = @"\windows\" + reader.GetAttribute("source").ToString();
                                        break;
                                    }
                                }
                            }
                        }
                        reader.Close();
                    }
                    else
                    {
                        localepath = @"\windows\6a9ac8a3_manila";
                        Registry.SetValue(keyLocalDC, "Locale", "en-us");
                    }
                }
                else
                {
                    localepath = @"\windows\6a9ac8a3_manila";
                    Registry.SetValue(keyLocalDC, "Locale", "en-us");
                }
                // Also covers a non-empty locale that no entry in the list matched.
                if (localepath.Length == 0)
                {
                    localepath = @"\windows\6a9ac8a3_manila";
                    Registry.SetValue(keyLocalDC, "Locale", "en-us");
                }
                reader = new XmlTextReader(localepath);
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("trans-unit"))
                        {
                            // Remembers the id of the latest trans-unit so that the text read
                            // later can be matched to a control.
                            CurrentElText = reader.GetAttribute("id").ToString();
                        }
                        if (reader.Name.Equals("source"))
                        {
                            // Arms the flag so the next text node, the content of this source
                            // element, is applied.
                            FindFormCurrent = 1;
                        }
                    }

                    // Only the first text node after a source element is used; the flag is cleared
                    // afterwards, so any other text is ignored until the next source element.
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        if (FindFormCurrent == 1)
                        {
                            // Each id maps to one control or menu item, and fAddPoints maps to the
                            // form caption; unknown ids are ignored.
                            if (CurrentElText.Equals("fAddPoints"))
                            {
                                this.Text = reader.Value;
                            }
                            else
                            {
                                if (CurrentElText.Equals("lbNamePoint"))
                                {
                                    this.lbNamePoint.Text = reader.Value;
                                }
                                else
                                {
                                    if (CurrentElText.Equals("tbNamePoint"))
                                    {
                                        this.tbNamePoint.Text = reader.Value;
                                    }
                                    else
                                    {
                                        if (CurrentElText.Equals("mExit"))
                                        {
                                            mExit.Text = reader.Value;
                                        }
                                        else
                                        {
                                            if (CurrentElText.Equals("mSave"))
                                            {
                                                mSave.Text = reader.Value;
                                            }
                                            else
                                            {
                                                if (CurrentElText.Equals("lbLatitude"))
                                                {
                                                    this.lbLatitude.Text = reader.Value;
                                                }
                                                else
                                                {
                                                    if (CurrentElText.Equals("lbLongitude"))
                                                    {
                                                        this.lbLongitude.Text = reader.Value;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            FindFormCurrent = 0;
                        }
                    }
                }
                reader.Close();
            }
            catch
            {
            }
        }

        private void tbNamePoint_GotFocus(object sender, EventArgs e)
        {
            if (this.tbNamePoint.Text.Equals(""))
            {
                this.tbNamePoint.Text = "";
            }
            // The input panel is enabled only while the name box has focus; LostFocus disables it
            // again.
            OpenKB();
        }

        private void tbNamePoint_LostFocus(object sender, EventArgs e)
        {
            CloseKB();
        }

        private void OpenKB()
        {
            ipKey.Enabled = true;
        }
        private void CloseKB()
        {
            ipKey.Enabled = false;
        }

        /// <summary>
        /// Builds and appends one waypoint, then closes the form whether or not anything was
        /// written.
        /// </summary>
        private void mSave_Click(object sender, EventArgs e)
        {
            string set_path = "";
            string datapath = "";
            try
            {
                datapath = Registry.GetValue(keyLocalDC, "BL_GPS_PathTrack", "").ToString();
            }
            catch
            {

            }
            if (datapath.Trim().Equals(""))
            {
                // Unlike the Load handler, this stores the default folder in the registry so later
                // reads find it.
                Registry.SetValue(keyLocalDC, "BL_GPS_PathTrack", "\\ManilaTracks");
                set_path = @"\ManilaTracks";
                if (!System.IO.Directory.Exists(set_path))
                {
                    System.IO.Directory.CreateDirectory(set_path);
                }
            }
            else
            {
                set_path = datapath;
            }
            // The waypoint file always has this fixed name inside the data folder.
            FileName = set_path + @"\mypoints.wpt";

            // Now is read once, so every part comes from the same instant; Now is already local
            // time, so ToLocalTime returns the same value.
            DateTime thisDay = System.DateTime.Now;

            Den = thisDay.ToLocalTime().Day.ToString();
            // Single-digit values get a leading zero, so day 7 becomes 07 and hour 9 becomes 09;
            // the year is used as returned.
            if (Den.Length < 2)
            {
                Den = "0" + Den;
            }

            Mesyac = thisDay.ToLocalTime().Month.ToString();
            if (Mesyac.Length < 2)
            {
                Mesyac = "0" + Mesyac;
            }

            God = thisDay.ToLocalTime().Year.ToString();

            Chasy = thisDay.ToLocalTime().Hour.ToString();
            if (Chasy.Length < 2)
            {
                Chasy = "0" + Chasy;
            }

            Minuty = thisDay.ToLocalTime().Minute.ToString();
            if (Minuty.Length < 2)
            {
                Minuty = "0" + Minuty;
            }

            Secundy = thisDay.ToLocalTime().Second.ToString();
            if (Secundy.Length < 2)
            {
                Secundy = "0" + Secundy;
            }

            // These values are copied as stored into the lat and lon attributes and the ele
            // element; when a value is absent, the default of 0 is used.
            string IssuerLatitude = Registry.GetValue(keyLocalDC, "BL_GPS_LatPrevD", "0").ToString();
            string IssuerLongitude = Registry.GetValue(keyLocalDC, "BL_GPS_LonPrevD", "0").ToString();
            string IssuerElevation = Registry.GetValue(keyLocalDC, "BL_GPS_Altimetr2", "0").ToString();

            if (!File.Exists(FileName))
            {
                StringMarshrut += "<?xml version=\"1.0\" encoding=\"windows-1251\" standalone=\"no\" ?>";
                StringMarshrut += " <gpx xmlns=\"http://www.topografix.com/GPX/1/1\" creator=\"Yandex Maps\" version=\"1.1\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.topografix.com/GPX/1/1 http://www.topografix.com/GPX/1/1/gpx.xsd\">";
                StringMarshrut += " </gpx>\n";
                try
                {
                    // Creating and then closing the file first leaves it empty, so the append-mode
                    // writer below puts the header at its start.
                    FileStream fstream = new FileStream(FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                    fstream.Close();
                    // The file is written in windows-1251, the encoding its declaration names, so
                    // XmlDocument.Load reads it back as declared.
                    using (StreamWriter streamWriter = new StreamWriter(FileName, true, Encoding.GetEncoding("windows-1251")))
                    {
                        // Every comma in the accumulated text is turned into a period before it is
                        // written.
                        StringMarshrut = StringMarshrut.Replace(",", ".");
                        streamWriter.WriteLine(StringMarshrut);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                }
                catch
                {
                }
            }
            // Checked again because errors in the create step are swallowed; if the file still
            // does not exist, nothing is written and the form only closes.
            if (File.Exists(FileName))
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(FileName);
                // The break means only the first gpx element receives the waypoint; if there is
                // none, the document is saved back without changes.
                foreach (XmlNode xNode in xDoc.GetElementsByTagName("gpx"))
                {
                    // The waypoint and its children take the namespace of the gpx root, so GPX
                    // readers see them as GPX elements.
                    XmlNode newWptNode = xDoc.CreateElement("wpt", xNode.NamespaceURI);
                    XmlAttribute newLat = xDoc.CreateAttribute("lat");
                    newLat.Value = IssuerLatitude;
                    XmlAttribute newLon = xDoc.CreateAttribute("lon");
                    newLon.Value = IssuerLongitude;
                    newWptNode.Attributes.Append(newLat);
                    newWptNode.Attributes.Append(newLon);
                    XmlNode eleCurr = xDoc.CreateElement("ele", xNode.NamespaceURI);
                    eleCurr.InnerText = IssuerElevation;
                    newWptNode.AppendChild(eleCurr);
                    XmlNode nameCurr = xDoc.CreateElement("name", xNode.NamespaceURI);
                    // The name is whatever the box holds, including its localized or designer
                    // prompt text if the user typed nothing.
                    nameCurr.InnerText = tbNamePoint.Text;
                    newWptNode.AppendChild(nameCurr);
                    XmlNode timeCurr = xDoc.CreateElement("time", xNode.NamespaceURI);
                    // Joins the padded fields as year-month-dayThour:minute:second with no
                    // time-zone suffix; for example, month 3, day 7 and 9:05:02 give the year
                    // followed by -03-07T09:05:02.
                    timeCurr.InnerText = God + "-" + Mesyac + "-" + Den + "T" + Chasy + ":" + Minuty + ":" + Secundy;
                    newWptNode.AppendChild(timeCurr);
                    xNode.AppendChild(newWptNode);
                    break;
                }
                // The whole document, with the new wpt appended as the last child of gpx,
                // overwrites the file.
                xDoc.Save(FileName);
            }
            // This form is the one passed to Application.Run, so closing it ends the application.
            this.Close();
        }

        private void mExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
