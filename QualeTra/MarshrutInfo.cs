/*
 * Shows a track read from an XML file as a table of points, with totals above it: distance, top
 * and mean speed, and duration. The public fields path and MarshrutName must hold values before
 * the form loads, because the Load handler reads them. Load first runs Localization, which picks a
 * language file from a registry locale and relabels the controls and unit suffixes. It then runs
 * ReadMarshrut, which streams the file once, adds one list row per trkpt, and accumulates Ssum,
 * Vmax, Vsum, dt1 and dt2 in public fields. Load turns those fields into the summary labels, and
 * static helpers supply angle conversion, degree-minute-second text and spherical distance and
 * azimuth.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.Win32;

namespace QualeTra
{
    /// <summary>
    /// Every computed total is kept in a public field, so the values stay on the form after Load
    /// has filled the labels.
    /// </summary>
    public class MarshrutInfo : System.Windows.Forms.Form
    {
        private const string HKCU_Root = "HKEY_CURRENT_USER";
        private const string keyHTC = "Software\\HTC\\Manila";
        /// <summary>
        /// Full registry path, root included, because Registry.GetValue and SetValue take the whole
        /// key name; it is used to read and write the Locale value.
        /// </summary>
        private const string keyLocalDC = "HKEY_CURRENT_USER\\Software\\HTC\\Manila";
        /// <summary>
        /// Path of the track file that ReadMarshrut opens; when it is empty no file is read and the
        /// list stays empty.
        /// </summary>
        public string path = "";
        /// <summary>
        /// Written to lbMarshrut after Localization has run, so it replaces any localized text for
        /// that label.
        /// </summary>
        public string MarshrutName = "";
        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private MenuItem mExit;
        private Panel panel1;
        private Panel panel2;
        private ListView lvMarshrut;
        private Label lbSpeedMax;
        /// <summary>
        /// Label prefixes; Localization replaces each with its localized text plus a trailing
        /// space, and Load appends the computed value.
        /// </summary>
        public  string strMarshrut = "Маршрут: ";
        public  string strRasstoyanie = "Расстояние: ";
        public  string strSpeedMax = "Скорость (макс.): ";
        public  string strSpeedSr = "Скорость (средняя): ";
        public  string strTime = "Время: ";
        private Label lbRasstoyanie;
        private Label lbMarshrut;
        private ColumnHeader chData;
        private ColumnHeader chTime;
        private ColumnHeader chShirota;
        private ColumnHeader chDolgota;
        private ColumnHeader chCourse;
        private ColumnHeader chSpeed;
        private ColumnHeader chAltitude;
        public double V0 = 0;
        /// <summary>
        /// Speeds in km/h: V1 is the speed of the last point read, Vmax the largest seen, and Vsum
        /// the running total used for the average.
        /// </summary>
        public double V1 = 0;
        public double Vmax = 0;
        public double Vsum = 0;
        public double Vsred = 0;
        public double dRasstoyanie = 0;
        /// <summary>
        /// lat1 and lon1 hold the previous point and lat2 and lon2 the current one, in decimal
        /// degrees, for the length of each leg.
        /// </summary>
        public double lat1 = 0;
        public double lat2 = 0;
        public double lon1 = 0;
        public double lon2 = 0;
        /// <summary>
        /// Smg is the current leg in meters and Ssum the sum of all legs.
        /// </summary>
        public double Smg = 0;
        public double Ssum = 0;
        /// <summary>
        /// 1-based number of the point being read; while it is 1 it marks the first point, whose
        /// position and time seed lat1, lon1 and dt1.
        /// </summary>
        public int numberPoint = 1;
        /// <summary>
        /// Per-point text, overwritten during parsing and copied into a row at each closing trkpt.
        /// It is not cleared between points, so a point missing a child element shows the previous
        /// point's value.
        /// </summary>
        public string txtData   = "";
        public string txtTime   = "";
        public string txtLat    = "";
        public string txtLon    = "";
        public string txtCourse = "";
        public string txtSpeed  = "";
        public string txtAltetude = "";
        public string txtRasstoyanie = "";
        public string txtGod = "";
        public string txtMesyac = "";
        public string txtDen = "";
        public string txtChasy = "";
        public string txtMinuty = "";
        public string txtSecundy = "";
        public string txtDenNum = "";
        public string txtDenStr = "";
        /// <summary>
        /// dt1 is the first point's time and dt2 the last time read; Load shows their difference as
        /// the duration.
        /// </summary>
        public DateTime dt1;
        public DateTime dt2;
        private Label lbTime;
        private Label lbSpeedSr;
        private ColumnHeader chNumber;
        private ColumnHeader chRasstoyanie;
        /// <summary>
        /// Day words and unit suffixes; they stay empty until Localization fills them from the
        /// language file.
        /// </summary>
        public string chDay1 = "";
        public string chDay2 = "";
        public string chDays = "";
        public string chKmCh = "";
        public string chKm = "";
        public string delim = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
        public string localepath = "";
        public string locale = "";

        /// <summary>
        /// Designer container, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        //--------------------------------------
        public MarshrutInfo()
        {
            // Only builds the controls; the track is read and the labels are filled later, in the
            // Load handler.
            InitializeComponent();
        }

        //---------------------------------
        private void MarshrutInfo_Load(object sender, System.EventArgs e)
        {
            TimeSpan dtt;
            string txttt = "";
            // Runs before the labels are filled, so the prefixes and suffixes used below are
            // already localized; the lbMarshrut text it sets is then replaced by MarshrutName.
            Localization();
            //-------------расчет размера окна Marshrut---------------
            lvMarshrut.Height    = this.Height - 30;
            //--------------------------------------------------------
            lbMarshrut.Text     = MarshrutName;
            // Resets the counter so that the first trkpt read is treated as the start of the
            // track.
            numberPoint = 1;
            ReadMarshrut();
            // numberPoint ends one past the count of points read, so numberPoint-1 is the number
            // of points; a track with no points shows an average of 0. Vsum adds every speed value
            // read, so a point with no speed element still counts in the divisor.
            Vsred = (numberPoint > 1) ? Math.Round((Vsum/(numberPoint-1)),1) : 0;
            // Vmax already has one decimal, because it is taken from the rounded per-point speeds.
            lbSpeedMax.Text  = strSpeedMax  + Vmax.ToString() + chKmCh;
            lbSpeedSr.Text   = strSpeedSr   + Vsred.ToString() + chKmCh;
            // Ssum is in meters; dividing by 1000 gives km, so 12345.6 m shows as 12.35.
            lbRasstoyanie.Text = strRasstoyanie + Math.Round(Ssum / 1000,2).ToString() + chKm;
            //------вычисляется длительность маршрута-----
            dtt = dt2 - dt1;
            // TimeSpan text is "d.hh:mm:ss" when there is at least one whole day and "hh:mm:ss"
            // otherwise. There are no fractional seconds, because both times were built from
            // whole-number parts.
            txttt = dtt.ToString();
            //------вычисляем день----------
            txtDen = dtt.Days.ToString();
            txtDenNum = txtDen.Substring(txtDen.Length - 1);
            
            // Picks the day word by count: nothing for 0, chDay1 for 1, chDay2 for 2 to 4, and
            // chDays above 4.
            if (Convert.ToInt32(txtDen) == 0)
            {
                txtDenStr = "";
            }
            else if (Convert.ToInt32(txtDen) == 1)
            {
                txtDenStr = txtDen + chDay1;
            }
            else if ((Convert.ToInt32(txtDen) >= 2) & (Convert.ToInt32(txtDen) <= 4))
            { 
                txtDenStr = txtDen + chDay2;
            }
            else if (Convert.ToInt32(txtDen) > 4)
            {
                txtDenStr = txtDen + chDays;
            }
            // Drops the day count and its dot; with no dot, IndexOf gives -1 and the whole string
            // is kept. Example: 1 day 2 h 3 min 4 s is "1.02:03:04" and shows as "1" + chDay1 +
            // "02:03:04".
            lbTime.Text = strTime + txtDenStr + txttt.Substring(txttt.IndexOf(".") + 1);

        }

        /// <summary>
        /// Chooses a language file and applies its strings to the form; it must run before any of
        /// the str or ch fields are used for display.
        /// </summary>
        private void Localization()
        {
            string source = "";
            int lc = 0;
            // This reads the Locale value under the Manila key. If the key is missing,
            // Registry.GetValue returns null, which reads as an empty locale.
            locale = Convert.ToString(Registry.GetValue(keyLocalDC, "Locale", ""));
            localepath = "";
            //----Определение пути к локализации---
            string pathLangList = @"\windows\311650cc_manila";
            // The index file maps a locale id to a language file. Ids and the locale are both
            // matched in lower case. When there is no index, no locale, or no match, the English
            // file is used and "en-us" is written back to the registry.
            if (File.Exists(pathLangList))
            {
                if (locale.Length > 0)
                {
                    // Streams the index and stops at the first trans-unit whose id matches the
                    // locale; that element's source attribute names the language file under
                    // \windows\.
                    XmlTextReader reader = new XmlTextReader(pathLangList);
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name.Equals("trans-unit"))
                            {
                                // GetAttribute returns null when the id attribute is absent, so
                                // calling ToString on it throws for such an entry.
                                string attrid = reader.GetAttribute("id").ToString();
                                if (locale.ToLower().Equals(attrid.ToLower()))
                                {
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

            // This covers a locale with no matching index entry, which is the only path that
            // leaves localepath empty at this point.
            if (localepath.Length == 0)
            {
                localepath = @"\windows\6a9ac8a3_manila";
                Registry.SetValue(keyLocalDC, "Locale", "en-us");
            }

            // The language file is read as a run of trans-unit elements, each with an id attribute
            // and a source child whose text is the translation.
            XmlTextReader Locreader = new XmlTextReader(localepath);
            while (Locreader.Read())
            {
                if (Locreader.NodeType == XmlNodeType.Element)
                {
                    if (Locreader.Name.Equals("trans-unit"))
                    {
                        // Remembers the id of the current unit, so that the text following its
                        // source element can be routed to the right control.
                        source = Locreader.GetAttribute("id").ToString();
                    }
                    if (Locreader.Name.Equals("source"))
                    {
                        // Flags that the next text node is a source value; text inside any other
                        // element arrives with the flag clear and is ignored.
                        lc = 1;
                    }
                    
                }
                if (Locreader.NodeType == XmlNodeType.Text)
                {
                    if (lc == 1)
                    {
                        // Each id names the control or suffix field to set; an id not listed here
                        // is ignored.
                        if (source.Equals("MarshrutInfo"))
                        {
                            this.Text = Locreader.Value;
                        }
                        else if (source.Equals("lbMarshrut"))
                        {
                            lbMarshrut.Text = Locreader.Value;
                            // The prefix keeps the localized text plus a space, so Load can append
                            // the value after it.
                            strMarshrut = Locreader.Value + " ";
                        }
                        else if (source.Equals("lbRasstoyanie"))
                        {
                            lbRasstoyanie.Text = Locreader.Value;
                            strRasstoyanie = Locreader.Value + " ";
                        }
                        else if (source.Equals("mExit"))
                        {
                            this.mExit.Text = Locreader.Value;
                        }
                        else if (source.Equals("lbSpeedMax"))
                        {
                            lbSpeedMax.Text = Locreader.Value;
                            strSpeedMax = Locreader.Value + " ";
                        }
                        else if (source.Equals("lbSpeedSr"))
                        {
                            lbSpeedSr.Text = Locreader.Value;
                            strSpeedSr = Locreader.Value + " ";
                        }
                        else if (source.Equals("lbTime"))
                        {
                            lbTime.Text = Locreader.Value;
                            strTime = Locreader.Value + " ";
                        }
                        else if (source.Equals("chData"))
                        {
                            chData.Text = Locreader.Value;
                        }
                        else if (source.Equals("chTime"))
                        {
                            chTime.Text = Locreader.Value;
                        }
                        else if (source.Equals("chShirota"))
                        {
                            chShirota.Text = Locreader.Value;
                        }
                        else if (source.Equals("chDolgota"))
                        {
                            chDolgota.Text = Locreader.Value;
                        }
                        else if (source.Equals("chCourse"))
                        {
                            chCourse.Text = Locreader.Value;
                        }
                        else if (source.Equals("chSpeed"))
                        {
                            chSpeed.Text = Locreader.Value;
                        }
                        else if (source.Equals("chAltitude"))
                        {
                            chAltitude.Text = Locreader.Value;
                        }
                        else if (source.Equals("chRasstoyanie"))
                        {
                            chRasstoyanie.Text = Locreader.Value;
                        }
                        else if (source.Equals("chDay1"))
                        {
                            chDay1 = Locreader.Value;
                        }
                        else if (source.Equals("chDay2"))
                        {
                            chDay2 = Locreader.Value;
                        }
                        else if (source.Equals("chDays"))
                        {
                            chDays = Locreader.Value;
                        }
                        else if (source.Equals("chKmCh"))
                        {
                            chKmCh = Locreader.Value;
                        }
                        else if (source.Equals("chKm"))
                        {
                            chKm = Locreader.Value;
                        }
                    }
                    // Cleared after every text node, so only the first text after a source start
                    // tag is applied.
                    lc = 0;
                }
                

            }
            Locreader.Close();
        }

        //---------------------------------
        private void ReadMarshrut()
        {
              // Clears earlier rows even when path is empty, so a form with no file shows an empty
              // table.
              lvMarshrut.Items.Clear();
              int i = 0;
              string txt = "";
              ListViewItem item;
              ListViewItem.ListViewSubItem subitemData;
              ListViewItem.ListViewSubItem subitemTime;
              ListViewItem.ListViewSubItem subitemShirota;
              ListViewItem.ListViewSubItem subitemDolgota;
              ListViewItem.ListViewSubItem subitemCourse;
              ListViewItem.ListViewSubItem subitemSpeed;
              ListViewItem.ListViewSubItem subitemAltitude;
              ListViewItem.ListViewSubItem subitemRasstoyanie;
              if (path.Length > 0)
              {         
                
              ///--------Открываем файл-------
              Cursor.Current = Cursors.WaitCursor;
              // BeginUpdate stops redraws while rows are added; EndUpdate below resumes them once
              // the file is done.
              lvMarshrut.BeginUpdate();
              lvMarshrut.Items.Clear();

                         XmlTextReader reader = new XmlTextReader(path);
                         // With a null resolver the reader does not fetch external DTDs or
                         // entities referenced by the file.
                         reader.XmlResolver = null;
                         while (reader.Read())
                         {
                             if (reader.NodeType == XmlNodeType.Element)
                             {
                                     // A track point carries its position as lat and lon
                                     // attributes; the child elements that follow supply the other
                                     // columns.
                                     if (reader.Name.Equals("trkpt"))
                                     {
                                         txtLat = reader.GetAttribute("lat").ToString();
                                         // Both "." and "," are replaced by the culture's
                                         // separator, so either form parses; "55.75" becomes
                                         // "55,75" under a comma culture.
                                         txtLat = txtLat.Replace(".",delim);
                                         txtLat = txtLat.Replace(",",delim);
                                         txtLon = reader.GetAttribute("lon").ToString();
                                         txtLon = txtLon.Replace(".",delim);
                                         txtLon = txtLon.Replace(",",delim);
                                         //---------------
                                         if (numberPoint == 1)
                                         {
                                             // For the first point the previous position is set to
                                             // the current one, so its leg comes out as 0 m.
                                             lat1 = Convert.ToDouble(txtLat);
                                             lon1 = Convert.ToDouble(txtLon);
                                         }

                                         lat2 = Convert.ToDouble(txtLat);
                                         lon2 = Convert.ToDouble(txtLon);

                                         // Haversine distance from the previous point; the leg is
                                         // shown in whole meters, so 12.6 m shows as 13.
                                         Smg = DistPointM_Ball_WGS84(lat1, lon1, lat2, lon2);
                                         Ssum += Smg;
                                         txtRasstoyanie = Math.Round(Smg,0).ToString();

                                         //--------------

                                         txtLat = GeoToStr(Convert.ToDouble(txtLat),0);
                                         // Formatting happens after the distance step, which needs
                                         // the numeric values; 0 selects N/S and 1 selects E/W.
                                         txtLon = GeoToStr(Convert.ToDouble(txtLon),1);

                                     }
                                     // i records which child element's text comes next: 1
                                     // altitude, 2 time, 3 speed, 4 course; any other element
                                     // leaves i unchanged.
                                     if (reader.Name.Equals("ele"))
                                     {
                                         i = 1;
                                     }
                                     if (reader.Name.Equals("time"))
                                     {
                                         i = 2;
                                     }
                                     if (reader.Name.Equals("speed"))
                                     {
                                         i = 3;
                                     }
                                     if (reader.Name.Equals("course"))
                                     {
                                         i = 4;
                                     }
                             }
                             //-------------------------------
                             if (reader.NodeType == XmlNodeType.Text)
                             {
                                 // Only the first text node after a tracked element is used,
                                 // because i is reset to 0 after every text node.
                                 if (i == 1)
                                 {
                                     //------------высота-----------
                                     txtAltetude  = reader.Value;
                                     txtAltetude = txtAltetude.Replace(".",delim);
                                     txtAltetude = txtAltetude.Replace(",",delim);
                                     // Altitude is rounded to one decimal, so 152.348 shows as
                                     // 152.3.
                                     txtAltetude = Math.Round(Convert.ToDouble(txtAltetude), 1).ToString();
                                 }
                                 if (i == 2)
                                 {
                                     //------------------дата---------------
                                     txt = reader.Value;
                                     //1    2    3    4    5    6    7    8    9    0   
                                     //2007-12-20T11:58:25Z
                                     txtTime = txt.Substring(txt.IndexOf("T")+1,8);
                                     // Fixed offsets expect hh:mm:ss right after the T and
                                     // yyyy-mm-dd before it; 2009-03-07T08:05:09Z gives the time
                                     // 08:05:09 and the date 07.03.2009.
                                     txtChasy = txtTime.Substring(0,2);
                                     txtMinuty = txtTime.Substring(3,2);
                                     txtSecundy = txtTime.Substring(6,2);
                                     txtData = txt.Substring(0,txt.IndexOf("T"));
                                     txtGod = txtData.Substring(0,4);
                                     txtMesyac = txtData.Substring(5,2);
                                     txtDen = txtData.Substring(8,2);
                                     txtData = txtDen + "." + txtMesyac + "." + txtGod;

                                     //2008-01-15T10:08:27Z
                                     // 0123456789
                                     dt2 = new DateTime (Convert.ToInt32(txtGod),Convert.ToInt32(txtMesyac),Convert.ToInt32(txtDen),Convert.ToInt32(txtChasy),Convert.ToInt32(txtMinuty),Convert.ToInt32(txtSecundy));
                                     // dt2 is overwritten at every time element, so after the loop
                                     // it holds the last one; dt1 is set only while the first
                                     // point is open.
                                     if (numberPoint == 1)
                                     {
                                         dt1 = new DateTime (Convert.ToInt32(txtGod),Convert.ToInt32(txtMesyac),Convert.ToInt32(txtDen),Convert.ToInt32(txtChasy),Convert.ToInt32(txtMinuty),Convert.ToInt32(txtSecundy));
                                     }
                                     
                                 }
                                 if (i == 3)
                                 {
                                     //---------------скорость
                                     txtSpeed = reader.Value;
                                     txtSpeed = txtSpeed.Replace(".",delim);
                                     txtSpeed = txtSpeed.Replace(",",delim);
                                     // The file speed is taken as meters per second, and
                                     // *3600/1000 gives km/h: 10 m/s becomes 36, rounded to one
                                     // decimal.
                                     txtSpeed = Math.Round(((Convert.ToDouble(txtSpeed) * 3600)/1000),1).ToString();
                                     // The rounded text is parsed back, so Vmax and Vsum use the
                                     // same one-decimal values the table shows.
                                     V1 = Convert.ToDouble(txtSpeed);
                                     if (V1 > Vmax)
                                     {
                                         Vmax = V1;
                                     }
                                     Vsum += V1;
                                 }
                                 if (i == 4)
                                 {
                                     //---------------курс
                                     txtCourse = reader.Value;
                                     txtCourse = txtCourse.Replace(".",delim);
                                     txtCourse = txtCourse.Replace(",",delim);
                                     // Course is rounded to one decimal and given a degree sign,
                                     // so 271.46 shows as 271.5°.
                                     txtCourse = Math.Round(Convert.ToDouble(txtCourse),1).ToString()+"°";
                                 }
                                 i = 0;
                             }
                             //------------------

                             if (reader.NodeType == XmlNodeType.EndElement)
                             {
                                  // The row is built at the closing trkpt tag, after all child
                                  // values of the point have been read.
                                  if (reader.Name.Equals("trkpt"))
                                  {

                                     // The point number fills the first column, and the subitems
                                     // are added in the same order as the columns in
                                     // InitializeComponent.
                                     item = new ListViewItem(numberPoint.ToString()); 
                                     subitemData = new ListViewItem.ListViewSubItem();                                        
                                     subitemTime = new ListViewItem.ListViewSubItem();                                        
                                     subitemShirota = new ListViewItem.ListViewSubItem();                                        
                                     subitemDolgota = new ListViewItem.ListViewSubItem(); 
                                     subitemCourse = new ListViewItem.ListViewSubItem(); 
                                     subitemSpeed = new ListViewItem.ListViewSubItem(); 
                                     subitemAltitude = new ListViewItem.ListViewSubItem(); 
                                     subitemRasstoyanie = new ListViewItem.ListViewSubItem();                                        
                                         //----------------
                                     subitemData.Text = txtData; 
                        
                                     subitemTime.Text = txtTime;
                
                                     subitemShirota.Text = txtLat; 

                                     subitemDolgota.Text = txtLon; 

                                     subitemCourse.Text = txtCourse; 

                                     subitemSpeed.Text = txtSpeed; 

                                     subitemAltitude.Text = txtAltetude; 

                                     subitemRasstoyanie.Text = txtRasstoyanie;
                                         //-----------------
                                     item.SubItems.Add(subitemData); 
                                     item.SubItems.Add(subitemTime);
                                     item.SubItems.Add(subitemShirota);
                                     item.SubItems.Add(subitemDolgota);
                                     item.SubItems.Add(subitemCourse);
                                     item.SubItems.Add(subitemSpeed);
                                     item.SubItems.Add(subitemAltitude);
                                     item.SubItems.Add(subitemRasstoyanie);
                                     lvMarshrut.Items.Add(item);
                                     //-------------
                                     lat1 = lat2;
                                     lon1 = lon2;

                                     // Advancing here also ends the first-point case for lat1,
                                     // lon1 and dt1.
                                     numberPoint++;
                                  }
                             }
                         }
                         reader.Close();
                         lvMarshrut.EndUpdate();
                         Cursor.Current = Cursors.Default;
              
              }

        }
        //---------------------------------
        private void mExit_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult on a form shown modally closes it, and the caller receives
            // Cancel.
            this.DialogResult = DialogResult.Cancel;
        }
        //---------------------------------
        private void MarshrutInfo_Closed(object sender, System.EventArgs e)
        {
            // A close by any other means also reports Cancel.
            this.DialogResult = DialogResult.Cancel;
        }

        #region расчётные функции
//-------------------------------------------------------------------
//Внешняя функция.
//-------------------------------------------------------------------
//Вход:   угол (град)
//Выход:  угол (рад)
//-------------------------------------------------------------------
        public static double DegToRad(double aAngle)
        {
            double  wRez;
            // Example: 180 degrees gives π.
            wRez = Math.PI*aAngle/180.0;
            return wRez;
        }
//-------------------------------------------------------------------
//регуляторПереводПеременнойРадВГрадусы угла(рад) в угол (град)
//Внешняя функция.
//-------------------------------------------------------------------
        public static double RadToDeg(double aAngle)
        {
            double  wRez;
            // Inverse of DegToRad: π gives 180 degrees.
            wRez = 180.0*aAngle/Math.PI;
            return wRez;
        }
        //-----------------
        //Перевод Geo в строку (градусы, минуты, секунды)
        //-----------------
        //Внешняя функция
        //-----------------
        //Вход:PriznakCoord=0-широта (NS)
        //     PriznakCoord=1-долгота (WE)
        //     Geo-значение широты или долготы
        //Выход=величина широты или долготы в строке
        //-----------------
        public static string GeoToStr(double Geo, int PriznakCoord)
        {
          string txt = "", sG = "", rstr = "", sM = "", sS = "";
          double G = 0, reM = 0;
          double reS = 0;
          int pos = 0;
          // This is the same separator Geo.ToString uses, so cutting the text at it gives the
          // whole part without rounding.
          string sDS = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;

          if (PriznakCoord == 0)
          {
              if (Geo >= 0)
              {
                  txt = "N";
              }
              else
              {
                  txt = "S";
              }
          }
          else
          {
              if (Geo >= 0)
              {
                  txt = "E";
              }
              else
              {
                  txt = "W";
              }
          }
          // The hemisphere letter carries the sign, so degrees, minutes and seconds are built
          // from the absolute value.
          Geo = Math.Abs(Geo);
          rstr = Geo.ToString();
          pos = rstr.IndexOf(sDS);
          // Truncates to whole degrees, so 55.7558 gives 55; a single digit gets a leading zero,
          // so 7 becomes 07.
          sG = (pos < 0) ? rstr : rstr.Substring(0, pos);
          G = Convert.ToDouble(sG);
          if (sG.Length < 2)
          {
              sG = "0" + sG;
          }
          //-------------
          reM = ((Geo - G)*60);
          // The fraction of a degree times 60 gives minutes: 0.7558 gives 45.348, which is
          // truncated to 45.
          rstr = reM.ToString();
          pos = rstr.IndexOf(sDS);
          sM = (pos < 0) ? rstr : rstr.Substring(0, pos);
          reM = Convert.ToDouble(sM);
          if (sM.Length < 2)
          {
              sM = "0" + sM;
          }
          //--------------
          reS = Math.Round((Geo - G - reM / 60) * 3600, 0);
          // Seconds are what remains after whole degrees and minutes, rounded: (55.7558 - 55 -
          // 45/60) * 3600 = 20.88, shown as 21.
          rstr = reS.ToString();
          sS = rstr;
          reS = Convert.ToDouble(sS);
          if (sS.Length < 2)
          {
              sS = "0" + sS;
          }

          // For 55.7558 as a latitude the result is 55°45'21'' N.
          rstr = sG + "°" + sM + "'" + sS + "'' " + txt;
          return rstr;
        }






        //***************************************
        //***********расчётные формулы***********
        //***************************************

//-------------------------------------------------------------------
//Внешняя функция.
//-------------------------------------------------------------------
public static double DistPointM_Ball_WGS84 (double aFi1, double aLam1, double aFi2, double aLam2)
//-------------------------------------------------------------------
//Рассчитывает расстояние в метрах между двумя точками,
//заданными географическими координатами в системе WGS-84.
//-------------------------------------------------------------------
//Входные параметры:
//aLam1, aFi1: координаты первой точки;
//aLam2, aFi2: координаты второй точки.
//-------------------------------------------------------------------
//Выходные параметры:
//расстояние в метрах; в случае ошибки во входных параметрах
//возвращает значение -1.
{
    double Rez, Circuit; //Периметр земного шара на экваторе
    double x1, x2, y1, y2 ;

    // Equator circumference from the WGS-84 semi-major axis; Circuit / π below equals 2R, the
    // diameter.
    Circuit = 2.0 * Math.PI * 6378137.0;

    // Angles are converted to radians and checked against ±π/2 for latitude and ±π for longitude,
    // which is ±90 and ±180 degrees.
    x1 = DegToRad (aLam1);
    x2 = DegToRad (aLam2);
    y1 = DegToRad (aFi1);
    y2 = DegToRad (aFi2);

    //Проверка входных параметров на корректность
    if ((y1 < -Math.PI/2 ) | (y1 > Math.PI/2 )
        | (y2 < -Math.PI/2 ) | (y2 > Math.PI/2 )
        | (x1 < -Math.PI ) | (x1 > Math.PI )
        | (x2 < -Math.PI ) | (x2 > Math.PI ))
       //Возвращение управления в случае некорректного входного параметра
       return -1;

    // Haversine: d = 2R·asin(sqrt(sin²(Δφ/2) + cos φ1·cos φ2·sin²(Δλ/2))); one degree of longitude
    // along the equator gives about 111319 m.
    try
    {
       //асинус квадратного корня из синуса полуразности долгот *
       Rez = Math.Asin(Math.Sqrt(Math.Pow (Math.Sin ((y2-y1)/2 ) , 2 ) + Math.Cos (y1 )* Math.Cos (y2 )* Math.Pow (Math.Sin ((x2-x1)/2 ) , 2 )))*Circuit /Math.PI ;
    }

    catch // В случае возникновения исключительной ситуации
    {
       Rez = -1; // Возвращаем ошибку
    }
    return Rez;
}
//-------------------------------------------------------------------
public static double AzPoint_Ball(double aFi1, //Первая точка - широта
                         double aLam1, //Первая точка - долгота
                         double aFi2, //Вторая точка - широта
                         double aLam2) //Вторая точка - долгота
//-------------------------------------------------------------------
//Возвращает азимут между двумя точками, заданными географическими
//координатами в абсолютной системе WGS 84 (с учётом кривизны Земли).
//-------------------------------------------------------------------
//Возвращаемый параметр: азимут точки в градусах, в случае ошибки
//при входных данных возвращает -1.
{
    // Returns the forward azimuth from the first point to the second, measured clockwise from
    // north, on a sphere.
    double Rez;
    double x1, x2, y1, y2 ;

    x1 = DegToRad (aLam1);
    x2 = DegToRad (aLam2);
    y1 = DegToRad (aFi1);
    y2 = DegToRad (aFi2);

    //Проверка входных параметров
    if ((y1 < -Math.PI/2 ) | (y1 > Math.PI/2 )
        | (y2 < -Math.PI/2 ) | (y2 > Math.PI/2 )
        | (x1 < -Math.PI ) | (x1 > Math.PI )
        | (x2 < -Math.PI ) | (x2 > Math.PI ))
       //Возвращение управления в случае некорректного входного параметра
       return -1;
    //--------
    try
    {
       // Example: from 0°,0° to 0°,1° the second argument is 0 and the first is positive, so the
       // angle is π/2, which is 90 degrees, due east.
       Rez = Math.Atan2(Math.Cos (y2)* Math.Sin (x2-x1)
               , Math.Cos (y1)*Math.Sin (y2)
               - Math.Sin (y1)* Math.Cos (y2)* Math.Cos (x2-x1));

       // Atan2 returns -π to π; adding 2π moves negative results into 0 to 2π, so -π/2 becomes
       // 3π/2, which is 270 degrees.
       if ((Rez < 0)) Rez = 2.0 * Math.PI + Rez;

       Rez=RadToDeg(Rez);
    }
    catch
    {
       Rez = -1;
    }

    return Rez;
}
#endregion

        /// <summary>
        /// Releases the designer container when disposing; base.Dispose then disposes the form and
        /// its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls docked to the same edge stack in reverse order of addition, with the last one
        /// added placed first. So lbMarshrut, added last to panel1, sits at the top, and panel1,
        /// added after panel2, takes the top of the form while panel2 fills the rest. The Russian
        /// texts set here are defaults that Localization may replace.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mExit = new System.Windows.Forms.MenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbTime = new System.Windows.Forms.Label();
            this.lbSpeedSr = new System.Windows.Forms.Label();
            this.lbSpeedMax = new System.Windows.Forms.Label();
            this.lbRasstoyanie = new System.Windows.Forms.Label();
            this.lbMarshrut = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lvMarshrut = new System.Windows.Forms.ListView();
            this.chNumber = new System.Windows.Forms.ColumnHeader();
            this.chData = new System.Windows.Forms.ColumnHeader();
            this.chTime = new System.Windows.Forms.ColumnHeader();
            this.chShirota = new System.Windows.Forms.ColumnHeader();
            this.chDolgota = new System.Windows.Forms.ColumnHeader();
            this.chCourse = new System.Windows.Forms.ColumnHeader();
            this.chSpeed = new System.Windows.Forms.ColumnHeader();
            this.chAltitude = new System.Windows.Forms.ColumnHeader();
            this.chRasstoyanie = new System.Windows.Forms.ColumnHeader();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.mExit);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "";
            // 
            // mExit
            // 
            this.mExit.Text = "Выход";
            this.mExit.Click += new System.EventHandler(this.mExit_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.panel1.Controls.Add(this.lbTime);
            this.panel1.Controls.Add(this.lbSpeedSr);
            this.panel1.Controls.Add(this.lbSpeedMax);
            this.panel1.Controls.Add(this.lbRasstoyanie);
            this.panel1.Controls.Add(this.lbMarshrut);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 84);
            // 
            // lbTime
            // 
            this.lbTime.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbTime.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lbTime.Location = new System.Drawing.Point(0, 62);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(240, 15);
            this.lbTime.Text = "Время:";
            // 
            // lbSpeedSr
            // 
            this.lbSpeedSr.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbSpeedSr.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lbSpeedSr.ForeColor = System.Drawing.Color.Green;
            this.lbSpeedSr.Location = new System.Drawing.Point(0, 46);
            this.lbSpeedSr.Name = "lbSpeedSr";
            this.lbSpeedSr.Size = new System.Drawing.Size(240, 16);
            this.lbSpeedSr.Text = "Скорость (средняя):";
            // 
            // lbSpeedMax
            // 
            this.lbSpeedMax.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbSpeedMax.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lbSpeedMax.ForeColor = System.Drawing.Color.Red;
            this.lbSpeedMax.Location = new System.Drawing.Point(0, 31);
            this.lbSpeedMax.Name = "lbSpeedMax";
            this.lbSpeedMax.Size = new System.Drawing.Size(240, 15);
            this.lbSpeedMax.Text = "Скорость (mах):";
            // 
            // lbRasstoyanie
            // 
            this.lbRasstoyanie.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbRasstoyanie.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lbRasstoyanie.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lbRasstoyanie.Location = new System.Drawing.Point(0, 15);
            this.lbRasstoyanie.Name = "lbRasstoyanie";
            this.lbRasstoyanie.Size = new System.Drawing.Size(240, 16);
            this.lbRasstoyanie.Text = "Длина маршрута:";
            // 
            // lbMarshrut
            // 
            this.lbMarshrut.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbMarshrut.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
            this.lbMarshrut.Location = new System.Drawing.Point(0, 0);
            this.lbMarshrut.Name = "lbMarshrut";
            this.lbMarshrut.Size = new System.Drawing.Size(240, 15);
            this.lbMarshrut.Text = "Маршрут";
            this.lbMarshrut.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.panel2.Controls.Add(this.lvMarshrut);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 84);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(240, 184);
            // 
            // lvMarshrut
            // 
            this.lvMarshrut.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.lvMarshrut.Columns.Add(this.chNumber);
            this.lvMarshrut.Columns.Add(this.chData);
            this.lvMarshrut.Columns.Add(this.chTime);
            this.lvMarshrut.Columns.Add(this.chShirota);
            this.lvMarshrut.Columns.Add(this.chDolgota);
            this.lvMarshrut.Columns.Add(this.chCourse);
            this.lvMarshrut.Columns.Add(this.chSpeed);
            this.lvMarshrut.Columns.Add(this.chAltitude);
            this.lvMarshrut.Columns.Add(this.chRasstoyanie);
            this.lvMarshrut.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvMarshrut.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lvMarshrut.FullRowSelect = true;
            this.lvMarshrut.Location = new System.Drawing.Point(0, 0);
            this.lvMarshrut.Name = "lvMarshrut";
            this.lvMarshrut.Size = new System.Drawing.Size(240, 184);
            this.lvMarshrut.TabIndex = 0;
            this.lvMarshrut.View = System.Windows.Forms.View.Details;
            // 
            // chNumber
            // 
            this.chNumber.Text = "№";
            this.chNumber.Width = 40;
            // 
            // chData
            // 
            this.chData.Text = "Дата";
            this.chData.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chData.Width = 90;
            // 
            // chTime
            // 
            this.chTime.Text = "Время";
            this.chTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chTime.Width = 90;
            // 
            // chShirota
            // 
            this.chShirota.Text = "Широта";
            this.chShirota.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chShirota.Width = 120;
            // 
            // chDolgota
            // 
            this.chDolgota.Text = "Долгота";
            this.chDolgota.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chDolgota.Width = 120;
            // 
            // chCourse
            // 
            this.chCourse.Text = "Курс";
            this.chCourse.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chCourse.Width = 90;
            // 
            // chSpeed
            // 
            this.chSpeed.Text = "Скорость (км/ч)";
            this.chSpeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chSpeed.Width = 120;
            // 
            // chAltitude
            // 
            this.chAltitude.Text = "Высота (м.)";
            this.chAltitude.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chAltitude.Width = 90;
            // 
            // chRasstoyanie
            // 
            this.chRasstoyanie.Text = "Расстояние (м.)";
            this.chRasstoyanie.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chRasstoyanie.Width = 120;
            // 
            // MarshrutInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "MarshrutInfo";
            this.Text = "Информация о маршруте";
            this.Load += new System.EventHandler(this.MarshrutInfo_Load);
            this.Closed += new System.EventHandler(this.MarshrutInfo_Closed);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
