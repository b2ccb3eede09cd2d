/*
 * Polls a G-sensor while a registry flag under HKCU\Software\HTC\Manila is 1, writing its X and Y
 * angles and the Y offset from a stored baseline back to that key about every 900 ms. Main first
 * launches a helper executable if it exists, then enters the polling loop. When the flag reads 0,
 * the values are reset and the sensor is disposed.
 */
using System;
using System.Threading;
using htcGS;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.IO;


namespace GarreDor
{
    class Program
    {
        private const string HKCU_Root = "HKEY_CURRENT_USER";

        private const string subkeyHTC = @"Software\HTC\Manila";




        private const string keyLocalDC = HKCU_Root + "\\" + subkeyHTC;


        /// <summary>
        /// Read once when the class initialises, defaulting to 90 if the value is absent, so later
        /// registry edits take effect only after a restart.
        /// </summary>
        public static int gorizont0 = Convert.ToInt32(Registry.GetValue(keyLocalDC, "BL_GPS_Gorizont0", 90));
        public static int gorizont;

        public static HTCGSensor gsensor = new HTCGSensor();
        public static SensorData sd;

        static void Main(string[] args)
        {
            DeleteIcon();
            Start(); // Основной
         }



         static void DeleteIcon()
         {
             string path_DraleVex_CloseIconConsole = @"\Windows\DraleVex_CloseIconConsole.exe";
             if (File.Exists(path_DraleVex_CloseIconConsole))
             {
                 System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
                 psi.FileName = path_DraleVex_CloseIconConsole;
                 psi.UseShellExecute = true;
                 System.Diagnostics.Process p = System.Diagnostics.Process.Start(psi);
             }
         }



        static void Start()
        {
            try
            {
                // Re-read on each pass, so clearing the flag stops polling within about one sleep
                // interval.
                while (Convert.ToInt32(Registry.GetValue(keyLocalDC, "BL_GGorizont_On", "0")) == 1)   // 1= ON; 0= OFF
                {
                    // A new thread is started every pass and none is joined, so a slow sensor read
                    // can overlap the next one, and all of them share gsensor and sd.
                    System.Threading.Thread a = new Thread(UpdateGsensor);
                    a.Start();

                    System.Threading.Thread.Sleep(900);
                }
                // The flag is read again here, so a value other than 0 or 1 ends the loop without
                // resetting the values or disposing the sensor.
                if (Convert.ToInt32(Registry.GetValue(keyLocalDC, "BL_GGorizont_On", "0")) == 0)   // 1= ON; 0= OFF
                {
                    Close_G_Gorizont();
                }
              

            }
            catch
            {
            };
        }



        static void UpdateGsensor()
        {
           // нить потока
                gsensor.GetSensorData(ref sd);
                Registry.SetValue(keyLocalDC, "BL_GPS_GorizontX", sd.AngleX, RegistryValueKind.DWord); 
                Registry.SetValue(keyLocalDC, "BL_GPS_GorizontY", sd.AngleY, RegistryValueKind.DWord);
                // Offset from the baseline: an AngleY of 95 with a baseline of 90 gives 5, which
                // is stored as the string "5".
                gorizont = sd.AngleY - gorizont0;
                Registry.SetValue(keyLocalDC, "BL_GPS_GorizontY_Str", gorizont.ToString());
        }

        static void Close_G_Gorizont()
        {
            Registry.SetValue(keyLocalDC, "BL_GPS_GorizontX", 0, RegistryValueKind.DWord);
            // Y is restored to the baseline rather than to zero.
            Registry.SetValue(keyLocalDC, "BL_GPS_GorizontY", Registry.GetValue(keyLocalDC, "BL_GPS_Gorizont0", 90), RegistryValueKind.DWord);
            Registry.SetValue(keyLocalDC, "BL_GPS_GorizontY_Str", "--");
            gsensor.Dispose();
        }

    } // End of class
} // End of NameSpace
