// Stand-in for the phone's G-sensor library (namespace htcGS): a device that cannot be had here.
// Each read takes the two angles from the text file named by GSENSOR_FILE ("AngleX AngleY"),
// so the phone is tilted by editing that file. No variable or no file reads as lying flat (0 0).
using System;
using System.IO;

namespace htcGS
{
    public struct SensorData
    {
        public int AngleX;
        public int AngleY;
    }

    public class HTCGSensor : IDisposable
    {
        public void GetSensorData(ref SensorData data)
        {
            string file = Environment.GetEnvironmentVariable("GSENSOR_FILE");
            data.AngleX = 0;
            data.AngleY = 0;
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return;
            }
            string[] angles = File.ReadAllText(file).Split(new char[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            data.AngleX = Convert.ToInt32(angles[0]);
            data.AngleY = Convert.ToInt32(angles[1]);
        }

        public void Dispose()
        {
        }
    }
}
