using System;
using System.Windows.Forms;

namespace QualeTra
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Blocks, running the message loop until the fTracks window closes, then the process
            // exits.
            Application.Run(new fTracks());
        }
    }
}
