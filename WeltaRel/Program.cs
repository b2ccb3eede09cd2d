using System;
using System.Windows.Forms;

namespace WeltaRel
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Runs the converter form as the only window until it closes.
            Application.Run(new MainSCC());
        }
    }
}
