using System;
using System.Windows.Forms;
using  Microsoft.VisualBasic.ApplicationServices;

namespace SC_Controller
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Must run before any window is created, so it comes before the application object
            // builds the main form.
            Application.SetCompatibleTextRenderingDefault(false);

            SingleInstance application = new SingleInstance();
            // Passes an empty argument list, so command-line arguments are never forwarded.
            application.Run(new string[0]);
        }
    }
}
