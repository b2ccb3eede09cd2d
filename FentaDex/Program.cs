using System;
using System.Windows.Forms;

namespace FentaDex
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Starts the message loop on the waypoint form; the process ends when that form
            // closes.
            Application.Run(new fGpsTracker_PositionSave());
        }
    }
}
