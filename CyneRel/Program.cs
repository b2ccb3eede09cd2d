using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using BL_GPS_Location;
using htcGS;
using Microsoft.Win32;
using Finisar.SQLite;

namespace CyneRel
{
    class Program
    {
        #region IMPORT
        [DllImport("coredll.dll", EntryPoint = "SetLocalTime")]
        public static extern uint SetLocalTimeCE(ref SYSTEMTIME lpSystemTime);

        [DllImport("coredll.dll", EntryPoint = "SetSystemTime")]
        public static extern uint SetSystemTimeCE(ref SYSTEMTIME lpSystemTime);

        [DllImport("kernel32.dll", EntryPoint = "SetSystemTime")]
        public static extern bool SetSystemTimeW(ref SYSTEMTIME time);

        #endregion

        #region STRUCT
        public struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;

        }

        #endregion

        #region CONST

        /// <summary>
        /// One nautical mile in metres; speeds are divided by it after multiplying by 3600.
        /// </summary>
        public static double NauticalMile = 1852;

        #endregion

        #region INIT_VARIABLE

        //==========введенные===================
        #region GPS

        private static GpsDeviceState device = null;
        private static GpsPosition position = null;
        private static Gps gps = new Gps();

        private static string phiStart = "";               // начало широты в град. мин. сек.
        private static string phiPrev = "";                // след. шаг широты в град. мин. сек.
        private static string phiEnd = "";                 // кон. широты в град. мин. сек.
        private static string lamStart = "";	           // начало долготы в град. мин. сек.
        private static string lamPrev = "";                // след. шаг долготы в град. мин. сек.
        private static string lamEnd = "";                 // кон. долготы в град. мин. сек.

        private static string SatelliteViewCount = "";
        private static string SatelliteCount = "";

        private static string Course = "";
        private static string Speed = "";

        private static string Distancia = "";

        private static string Azimut = "";

        private static string SeaAltitude = "";

        private static string StringMarshrut = "";

        private static double phi1 = -1;
        private static double phi2 = -1;
        private static double lam1 = -1;
        private static double lam2 = -1;

        //Данные для записи трека
        private static string Den = "";
        private static string Mesyac = "";
        private static string God = "";
        private static string Chasy = "";
        private static string Minuty = "";
        private static string Secundy = "";

        private static double SeaAltitudeMin = double.MaxValue;
        private static double SeaAltitudeMax = double.MinValue;

        private static string Lat = "";
        private static string Lon = "";
        private static string AutoSend = "";
        private static string PhoneSend = "";
        private static string MessageBody = "";
        private static string Recipient = "";
        #endregion

        #region LANGUAGE

        private static string SbDate = "";
        private static string SbTime = "";
        private static string SbLat = "";
        private static string SbLon = "";
        private static string SbHS = "";
        private static string SbAS = "";
        private static string StringTrack = "";

        #endregion

        #region TIME_OUT

        private static int TimeOutSend;//таймаут для СМС
        private static TimeSpan diff;//таймаут для маршрута
        private static int TimeOutSMS = 0;//счетчик для СМС
        private static int TimeOutSatellites = 0;//счетчик для спутников
        private static int TimeOutSpeedCam = 0;//счетчик для SpeedCam
        private static int TimeOutWriteTreck = 0;//счетчик для маршрута

        #endregion

        #region TRACK

        private static double StatMaxSpeed = 0;
        private static double StatDistance = 0;
        private static double StatAverSpeedSum = 0;
        private static int StatAverSpeedCount = 0;
        private static DateTime dt1 = DateTime.Parse("01.01.1900");
        private static DateTime dt2 = DateTime.Parse("01.01.1900");

        #endregion

        #region TO

        private static int TO_1sec = 1000;
        private static int TO_5sec = 5000;
        private static int TO_10sec = 10000;
        private static int TO_15sec = 15000;
        private static int TO_20sec = 20000;

        #endregion

        #region SQLite_Variable

        private static SQLiteConnection sqlite_conn;
        private static SQLiteCommand sqlite_cmd;
        private static SQLiteDataReader sqlite_datareader;

        #endregion

        #region DOUBLE

        private static double phiStartD;                   // начало широты в цифровом виде
        private static double phiPrevD;                    // след. шаг широты в цифровом виде
        private static double phiEndD;                     // кон. широты в цифровом виде
        private static double lamStartD;                    // начало долготы в цифровом виде
        private static double lamPrevD;                    // след. шаг долготы в цифровом виде
        private static double lamEndD;                     // кон. долготы в цифровом виде

        private static double DistanciaD;
        private static double AzimutD;

        #endregion

        #region BOOL

        private static bool IsWriteTreck = false;

        #endregion


        //=====================================================
        #region CONST_VARIABLE

        private const string HKCU_Root = "HKEY_CURRENT_USER";
        private const string subkeyHTC = @"Software\HTC\Manila";
        private const string keyLocalDC = @"HKEY_CURRENT_USER\Software\HTC\Manila";

        #endregion

        #region LIGHT_VARIABLE

        // fields
        private static int AutoBackLight;
        private static int BatteryLevel;
        private static int PowerLevel;
        private static int BatteryTimeOut;
        private static int PowerTimeOut;
        private static int BatteryTimeDisable;
        private static int PowerTimeDisable;

        // strings/object
        private static string userRootLight = "HKEY_CURRENT_USER";
        private static string subkeyHTCLight = @"ControlPanel\BackLight";
        private static string keyNameHTCLight = userRootLight + "\\" + subkeyHTCLight;

        // strings/object
        private static string userRootPower = "HKEY_LOCAL_MACHINE";
        private static string subkeyHTCPower = @"System\CurrentControlSet\Control\Power\Timeouts";
        private static string keyNameHTCPower = userRootPower + "\\" + subkeyHTCPower;


        #endregion

        #endregion

        #region COORD_COMPUTE

        /// <summary>
        /// Функция перевода градусов в радианы
        /// </summary>
        /// <param name="aAngle">
        /// входные градусы
        /// </param>
        /// <returns></returns>
        public static double DegToRad (double aAngle)
        {
            // Multiplies by PI / 180. For example, 180° gives PI.
            double Result = (Math.PI * aAngle) / 180;
            return Result;
        }//Function DegToRad

        /// <summary>
        /// Функция перевода радианов в градусы
        /// </summary>
        /// <param name="aAngle">
        /// входные радианы
        /// </param>
        /// <returns></returns>
        public static double RadToDeg(double aAngle)
        {
            // The constant is 180 / PI.
            double Result = (57.29577951308232 * aAngle);
            return Result;
        }//Function RadToDeg

        // ВЫЧИСЛЕНИЕ РАССТОЯНИЙ ПО СФЕРЕ
        // Earth model: Ball
        // Formula: Orthodromy
        public static double DistPointM_Ball_WGS84(
            double aFi1,
            double aLam1, 
            double aFi2,
            double aLam2 )
        {
            double Result;

            //CONST
            double rPlaneta = 6378137; // радиус Земли в метрах
            double Zun = 2 * Math.PI * rPlaneta;

            //VAR
            double Lam1;                        // долгота 1-ой точки в радианах
            double Lam2;                        // долгота 2-ой точки в радианах
            double Fi1;                         // широта 1-ой точки в радианах
            double Fi2;                         // широта 2-ой точки в радианах


            // перевод координат в радианы
            Lam1 = DegToRad(aLam1);
            Lam2 = DegToRad(aLam2);
            Fi1 = DegToRad(aFi1);
            Fi2 = DegToRad(aFi2);

            // с проверкой на вхождение в допустимый диапазон входных параметров
            if ((Fi1 >= -Math.PI / 2) && (Fi1 <= Math.PI / 2) &&
            (Fi2 >= -Math.PI / 2) && (Fi2 <= Math.PI / 2) &&
            (Lam1 >= -Math.PI) && (Lam1 <= Math.PI) &&
            (Lam2 >= -Math.PI) && (Lam2 <= Math.PI))
            {
                try
                {
                    // Haversine on a sphere of radius rPlaneta. Zun / PI equals 2 * rPlaneta, so
                    // the result is 2R * asin(...) in metres. For example, two points 1° of
                    // latitude apart on the same meridian give about 111319 m.
                    Result = (Math.Asin(Math.Sqrt(Math.Pow((Math.Sin((Fi2 - Fi1) / 2)), 2) + Math.Cos(Fi1) * Math.Cos(Fi2) * Math.Pow((Math.Sin((Lam2 - Lam1) / 2)), 2)))) * Zun / Math.PI;
                }
                catch
                {
                    Result = -1;
                }
            }

            // если что-то неправильно, возвращается -1
            else
            {
                Result = -1;
            }

            return Result;
        }//Function DistPointM_Ball_WGS84

        // *****
        // Earth model: Ball
        // Formula: Orthodromy
        public static double AzPoint_Ball(
            double aFi1,
            double aLam1,
            double aFi2,
            double aLam2 )
        {
            double Result;

            //VAR
            double Lam1;                        // долгота 1-ой точки в радианах
            double Lam2;                        // долгота 2-ой точки в радианах
            double Fi1;                         // широта 1-ой точки в радианах
            double Fi2;                         // широта 2-ой точки в радианах

            // перевод координат в радианы
            Lam1 = DegToRad(aLam1);
            Lam2 = DegToRad(aLam2);
            Fi1 = DegToRad(aFi1);
            Fi2 = DegToRad(aFi2);

            // с проверкой на вхождение в допустимый диапазон входных параметров
            if ((Fi1 >= -Math.PI / 2) && (Fi1 <= Math.PI / 2) &&
            (Fi2 >= -Math.PI / 2) && (Fi2 <= Math.PI / 2) &&
            (Lam1 >= -Math.PI) && (Lam1 <= Math.PI) &&
            (Lam2 >= -Math.PI) && (Lam2 <= Math.PI))
            {
                try
                {
                    // вычисление азимута (в радианах)
                    Result = Math.Atan2(Math.Cos(Fi2) * Math.Sin(Lam2 - Lam1), Math.Cos(Fi1) * Math.Sin(Fi2) - Math.Sin(Fi1) * Math.Cos(Fi2) * Math.Cos(Lam2 - Lam1));
                    // Atan2 returns (-PI, PI]; shifting negatives by 2*PI maps the bearing to [0,
                    // 2*PI). A bearing of -90° therefore becomes 270°.
                    if (Result < 0) Result = 2 * Math.PI + Result; // доведение азимута до требуемого значения
                    Result = RadToDeg(Result); // перевод азимута в градусы
                }
                catch
                {
                    Result = -1;
                }
            }
            else
            {
                Result = -1;
            }
            return Result;
        }//Function AzPoint_Ball

        // *****
        public static double LatPointM_Ball_WGS84(
            double aA,
            double aS,
            double aFi )
        {
            double Result;
            double rPlaneta = 6378137; // радиус Земли в метрах
            double Zun = 2 * Math.PI * rPlaneta;

            double A; //рад
            double Tsa; //рад
            double Fi;  //рад
            double Se; //рад

            try
            {

                A = DegToRad(aA);
                Fi = DegToRad(aFi);
                // Converts the arc length in metres into the central angle in degrees. For
                // example, 500 m gives 360 * 500 / 40075017 ≈ 0.00449°.
                Se = (360d * aS) / Zun; //град

                Se = DegToRad(Se); //рад

                // Spherical destination-point latitude: start at latitude aFi, travel aS metres on
                // initial bearing aA. Failure yields -1000, which lies outside any valid latitude.
                Tsa = Math.Asin(Math.Sin(Fi) * Math.Cos(Se) + Math.Cos(Fi) * Math.Sin(Se) * Math.Cos(A));

                Result = RadToDeg(Tsa); //гаданы
            }
            catch
            {
                Result = -1000;
            }
            return Result;
        }//Function LatPointM_Ball_WGS84

        // *****
        public static double LongPointM_Ball_WGS84(
            double aA,
            double aS,
            double aLam,
            double aFi)
        {
            double Result;
            double rPlaneta = 6378137; // радиус Земли в метрах
            double Zun = 2 * Math.PI * rPlaneta;

            double A; //рад
            double Tsa; //рад
            double Fi;  //рад
            double Se; //рад

            try
            {
            double S1; //
            double Lam;  //рад

            double z1; //
            double z2; //
            double z3;

            A = DegToRad(aA);
            Lam = DegToRad(aLam);
            Fi = DegToRad(aFi);

            Se = (360d * aS) / Zun; //град
            Se = DegToRad(Se);

            S1 = Math.Sin(Se);

            z1 = S1 * Math.Sin(A);
            z2 = Math.Cos(Fi) * Math.Cos(Se) - Math.Sin(Fi) * S1 * Math.Cos(A);
            z3 = Math.Sqrt(Math.Pow(z1, 2) + Math.Pow(z2, 2));

            // Longitude offset of the destination point, added to the start longitude. The two
            // lines below wrap the sum back into [-180, 180].
            Tsa = Math.Asin(z1 / z3);

            Result = Tsa + Lam;

            Result = RadToDeg(Result); //гаданы

            if (Result > 180) Result -= 360;
            if (Result < -180) Result += 360;
            }
            catch
            {
                Result = -1000;
            }
            return Result;
        }//Function LongPointM_Ball_WGS84
        #endregion

        //============= Time =====================

        /// <summary>
        /// Вызываем функцию для установки системной даты и времени
        /// </summary>
        /// <param name="st">
        /// Структура системного времени
        /// </param>
        /// <param name="TryAllMethods">
        /// Все фунции должны быть вызваны
        /// </param>
        public static void SetTimeOfSystem(SYSTEMTIME st, bool TryAllMethods)
        {
            bool done = false;
            PlatformID platform = Environment.OSVersion.Platform;

            // On Windows CE the coredll call is used. On desktop Windows the kernel32 call is
            // used. With TryAllMethods both are tried, and errors are ignored.
            if (TryAllMethods || platform == PlatformID.WinCE)
            {
                try
                {
                    SetSystemTimeCE(ref st);
                    done = true;
                }
                catch (DllNotFoundException) { }
                catch { }
            }

            if (TryAllMethods || platform == PlatformID.Win32NT || platform == PlatformID.Win32Windows)
            {
                try
                {
                    SetSystemTimeW(ref st);
                    done = true;
                }
                catch (DllNotFoundException) { }
                catch (MissingMethodException) { }
                catch { }
            }
        }

        /// <summary>
        /// Вызываем функцию для установки системной даты и времени
        /// </summary>
        /// <param name="time1">
        /// Структура системного времени
        /// </param>
        public static void SetTime(DateTime time1)
        {
            SYSTEMTIME st1 = new SYSTEMTIME();
            // The fields are copied as given, with no time-zone conversion.
            st1.wYear = Convert.ToUInt16(time1.Year);
            st1.wMonth = Convert.ToUInt16(time1.Month);
            st1.wDay = Convert.ToUInt16(time1.Day);
            st1.wHour = Convert.ToUInt16(time1.Hour);
            st1.wMinute = Convert.ToUInt16(time1.Minute);
            st1.wSecond = Convert.ToUInt16(time1.Second);
            // Milliseconds are zeroed, so the set clock is accurate only to the second.
            st1.wMilliseconds = Convert.ToUInt16(0);

            SetTimeOfSystem(st1, false);
        }

        #region GPS_REAL_TIME
        /// <summary>
        /// Обрабатывает событие при изменении КООРДИНАТ
        /// </summary>
        /// <param name="sender">
        /// </param>
        /// <param name="args">
        /// </param>
        protected static void gps_LocationChanged(object sender, LocationChangedEventArgs args)
        {
            // The handler runs on the GPS thread; the main loop reads this field without locking.
            position = args.Position;
        }

        /// <summary>
        /// Обрабатывает событие при изменении состояния СПУТНИК или GPS
        /// </summary>
        /// <param name="sender">
        /// </param>
        /// <param name="args">
        /// </param>
        private static void gps_DeviceStateChanged(object sender, DeviceStateChangedEventArgs args)
        {
            // Only the latest state is kept; UpdateData reads it on its next pass.
            device = args.DeviceState;
        }
        #endregion

        /// <summary>
        /// Главный метод
        /// </summary>
        /// <param name="args">
        /// </param>
        static void Main(string[] args)
        {
            // Strings are loaded first so that SendSMS has its labels before the loop begins.
            Localization();
            //Запускает приложение
            Start();
        }

        /// <summary>
        /// Загружает LOCALE
        /// </summary>
        private static void Localization()
        {
            string nameID = "";
            int sourceSet = 0;

            XmlTextReader reader;
            // A missing Locale value reads as an empty string, which takes the fallback branch.
            string getLoc = Microsoft.Win32.Registry.GetValue(keyLocalDC, "Locale", "").ToString();

            string pathLLang = "";
            string pathLangList = @"\windows\311650cc_manila";

            string name;

            // определяем местоположение папки с ресурсами
            // если список языков найден и язык задан
            if (File.Exists(pathLangList) && getLoc.Length > 0)
            {
                reader = new XmlTextReader(pathLangList);
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("trans-unit"))
                        {
                            // This throws if a trans-unit has no id attribute; the exception is
                            // not caught here.
                            name = reader.GetAttribute("id").ToString();
                            if (getLoc.ToLower().Equals(name.ToLower()))
                            {
                                pathLLang = @"\windows\" + reader.GetAttribute("source").ToString();
                                break;
                            }
                        }
                    }
                }
                reader.Close();
            }
            else
            {
                // With no language list or locale, the fixed fallback file is used and the locale
                // is stored as en-us. The same happens when no id matches.
                pathLLang = @"\windows\6a9ac8a3_manila";
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "Locale", "en-us");
            }

            if (pathLLang.Length == 0)
            {
                // то устанавливаем для него адекватный путь
                pathLLang = @"\windows\6a9ac8a3_manila";
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "Locale", "en-us");
            }

            // The chosen language file must exist. Otherwise the reader throws and Main stops
            // before Start.
            reader = new XmlTextReader(pathLLang);
            reader.XmlResolver = null;
            // пока не достигнут конец файла
            while (reader.Read())
            {
                // считывание элементов
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name.Equals("trans-unit"))
                    {
                        nameID = reader.GetAttribute("id").ToString();
                    }

                    if (reader.Name.Equals("source"))
                    {
                        sourceSet = 1;
                    }
                }
                // считывание текста
                if (reader.NodeType == XmlNodeType.Text)
                {
                    // The first text after a source element is assigned to the id of the most
                    // recent trans-unit. Unknown ids are read and dropped.
                    if (sourceSet == 1)
                    {
                        //Date
                        if (nameID.Equals("SubjectDate"))
                        {
                            SbDate = reader.Value;
                        }
                        else
                        //Time
                        if (nameID.Equals("SubjectTime"))
                        {
                            SbTime = reader.Value;
                        }
                        else
                        //Lat
                        if (nameID.Equals("SubjectLatitude"))
                        {
                            SbLat = reader.Value;
                        }
                        else
                        //Lon
                        if (nameID.Equals("SubjectLongitude"))
                        {
                            SbLon = reader.Value;
                        }
                        else
                        //HS
                        if (nameID.Equals("SubjectHandSend"))
                        {
                            SbHS = reader.Value;
                        }
                        else
                        //AS
                        if (nameID.Equals("SubjectAutoSend"))
                        {
                            SbAS = reader.Value;
                        }
                        sourceSet = 0;
                    }
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Запуск приложения
        /// </summary>
        private static void Start()
        {
            DeleteIcon();

            // Setup runs only when the GPS was not already open, so a second start against an open
            // device skips the route reset and the database open.
            if (!gps.Opened)
            {
                gps.Open();
                StringMarshrut = "";
                // AutoRecordTrack turns recording on at each start, because WriteTrack clears the
                // record flag on exit.
                if (Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_AutoRecordTrack", "0").ToString().Equals("1"))
                {
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_RecordTrackOn", "1");
                }
           
            string sqliteFile = @"\SC.sqlite";
            // The database opens only if \SC.sqlite exists. Without it sqlite_conn stays null, and
            // camera queries fail inside their catch blocks with no cameras published.
            if (System.IO.File.Exists(sqliteFile))
            {
                // Compress=True and New=False: an existing database is opened, never created.
                sqlite_conn = new SQLiteConnection("Data Source=" + sqliteFile + ";Version=3;New=False;Compress=True;");
                sqlite_conn.Open();
            }
            }

            //выключаем подсветку
            DisableBacklight();

            RunAndSwitchOff();
        }

        /// <summary>
        /// Запуск иконки
        /// </summary>
        private static void DeleteIcon()
        {
            // The helper runs only if its executable exists; the process is not awaited.
            string strFileNameDI = @"\Windows\DraleVex_CloseIconConsole.exe";

            if (System.IO.File.Exists(strFileNameDI))
            {
                System.Diagnostics.ProcessStartInfo procStartInfo
                    = new System.Diagnostics.ProcessStartInfo();
                procStartInfo.FileName = strFileNameDI;
                procStartInfo.UseShellExecute = true;

                System.Diagnostics.Process mProcess
                    = System.Diagnostics.Process.Start(procStartInfo);
            }
        }

        /// <summary>
        /// Запуск и выключение программы
        /// </summary>
        private static void RunAndSwitchOff()
        {
            // Both values are read once here. BL_GPS_On is re-read every tick; the SMS switch is
            // not.
            string getState = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_On", "").ToString();
            string getAS = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_SendSMSAuto", "").ToString();
            int TO = TO_1sec;

            Thread tUpdData, tSpeedCam, tSpeedCamCount, tSMS;

            // The GPS events are subscribed once; the handlers only keep the latest position and
            // device state.
            gps.DeviceStateChanged += new DeviceStateChangedEventHandler(gps_DeviceStateChanged);
            gps.LocationChanged += new LocationChangedEventHandler(gps_LocationChanged);

                // The main loop runs while BL_GPS_On is "1", with about one tick per second plus
                // the work time. Setting the value to "0" ends the loop and triggers the shutdown
                // below; any other value ends the loop without it.
                while (getState.Equals("1"))
                {
                  /**************************************Раздел обновления данных*********************************/

                        try
                        {
                            /**************************** Обновление данных ******************************/
                            tUpdData = new Thread(UpdateData);
                            tUpdData.Start();
                            // UpdateData runs to completion before the other steps, so they see
                            // this tick's fix. The camera and SMS threads are started without Join
                            // and run alongside the next ticks.
                            tUpdData.Join();

                            /**************************** Обновление данных по спутников ******************************/
                            if (Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_SatellitesBig", "0")) == 1)
                            {
                                // The counters climb by 1000 per tick to 5000. The work runs on
                                // the tick that sees 5000, and the counter resets after that
                                // sleep, so satellites and cameras refresh every 6 ticks.
                                if (TimeOutSatellites >= TO_5sec)
                                {
                                    UpdateSatellitesInfo();
                                }
                            }
                            else
                            {
                                TimeOutSatellites = 0;
                            }


                            /**************************** Обновление данных по SpeedCam ******************************/
                            if (Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_RadarBig", "0")) == 1)
                            {
                                //Отображаем SpeedCam
                                if (TimeOutSpeedCam >= TO_5sec)
                                {
                                    tSpeedCam = new Thread(UpdateSpeedCam);
                                    tSpeedCam.Start();
                                }
                            }
                            else
                            {
                                //Отображаем количество ближайших SpeedCam
                                if(TimeOutSpeedCam >= TO_5sec)
                                {
                                    tSpeedCamCount = new Thread(UpdateSpeedCamCount);
                                    tSpeedCamCount.Start();
                                }
                            }

                            /***************************** Отправка SMS ***************************************/
                            if (getAS.Equals("1"))
                            {
                                tSMS = new Thread(SendSMS);
                                tSMS.Start();
                            }
                            /***************************** Изменение состояния ********************************/
                            if (TimeOutWriteTreck >= TO_15sec)
                            {
                                IsWriteTreck = true;
                            }
                        }
                        catch { }
                    
                    getState = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_On", "").ToString();
                    // The tick length is TO (1000 ms), and every counter below advances by the
                    // same amount.
                    Thread.Sleep(TO);

                    //Счетчик для передачи SMS
                    TimeOutSMS += TO;

                    //Счетчик для спутников
                    if (TimeOutSatellites < TO_5sec)
                    {
                        TimeOutSatellites += TO;
                    }
                    else
                    {
                        // Reaching 5000 resets to 0 on the following tick, so the work step runs
                        // on one tick in six.
                        TimeOutSatellites = 0;
                    }

                    //Счетчик для Camera
                    if (TimeOutSpeedCam < TO_5sec)
                    {
                        TimeOutSpeedCam += TO;
                    }
                    else
                    {
                        TimeOutSpeedCam = 0;
                    }

                    //Счетчик для записи в лог 
                    if (TimeOutWriteTreck < TO_15sec)
                    {
                        TimeOutWriteTreck += TO;
                    }
                    else
                    {
                        // Reaching 15000 resets to 0 on the following tick, so the flag is raised
                        // on one tick in sixteen.
                        TimeOutWriteTreck = 0;
                    }
                }

            // This order matters: timeouts are restored, the track is flushed, and the registry is
            // reset before the GPS is closed. Close is retried every second until the device
            // reports closed.
            if (getState.Equals("0"))
            {
                try
                {
                    //включаем подсветку
                    EnableBacklight();
                    WriteTrack();
                    UpdateErrorData();

                    // The backlight and suspend values restored here are those saved by
                    // DisableBacklight at start.
                    while (gps.Opened)
                    {
                        gps.Close();
                        Thread.Sleep(TO);
                    }
                }
                catch { }
            }
        }

        #region RUN_UPDATE_DATA

        /// <summary>
        /// Обновляем данные при ошибке
        /// </summary>
        private static void UpdateErrorData()
        {
            // The sensor object is opened, read and disposed only for the handle side effect noted
            // below. The data read is not used.
            SensorData data = new SensorData();
            //Закрываем дескриптор COM порта
            HTCGSensor gss = new HTCGSensor();
            gss.GetSensorData(ref data);
            gss.Dispose();

                ClearSatellitesInfo(0);

                ClearSpeedCam(0);

                try
                {
                    sqlite_conn.Close();
                }
                catch { }

                // These values are the "no data" state the display shows after shutdown. The
                // lat/lon sentinel is also what UpdateData and SendSMS test for.
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatStart", "--°--'--''");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatPrev", "--°--'--''");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatEnd", "--°--'--''");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatStartD", "0");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatPrevD", "0");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatEndD", "0");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonStart", "--°--'--''");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonPrev", "--°--'--''");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonEnd", "--°--'--''");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonStartD", "0");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonPrevD", "0");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonEndD", "0");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Satellites", "--/--");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCams", "--");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SeaAltitude", "--");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Speed", "--");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Course", "---,-°");
                // 400 and 1000 are out-of-range markers for bearing and speed.
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_AzimutD", 400, RegistryValueKind.DWord);
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_CourseD", 400, RegistryValueKind.DWord);
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedD", 1000, RegistryValueKind.DWord);
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Azimut", "---,-°");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_DistStrM", "м.");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_DistStrKM", "км.");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Distancia", "--");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_StartPointName", "");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_ControlDistancia", 10, RegistryValueKind.DWord);
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_NameStartPoint", "");

                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Altimetr1", "1");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Altimetr2", "0");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Altimetr3", "-1");

                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesBig", 0, RegistryValueKind.DWord);
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_RadarBig", 0, RegistryValueKind.DWord);
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_AltimetrBig", 0, RegistryValueKind.DWord);
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_CompassBig", 0, RegistryValueKind.DWord);
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedBig", 0, RegistryValueKind.DWord);

                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_MaxSpeedVisible", 0, RegistryValueKind.DWord);
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_StatMaxSpeed", "0");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_StatAverSpeed", "0");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_StatDistance", "0");
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_StatTimeMarshrut", "0");

                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_PDOP", 0, RegistryValueKind.DWord);
                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_HDOP", 0, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Resets camera slots j + 1 to 10; slots below j keep their values.
        /// </summary>
        private static void ClearSpeedCam(int j)
        {
            //Обнуляем данные
            for (int i = j; i < 10; i++)
            {
                try
                {
                    // Slots are numbered from 1, so slot j + 1 is the first one reset.
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCam_X_" + (i + 1).ToString(), 0, RegistryValueKind.DWord);
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCam_Y_" + (i + 1).ToString(), 0, RegistryValueKind.DWord);
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCam_Speed_" + (i + 1).ToString(), 0, RegistryValueKind.DWord);
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCam_DirType_" + (i + 1).ToString(), 0, RegistryValueKind.DWord);
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCam_Direction_" + (i + 1).ToString(), 0, RegistryValueKind.DWord);
                }
                catch { }
            }
            // The published count equals the first reset slot index, that is, the number of
            // cameras kept.
            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCams", j.ToString());
        }

        private static void UpdateSpeedCam()
        {
            double minx, miny, maxx, maxy;
            int SC_RPX = 211, i = 0;
            double SC_POW = 0;

            int SPC_BALL2D_X = 235;
            int SPC_BALL2D_Y = -235;

            double Distancia;
            double A;

                try
                {
                    // A stored radius of 0 is replaced by 500 m and written back, so later reads,
                    // including UpdateSpeedCamCount, see 500.
                    int MR = Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_SpeedCam_Distance", 0));
                    if (MR == 0)
                    {
                        Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCam_Distance", 500, RegistryValueKind.DWord);
                        MR = Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_SpeedCam_Distance", 0));
                    }

                    // Bearings 315° and 135° reach the north-west and south-east corners at MR
                    // metres along the diagonal. The search box therefore spans about MR * cos45°
                    // (≈ 354 m for MR = 500) each way from the current fix in latitude.
                    maxy = LatPointM_Ball_WGS84(315, MR, phiEndD);
                    miny = LatPointM_Ball_WGS84(135, MR, phiEndD);
                    // Longitude bounds use the current latitude, so the box narrows in degrees
                    // toward the poles.
                    minx = LongPointM_Ball_WGS84(315, MR, lamEndD, phiEndD);
                    maxx = LongPointM_Ball_WGS84(135, MR, lamEndD, phiEndD);

                    sqlite_cmd = sqlite_conn.CreateCommand();
                    // The current culture may print a comma as the decimal separator; SQL numeric
                    // literals need a dot, hence the Replace on every bound.
                    sqlite_cmd.CommandText = "select * from speedcam where ((y>=" + miny.ToString().Replace(",", ".")
                                                                            + ") and (y<=" + maxy.ToString().Replace(",", ".")
                                                                            + ")) and ((x>=" + minx.ToString().Replace(",", ".")
                                                                                       + ") and (x<=" + maxx.ToString().Replace(",", ".")
                                                                                       + "))";
                    sqlite_datareader = sqlite_cmd.ExecuteReader();

                    // Pixels per metre on the radar plot. For example, 211 / 500 = 0.422 px/m, so
                    // a camera 250 m away is drawn about 105 px from the centre.
                    SC_POW = Convert.ToDouble(SC_RPX) / MR;
                    while (sqlite_datareader.Read())
                    {
                        // At most 10 cameras are published, matching the 10 registry slots that
                        // ClearSpeedCam resets.
                        if (i < 10)
                        {
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCam_Speed_" + (i + 1).ToString(), sqlite_datareader["speed"], RegistryValueKind.DWord);
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCam_DirType_" + (i + 1).ToString(), sqlite_datareader["dirtype"], RegistryValueKind.DWord);
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCam_Direction_" + (i + 1).ToString(), sqlite_datareader["direction"], RegistryValueKind.DWord);
                            
                            //Расчет координат Speedcam для экрана
                            A = AzPoint_Ball(phiEndD, lamEndD, Convert.ToDouble(sqlite_datareader["y"]), Convert.ToDouble(sqlite_datareader["x"]));
                            // The distance feeds the plot radius; together with SC_POW, a camera
                            // at MR metres lands 211 px from the centre.
                            Distancia = DistPointM_Ball_WGS84(phiEndD, lamEndD, Convert.ToDouble(sqlite_datareader["y"]), Convert.ToDouble(sqlite_datareader["x"]));

                            int dimx = 0;
                            int dimy = 0;

                            // Screen offset from the plot centre (235, -235) by bearing, with east
                            // to the right in every quadrant. A bearing of -1 from a failed
                            // AzPoint_Ball matches no branch, and the camera keeps dimx = dimy = 0.
                            if ((A >= 0 & A < 90) || (A > 270 & A <= 360))
                            {
                                dimx = Convert.ToInt32(Math.Round(SPC_BALL2D_X + Math.Sin(DegToRad(A)) * Distancia * SC_POW, 0));
                                dimy = Convert.ToInt32(Math.Round(SPC_BALL2D_Y - Math.Cos(DegToRad(A)) * Distancia * SC_POW, 0));
                            }

                            if (A >= 90 & A < 270)
                            {
                                dimx = Convert.ToInt32(Math.Round(SPC_BALL2D_X + Math.Sin(DegToRad(A)) * Distancia * SC_POW, 0));
                                dimy = Convert.ToInt32(Math.Round(SPC_BALL2D_Y - Math.Cos(DegToRad(A)) * Distancia * SC_POW, 0));
                            }

                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCam_X_" + (i + 1).ToString(), dimx, RegistryValueKind.DWord);
                            // The centre Y is kept negative during the maths, so the stored value
                            // is negated to give a positive screen coordinate.
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCam_Y_" + (i + 1).ToString(), -dimy, RegistryValueKind.DWord);

                            // The bearing is rounded to a whole degree; a failed -1 is stored as
                            // -1.
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCam_Azimuth_" + (i + 1).ToString(), Math.Round(A, 0), RegistryValueKind.DWord);
                            
                            i++;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // i is at most 10 here because the read loop stops at ten rows.
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCams", i.ToString());
                    // Slots from i onward still hold cameras from the previous pass; they are
                    // zeroed so the display shows only the current i entries.
                    if(i<10)
                    {
                        ClearSpeedCam(i);
                    }

                    // The reader is closed only on success; after an exception it stays open until
                    // replaced on the next pass.
                    sqlite_datareader.Close();
                }
                catch { }
        }

        private static void UpdateSpeedCamCount()
        {
            int Sp = 0;
            double minx, miny, maxx, maxy;
            // A radius not stored yet counts as the 500 m that UpdateSpeedCam also takes.
            int MR = Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_SpeedCam_Distance", 500));

                try
                {
                    maxy = LatPointM_Ball_WGS84(315, MR, phiEndD);
                    miny = LatPointM_Ball_WGS84(135, MR, phiEndD);
                    minx = LongPointM_Ball_WGS84(315, MR, lamEndD, phiEndD);
                    maxx = LongPointM_Ball_WGS84(135, MR, lamEndD, phiEndD);

                    sqlite_cmd = sqlite_conn.CreateCommand();
                    sqlite_cmd.CommandText = "select count(x) as countcam from speedcam where ((y>=" + miny.ToString().Replace(",", ".")
                                                                            + ") and (y<=" + maxy.ToString().Replace(",", ".")
                                                                            + ")) and ((x>=" + minx.ToString().Replace(",", ".")
                                                                                       + ") and (x<=" + maxx.ToString().Replace(",", ".")
                                                                                       + "))";
                    // The query yields one row with the count. A read failure publishes 0 rather
                    // than leaving the previous count.
                    sqlite_datareader = sqlite_cmd.ExecuteReader();
                    try
                    {
                        while (sqlite_datareader.Read())
                        {
                            Sp = Convert.ToInt32(sqlite_datareader["countcam"]);
                        }
                    }
                    catch { Sp = 0; }
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCams", Sp.ToString());

                    // The reader is closed only on success, as in UpdateSpeedCam.
                    sqlite_datareader.Close();
                }
                catch { }
        }

        /// <summary>
        /// Выключаем подсветку
        /// </summary>
        private static void DisableBacklight()
        {
            //Get backlight time before turning off
            BatteryTimeOut = Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyNameHTCLight, "BatteryTimeout", 0));
            // The current timeouts must be saved before they are zeroed, or EnableBacklight would
            // restore zeros.
            PowerTimeOut = Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyNameHTCLight, "ACTimeout", 0));

            //Get suspend time before turning off
            BatteryTimeDisable = Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyNameHTCPower, "BattSuspendTimeout", 0));
            PowerTimeDisable = Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyNameHTCPower, "ACSuspendTimeout", 0));

            //Set backlight time to 0 (never turn sleep/off)
            Microsoft.Win32.Registry.SetValue(keyNameHTCLight, "BatteryTimeout", 0);
            Microsoft.Win32.Registry.SetValue(keyNameHTCLight, "ACTimeout", 0);

            //Set suspend time to 0 (never turn sleep/off)
            Microsoft.Win32.Registry.SetValue(keyNameHTCPower, "BattSuspendTimeout", 0);
            Microsoft.Win32.Registry.SetValue(keyNameHTCPower, "ACSuspendTimeout", 0);
        }

        /// <summary>
        /// Включяем подсветку
        /// </summary>
        private static void EnableBacklight()
        {
            Microsoft.Win32.Registry.SetValue(keyNameHTCLight, "BatteryTimeout", BatteryTimeOut);
            Microsoft.Win32.Registry.SetValue(keyNameHTCLight, "ACTimeout", PowerTimeOut);

            Microsoft.Win32.Registry.SetValue(keyNameHTCPower, "BattSuspendTimeout", BatteryTimeDisable);
            Microsoft.Win32.Registry.SetValue(keyNameHTCPower, "ACSuspendTimeout", PowerTimeDisable);
        }

        /// <summary>
        /// Очищает спутники
        /// </summary>
        /// <param name="j">
        /// </param>
        private static void ClearSatellitesInfo(int j)
        {
            //Обнуляем данные
            for (int i = j; i < 12; i++)
            {
                try
                {
                    // A char is stored here, while UpdateSatellitesInfo writes the Id as a string.
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesID_" + (i + 1).ToString(), '0');
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesAzimuth_" + (i + 1).ToString(), 0, RegistryValueKind.DWord);
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesElevation_" + (i + 1).ToString(), 0, RegistryValueKind.DWord);
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesSignalStrength_" + (i + 1).ToString(), 0, RegistryValueKind.DWord);
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesCalculate_" + (i + 1).ToString(), 0, RegistryValueKind.DWord);
                    // 235 and 180 are the centre of the satellite plot, so cleared satellites
                    // collapse onto the centre.
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesPosX_" + (i + 1).ToString(), 235, RegistryValueKind.DWord);
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesPosY_" + (i + 1).ToString(), 180, RegistryValueKind.DWord);
                }
                catch { }
            }
        }

        /// <summary>
        /// Обновляет данные по спутникам
        /// </summary>
        private static void UpdateSatellitesInfo()
        {
            // These values are reset inside the valid branch on every pass, so nothing carries
            // over between refreshes.
            int SicleX, SicleY, SicleZ, MaxElev=0, BdChSat=146,dimx,dimy;
            double z7;
            int SPS_BALL2D_X=235, SPS_BALL2D_Y=-180;
            Satellite[] satInSol;
            Satellite[] satInView;
                // With no fix or an invalid satellite count, the slots keep their previous values.
                if (position != null)
                {
                    if (position.SatelliteCountValid)
                    {
                        /***************************** Спутники **********************************/

                        SicleX = 0;
                        SicleY = 0;
                        SicleZ = 0;
                        MaxElev = 0;
                        BdChSat = 146;
                        z7 = 0;
                        SPS_BALL2D_X = 235;
                        SPS_BALL2D_Y = -180;

                        satInView = position.GetSatellitesInView();
                        satInSol = position.GetSatellitesInSolution();

                        // The loop indexes satInSol up to SatelliteCount. The in-solution array
                        // must hold at least that many entries, or the exception escapes this
                        // method into the main loop's catch.
                        for (SicleX = 0; SicleX < position.SatelliteCount; SicleX++)
                        {
                            // MaxElev is the highest elevation among the used satellites and sets
                            // the plot scale below.
                            if (MaxElev < satInSol[SicleX].Elevation)
                            {
                                MaxElev = satInSol[SicleX].Elevation;
                            }
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesID_" + (SicleX + 1).ToString(), satInSol[SicleX].Id.ToString());
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesAzimuth_" + (SicleX + 1).ToString(), satInSol[SicleX].Azimuth, RegistryValueKind.DWord);
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesElevation_" + (SicleX + 1).ToString(), satInSol[SicleX].Elevation, RegistryValueKind.DWord);
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesSignalStrength_" + (SicleX + 1).ToString(), satInSol[SicleX].SignalStrength, RegistryValueKind.DWord);

                            // A satellite is marked as used in the fix when its Id also appears
                            // among the first SatelliteCount entries of the in-view list.
                            for (SicleY = 0; SicleY < position.SatelliteCount; SicleY++)
                            {
                                if (satInSol[SicleX].Id == satInView[SicleY].Id)
                                {
                                    //Отображает значки спутников в которых считается ответ
                                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesCalculate_" + (SicleX + 1).ToString(), 1, RegistryValueKind.DWord);
                                }
                            }
                        }

                        //Расчет координат спутников
                        z7 = Convert.ToDouble(BdChSat) / (MaxElev + 5);

                        for (SicleX = 0; SicleX < position.SatelliteCount; SicleX++)
                        {
                            dimx = 0;
                            dimy = 0;

                            if ((satInSol[SicleX].Azimuth >= 0 & satInSol[SicleX].Azimuth < 90) || (satInSol[SicleX].Azimuth > 270 & satInSol[SicleX].Azimuth <= 360))
                            {
                                // Each icon is placed 16 px left of and 16 px below its computed
                                // point. The Y value is negated on storage, as for speed cameras.
                                dimx = Convert.ToInt32(Math.Round(SPS_BALL2D_X + Math.Sin(DegToRad(satInSol[SicleX].Azimuth)) * satInSol[SicleX].Elevation * z7, 0))-16;
                                dimy = Convert.ToInt32(Math.Round(SPS_BALL2D_Y - Math.Cos(DegToRad(satInSol[SicleX].Azimuth)) * satInSol[SicleX].Elevation * z7, 0))+16;
                            }


                            if (satInSol[SicleX].Azimuth >= 90 & satInSol[SicleX].Azimuth < 270)
                            {
                                dimx = Convert.ToInt32(Math.Round(SPS_BALL2D_X + Math.Sin(DegToRad(satInSol[SicleX].Azimuth)) * satInSol[SicleX].Elevation * z7, 0))-16;
                                dimy = Convert.ToInt32(Math.Round(SPS_BALL2D_Y - Math.Cos(DegToRad(satInSol[SicleX].Azimuth)) * satInSol[SicleX].Elevation * z7, 0))+16;
                            }

                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesPosX_" + (SicleX + 1).ToString(), dimx, RegistryValueKind.DWord);
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SatellitesPosY_" + (SicleX + 1).ToString(), -dimy, RegistryValueKind.DWord);
                        }

                        // After the loop SicleX equals SatelliteCount, so only the slots above the
                        // current satellites, up to 12, are reset.
                        if (position.SatelliteCount < 12)
                        {
                            ClearSatellitesInfo(SicleX);
                        }
                    }
                }
        }

        #endregion

        #region UPDATE_DATA

        /// <summary>
        /// Обновляет данные
        /// </summary>
        private static void UpdateData()
        {
            // ПЕРЕМЕННЫЕ
            string formatTrack;
            //формирование строки маршрута на разных языках
            if (gps.Opened)
            {
                try
                {
                    //Формат данных маршрута
                    formatTrack = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_FormatTrack", "0").ToString();
                    string strBuildInfo = "";
                    string smLat = "";
                    string smLon = "";
                    double avrS = 0;

                    /*********работа с данными устройства*********************************************/                
                    if (device != null)
                    {
                        //тут формируется строка о состоянии Имя службы - Состояние(ON/OFF) и состояние Device(OFF/"Каким-то образом работает")
                        strBuildInfo += device.FriendlyName + " " + device.ServiceState + ", " + device.DeviceState + "\n";
                    }

                    /*********работа с данными спутникового местоположения***************************/
                    if (position != null)
                    {
                        if (position.SpeedValid)
                        {
                            // Speed is position.Speed / 1.852 rounded to one place; this is the
                            // value written into the track. The registry value below uses Speed *
                            // 3600 / 1852 instead; for example, 10 gives 19.4.
                            Speed = Math.Round((position.Speed / 1.852), 1).ToString();

                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Speed", Math.Round(((position.Speed * 3600) / NauticalMile), 1).ToString());
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SpeedD", Math.Round(((position.Speed * 3600) / NauticalMile), 0), RegistryValueKind.DWord);

                            //MAX SPEED
                            if (StatMaxSpeed < position.Speed)
                            {
                                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_StatMaxSpeed", Math.Round(((position.Speed * 3600) / NauticalMile), 1).ToString());
                                StatMaxSpeed = position.Speed;
                            }

                            if (position.LatitudeInDegreesMinutesSeconds.IsPositive)
                            {
                                smLat = "N";
                            }
                            else
                            {
                                smLat = "S";
                            }

                            phiStart = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_LatStart", "--°--'--''").ToString();
                            // Prev is read from the End value before End is overwritten below.
                            // Reordering these reads would make Prev equal to the current fix and
                            // the course meaningless.
                            phiPrev = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_LatEnd", "").ToString();
                            phiEnd = position.LatitudeInDegreesMinutesSeconds.Degrees + "°" + position.LatitudeInDegreesMinutesSeconds.Minutes + "'" + Math.Round(position.LatitudeInDegreesMinutesSeconds.Seconds).ToString() + "'' " + smLat;

                            phiStartD = Convert.ToDouble(Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_LatStartD", "0"));
                            phiPrevD = Convert.ToDouble(Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_LatEndD", "0"));
                            phiEndD = position.Latitude;

                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatStart", phiStart);
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatPrev", phiPrev);
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatEnd", phiEnd);

                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatStartD", phiStartD.ToString());
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatPrevD", phiPrevD.ToString());
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatEndD", phiEndD.ToString());

                            // "--°--'--''" is the sentinel written by UpdateErrorData on shutdown.
                            // The first fix after it becomes the new start point for the distance
                            // and azimuth shown.
                            if(phiStart.Equals("--°--'--''"))
                            {
                                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatStart", phiEnd);
                                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LatStartD", phiEndD.ToString());
                            }

                            if (position.LongitudeInDegreesMinutesSeconds.IsPositive)
                            {
                                smLon = "E";
                            }
                            else
                            {
                                smLon = "W";
                            }

                            lamStart = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_LonStart", "--°--'--''").ToString();				
                            lamPrev = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_LonEnd", "").ToString();	
                            lamEnd = position.LongitudeInDegreesMinutesSeconds.Degrees + "°" + position.LongitudeInDegreesMinutesSeconds.Minutes + "'" + Math.Round(position.LongitudeInDegreesMinutesSeconds.Seconds).ToString() + "'' " + smLon;

                            lamStartD = Convert.ToDouble(Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_LonStartD", "0"));
                            lamPrevD = Convert.ToDouble(Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_LonEndD", "0"));
                            lamEndD = position.Longitude;

                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonStart", lamStart);
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonPrev", lamPrev);
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonEnd", lamEnd);

                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonStartD", lamStartD.ToString());
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonPrevD", lamPrevD.ToString());
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonEndD", lamEndD.ToString());

                            if(lamStart.Equals("--°--'--''"))
                            {
                                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonStart", lamEnd);
                                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_LonStartD", lamEndD.ToString());
                            }

                            // phi1 = -1 marks "no previous fix". The first fix sets both segment
                            // ends to itself, so the first added segment length is 0.
                            if (phi1 == -1)
                            {
                                phi1 = position.Latitude;
                                lam1 = position.Longitude;
                                phi2 = position.Latitude;
                                lam2 = position.Longitude;
                            }
                            else
                            {
                                phi2 = position.Latitude;
                                lam2 = position.Longitude;
                            }


                            /***********************/

                            if (position.SatellitesInSolutionValid && position.SatellitesInViewValid && position.SatelliteCountValid)
                            {
                                // The display shows used/visible, for example "7/11".
                                SatelliteViewCount = position.GetSatellitesInView().Length.ToString();
                                SatelliteCount = position.GetSatellitesInSolution().Length.ToString();

                                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Satellites",SatelliteCount + "/" + SatelliteViewCount);
                            }

                            // DOP values are stored as DWords, so any fractional part is not kept.
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_PDOP", position.PositionDilutionOfPrecision, RegistryValueKind.DWord);
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_HDOP", position.HorizontalDilutionOfPrecision, RegistryValueKind.DWord);

                            if (position.TimeValid)
                            {
                                // 01.01.1900 marks "no time yet". The first valid time becomes the
                                // route start, and diff is measured from it.
                                if (dt1 == DateTime.Parse("01.01.1900"))
                                {
                                    dt1 = position.Time;
                                    dt2 = position.Time;
                                }
                                else
                                {
                                    dt2 = position.Time;
                                }

                                diff = dt2 - dt1;

                                // Only Hours, Minutes and Seconds are shown, so a route longer
                                // than 24 h wraps; for example, 25 h 3 min shows as 01:03:00.
                                string MKhour = Convert.ToString(diff.Hours);
                                if (MKhour.Length < 2)
                                {
                                    MKhour = "0" + MKhour;
                                }

                                string MKmin = (diff.Minutes).ToString();
                                if (MKmin.Length < 2)
                                {
                                    MKmin = "0" + MKmin;
                                }

                                string MKsec = (diff.Seconds).ToString();
                                if (MKsec.Length < 2)
                                {
                                    MKsec = "0" + MKsec;
                                }

                                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_StatTimeMarshrut", MKhour + ":" + MKmin + ":" + MKsec);

                                // BL_GPS_SynchroTime is a one-shot request. The clock is set once
                                // from the GPS time and the flag is cleared.
                                if (Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_SynchroTime", 0)) == 1)
                                {
                                    SetTime(position.Time);
                                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SynchroTime", 0, RegistryValueKind.DWord);
                                }
                            }

                            SeaAltitude = position.SeaLevelAltitude.ToString();
                            // The published altitude is an empty string; the numeric altitude is
                            // shown through the Altimetr keys.
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_SeaAltitude", "");

                            //ALT MIN && MAX
                            if (SeaAltitudeMin >= position.SeaLevelAltitude)
                            {
                                SeaAltitudeMin = position.SeaLevelAltitude;
                            }

                            if (SeaAltitudeMax <= position.SeaLevelAltitude)
                            {
                                SeaAltitudeMax = position.SeaLevelAltitude;
                            }

                            // Altimetr1 holds the maximum, Altimetr2 the current altitude and
                            // Altimetr3 the minimum, each rounded to whole metres.
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Altimetr1", Math.Round(SeaAltitudeMax, 0).ToString());
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Altimetr2", Math.Round(position.SeaLevelAltitude, 0).ToString());
                            Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Altimetr3", Math.Round(SeaAltitudeMin, 0).ToString());

                            // Course, azimuth, distance, average speed and track points are
                            // updated only while Speed > 0. When stationary, the previous values
                            // stay published.
                            if (position.Speed > 0)
                            {
                                // Course is the bearing from the previous fix to the current one.
                                // Azimut below is the bearing from the current fix back to the
                                // start point.
                                Course = Math.Round(AzPoint_Ball(phiPrevD, lamPrevD, phiEndD, lamEndD)).ToString();

                                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Course", Course + "°");
                                // Course holds the bearing rounded to a whole number, so the
                                // decimal conversion gets an integer string in any culture.
                                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_CourseD", Convert.ToDecimal(Course), RegistryValueKind.DWord);

                                Azimut = (Math.Round(AzPoint_Ball(phiEndD, lamEndD, phiStartD, lamStartD), 1)).ToString ()+ "°";
                                AzimutD = Math.Round(AzPoint_Ball(phiEndD, lamEndD, phiStartD, lamStartD),0);

                                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Azimut", Azimut);
                                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_AzimutD", AzimutD, RegistryValueKind.DWord);

                                string textPart = "";
                                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_DistStrM", "м.");
                                Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_DistStrKM", "км.");

                                DistanciaD=Math.Round(DistPointM_Ball_WGS84(phiStartD, lamStartD, phiEndD, lamEndD), 1);//v m

                                    // Below 1000 m the distance is shown in metres, otherwise in
                                    // kilometres to one decimal. For example, 1234.5 m shows as
                                    // 1.2 plus the km suffix.
                                    if (DistanciaD < 1000)
                                    {
                                        textPart = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_DistStrM", "м.").ToString();
                                        // The suffix is read back from the registry value just
                                        // written, so the shown unit follows that key.
                                        Distancia = DistanciaD.ToString()+textPart;// v m
                                        Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Distancia", Distancia);
                                    }
                                    else
                                    {
                                        textPart = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_DistStrKM", "км.").ToString();
                                        Distancia = Math.Round(DistanciaD / 1000, 1).ToString() + textPart; //v km
                                        Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_Distancia", Distancia);
                                    }

                                    /***************Растояние*******************/
                                    StatDistance = StatDistance + Math.Round(DistPointM_Ball_WGS84(phi1, lam1, phi2, lam2), 1);
                                    if (StatDistance < 1000)
                                    {
                                        textPart = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_DistStrM", " м.").ToString();
                                        // The stat string puts a space before the unit, unlike
                                        // BL_GPS_Distancia.
                                        Distancia = StatDistance.ToString() + ' ' + textPart; //v m
                                        Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_StatDistance", Distancia);
                                    }
                                    else
                                    {
                                        textPart = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_DistStrKM", " км.").ToString();
                                        Distancia = Math.Round(StatDistance / 1000, 1).ToString() + ' ' + textPart; //v km
                                        Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_StatDistance", Distancia);
                                    }

                                    // The segment start advances only here, so fixes taken while
                                    // stopped are bridged by the next moving segment.
                                    phi1 = phi2;
                                    lam1 = lam2;

                                    // position.Speed is summed raw and converted only when
                                    // published.
                                    StatAverSpeedSum += position.Speed;
                                    StatAverSpeedCount++;

                                    // This is the mean of the sampled speeds, one per moving tick,
                                    // not distance over time.
                                    avrS = Math.Round(StatAverSpeedSum / StatAverSpeedCount, 1);

                                    // The average is rounded to one place in raw units before
                                    // conversion, so the shown value carries two roundings.
                                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_StatAverSpeed", Math.Round(((avrS * 3600)/NauticalMile),1).ToString());

                                    // IsWriteTreck is raised by the main loop every 16 ticks and
                                    // lowered here only when recording is on. While recording is
                                    // off it stays raised, and the first moving tick after
                                    // recording starts writes a point at once.
                                    if (IsWriteTreck)
                                    {
                                        if (Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_RecordTrackOn", "0")) > 0)
                                        {
                                            IsWriteTreck = false;
                                            // The counter restarts here, so the next point comes
                                            // up to 16 ticks later.
                                            TimeOutWriteTreck = 0;

                                            // Track timestamps use local time, with every field
                                            // zero-padded to two digits except the year.
                                            Den = position.Time.ToLocalTime().Day.ToString();
                                            if (Den.Length < 2)
                                            {
                                                Den = "0" + Den;
                                            }
                                            Mesyac = position.Time.ToLocalTime().Month.ToString();
                                            if (Mesyac.Length < 2)
                                            {
                                                Mesyac = "0" + Mesyac;
                                            }
                                            God = position.Time.ToLocalTime().Year.ToString();
                                            Chasy = position.Time.ToLocalTime().Hour.ToString();
                                            if (Chasy.Length < 2)
                                            {
                                                Chasy = "0" + Chasy;
                                            }
                                            Minuty = position.Time.ToLocalTime().Minute.ToString();
                                            if (Minuty.Length < 2)
                                            {
                                                Minuty = "0" + Minuty;
                                            }
                                            Secundy = position.Time.ToLocalTime().Second.ToString();
                                            // Seconds are zero-padded like the other fields, so
                                            // every timestamp has a fixed width.
                                            if (Secundy.Length < 2)
                                            {
                                                Secundy = "0" + Secundy;
                                            }

                                            // "0" means GPX; any other value means KML. WriteTrack
                                            // reads the same key, so changing it mid-route mixes
                                            // formats in one file.
                                            if (formatTrack.Equals("0"))
                                            {
                                                // Coordinates use the current culture here; the
                                                // commas are turned into dots only when the file is
                                                // written.
                                                StringMarshrut = StringMarshrut + "              <trkpt lat=\"" + phiEndD.ToString() + "\" lon=\"" + lamEndD.ToString() + "\">\n";
                                                StringMarshrut = StringMarshrut + "                  <ele>" + SeaAltitude + "</ele>\n";
                                                StringMarshrut = StringMarshrut + "                  <time>" + God + "-" +
                                                                                                             Mesyac + "-" +
                                                                                                             Den + "T" +
                                                                                                             Chasy + ":" +
                                                                                                             Minuty + ":" +
                                                                                                             Secundy + "</time>\n";
                                                StringMarshrut = StringMarshrut + "                  <speed>" + Speed + "</speed>\n";
                                                StringMarshrut = StringMarshrut + "                  <course>" + Course + "</course>\n";
                                                StringMarshrut = StringMarshrut + "              </trkpt>\n";
                                            }
                                            else
                                            {
                                                // KML coordinates are written as lon,lat,alt with
                                                // dots as separators. Every point is also added to
                                                // StringMarshrut, which is written inside the KML
                                                // file as well.
                                                StringTrack = StringTrack + "\t\t\t            " + lamEndD.ToString().Replace(",", ".") + "," + phiEndD.ToString().Replace(",", ".") + "," + SeaAltitude.Replace(",", ".") + "    \n";
                                                StringMarshrut = StringMarshrut + "              <trkpt lat=\"" + phiEndD.ToString() + "\" lon=\"" + lamEndD.ToString() + "\">\n";
                                                StringMarshrut = StringMarshrut + "                  <ele>" + SeaAltitude + "</ele>\n";
                                                StringMarshrut = StringMarshrut + "                  <time>" + God + "-" +
                                                                                                             Mesyac + "-" +
                                                                                                             Den + "T" +
                                                                                                             Chasy + ":" +
                                                                                                             Minuty + ":" +
                                                                                                             Secundy + "</time>\n";
                                                StringMarshrut = StringMarshrut + "                  <speed>" + Speed + "</speed>\n";
                                                StringMarshrut = StringMarshrut + "                  <course>" + Course + "</course>\n";
                                                StringMarshrut = StringMarshrut + "              </trkpt>\n";
                                            }
                                        }
                                    }
                            }
                        }
                    }
                }
                catch {}
            }
        }

        /// <summary>
        /// Записывает MARSHRYT !!!
        /// </summary>
        private static void WriteTrack()
        {
                //Записываем XML
            if (Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_RecordTrackOn", "0")) > 0)
            {
                // Nothing is written when no point was recorded, but the record flag is still
                // cleared below.
                if (StringMarshrut.Length > 0)
                {
                    //Формат данных маршрута
                    string formatTrack = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_FormatTrack", "0").ToString();
                    string pathTrack = "";
                    Den = DateTime.Now.Day.ToString();
                    if (Den.Length < 2)
                    {
                        Den = "0" + Den;
                    }
                    Mesyac = DateTime.Now.Month.ToString();
                    if (Mesyac.Length < 2)
                    {
                        Mesyac = "0" + Mesyac;
                    }
                    // The year is not padded; all other fields get two digits.
                    God = DateTime.Now.Year.ToString();
                    Chasy = DateTime.Now.Hour.ToString();
                    if (Chasy.Length < 2)
                    {
                        Chasy = "0" + Chasy;
                    }
                    Minuty = DateTime.Now.Minute.ToString();
                    if (Minuty.Length < 2)
                    {
                        Minuty = "0" + Minuty;
                    }
                    Secundy = DateTime.Now.Second.ToString();
                    if (Secundy.Length < 2)
                    {
                        Secundy = "0" + Secundy;
                    }

                    string txt = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_PathTrack", "").ToString();
                    if (txt.Trim().Equals(""))
                    {
                        // An empty path falls back to \ManilaTracks and persists it. A user-set
                        // path is used as given and is not created if missing.
                        Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_PathTrack", "\\ManilaTracks");
                        pathTrack = "\\ManilaTracks";
                        if (!Directory.Exists(pathTrack))
                        {
                            Directory.CreateDirectory(pathTrack);
                        }
                    }
                    else
                    {
                        pathTrack = txt;
                    }
                    // A trailing backslash is added so the file name joins correctly.
                    if (!pathTrack.EndsWith("\\"))
                    {
                        pathTrack = pathTrack + "\\";
                    }
                    // Y_ marks GPX output and G_ marks KML output in the file name.
                    string fileTrack = "";
                    string prefixTrack = "BL_";

                    if (formatTrack == "0")
                    {
                        prefixTrack = prefixTrack + "Y_";
                    }
                    else
                    {
                        prefixTrack = prefixTrack + "G_";
                    }

                    //путь к записываемому файлу
                    if (formatTrack == "0")
                    {
                        // The file name follows the pattern BL_Y_yyyyMMdd_HHmmss.gpx, or
                        // BL_G_..._.kml. It uses the time of writing, not the route start.
                        fileTrack = pathTrack + prefixTrack + God + Mesyac + Den + "_" + Chasy + Minuty + Secundy + ".gpx";
                    }
                    else
                    {
                        fileTrack = pathTrack + prefixTrack + God + Mesyac + Den + "_" + Chasy + Minuty + Secundy + ".kml";
                    }

                    // The file name without its extension doubles as the GPX track name.
                    string headTrack = prefixTrack + God + Mesyac + Den + "_" + Chasy + Minuty + Secundy;

                    try
                    {
                    //Получаем доступ к файлу и записываем в него
                    //Если файл не получается создать - инициируем исключение
                    FileStream fileStr = new FileStream(fileTrack, FileMode.Append, FileAccess.Write, FileShare.Write);
                    fileStr.Close();
                    // Открываем файл для записи в него
                    using (StreamWriter tw = new StreamWriter(fileTrack, true, Encoding.ASCII))
                    {
                    if (formatTrack == "0")
                    {
                        tw.WriteLine("<?xml version=\"1.0\"?>");
                        // The header and namespace are fixed GPX 1.0; the speed and course
                        // elements in each point come from that schema version.
                        tw.WriteLine("  <gpx creator=\"GPS Visualizer http://www.gpsvisualizer.com/\" version=\"1.0\" xmlns=\"http://www.topografix.com/GPX/1/0\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.topografix.com/GPX/1/0 http://www.topografix.com/GPX/1/0/gpx.xsd\">");
                        tw.WriteLine("      <trk>");
                        tw.WriteLine("          <name>" + headTrack + "</name>");
                        tw.WriteLine("          <trkseg>");
                        // Commas in the whole GPX body become dots, fixing coordinates and values
                        // printed with a comma decimal separator.
                        StringMarshrut = StringMarshrut.Replace(",", ".");
                        tw.WriteLine(StringMarshrut);
                        tw.WriteLine("          </trkseg>");
                        tw.WriteLine("      </trk>");
                        tw.WriteLine("  </gpx>");
                    }
                    else
                    {
                        tw.WriteLine("<?xml version='1.0' encoding='UTF-8'?>");
                        // The KML body holds the coordinate line, followed by a copy of the points
                        // in GPX trkpt form.
                        tw.WriteLine("  <kml xmlns='http://earth.google.com/kml/2.1'>");
                        tw.WriteLine("\t    <Folder>");
                        tw.WriteLine("\t\t    <Placemark id='linestring1'>");
                        tw.WriteLine("  \t\t    <name>Manila GPS Tracker</name>");
                        tw.WriteLine("  \t\t    <description>The route is constructed Manila GPS Tracker.</description>");
                        tw.WriteLine("\t    \t    <Style id=\"linestyleExample\">");
                        tw.WriteLine("\t    \t    <LineStyle>");
                        tw.WriteLine("\t    \t    \t<color>7fff0000</color>");
                        tw.WriteLine("\t    \t    \t<width>4</width>");
                        tw.WriteLine("\t    \t    </LineStyle>");
                        tw.WriteLine("\t    \t    </Style>");
                        tw.WriteLine("\t    \t    <LineString>");
                        tw.WriteLine("\t    \t    \t<extrude>1</extrude>");
                        tw.WriteLine("\t    \t    \t<altitudeMode>relativeToGround</altitudeMode>");
                        tw.WriteLine("\t\t\t        <coordinates>");
                        tw.WriteLine(StringTrack);
                        tw.WriteLine("\t\t\t        </coordinates>");
                        tw.WriteLine("\t\t        </LineString>");
                        tw.WriteLine("\t\t    </Placemark>");
                        tw.WriteLine("      </Folder>");
                        tw.WriteLine("      <trk>");
                        tw.WriteLine("          <trkseg>");
                        tw.WriteLine(StringMarshrut);
                        tw.WriteLine("          </trkseg>");
                        tw.WriteLine("      </trk>");
                        tw.WriteLine("</kml>");
                    }
                        // The file is written in ASCII, so any non-ASCII character in the content
                        // becomes '?'.
                        tw.Flush();
                        tw.Close();
                    }
                    }
                    catch { }
                }
            }
                    // The record flag is cleared whether or not a file was written, so each start
                    // needs recording re-enabled or AutoRecordTrack.
                    Microsoft.Win32.Registry.SetValue(keyLocalDC, "BL_GPS_RecordTrackOn", "0");
        }

        /// <summary>
        /// Отправляем SMS
        /// </summary>
        private static void SendSMS()
        {
            Lat = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_LatEnd", "").ToString();
            Lon = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_LonEnd", "").ToString();
            // AutoSend is read but not used in this method.
            AutoSend = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_SendSMSAuto", "").ToString();
            PhoneSend = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_PROG_PARAM1000", "").ToString();
            // BL_GPS_SendSMSTime is in seconds, while the loop counts milliseconds. For example,
            // 60 becomes 60000, about 60 ticks. An empty or non-numeric interval sends nothing,
            // rather than ending the tracker from this thread.
            try
            {
                TimeOutSend = (Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_SendSMSTime", "").ToString()))*TO_1sec;
            }
            catch
            {
                return;
            }
            Recipient = Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_SendSMSRecipient", "").ToString();

            DateTime now = DateTime.Now;
            string sbDate = now.ToShortDateString();
            // The time of day is printed in full, fractional seconds included.
            string sbTime = now.TimeOfDay.ToString();

            // The counter resets only when the interval is reached, even if no message is sent
            // because the number is empty or there is no fix.
            if (TimeOutSMS >= TimeOutSend)
            {
                TimeOutSMS = 0;
                if (PhoneSend.Length > 0)
                {
                    // No message is sent until both coordinates have left the shutdown sentinel.
                    if (!Lat.Equals("--°--'--''") & !Lon.Equals("--°--'--''"))
                    {
                        //Отправка СМС
                        string sbSMS = "";
                        sbSMS = sbSMS + SbDate + " - " + sbDate;
                        sbSMS = sbSMS + ", " + SbTime + " - " + sbTime;
                        sbSMS = sbSMS + ", " + SbLat + " - " + Lat;
                        sbSMS = sbSMS + ", " + SbLon + " - " + Lon;
                        sbSMS = sbSMS + ". " + Recipient + " (" + SbAS + ")";

                        MessageBody = sbSMS;

                        // The body includes the localized labels loaded by Localization; if a
                        // label was missing, its place is an empty string.
                        Microsoft.Wireless.SMS.SendMessage(PhoneSend, MessageBody);
                    }
                }
            }
        }

        /// <summary>
        /// This constructor is never called; every member is static.
        /// </summary>
        public Program()
        {
        }

        #endregion
    }
}
