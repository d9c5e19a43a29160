using System;
using System.Windows.Forms;

namespace DorviDor
{
    static class Program
    {
        /// <summary>
        /// Starts the scripting window. "-log" on the command line makes it write
        /// Logfiles\LogFile_&lt;time&gt;.txt next to the program.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new DorviDor(Array.IndexOf(args, "-log") >= 0));
        }
    }
}
