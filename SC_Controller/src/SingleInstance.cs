/*
 * Hosts the Main form in the Visual Basic application framework, with visual styles and
 * single-instance startup.
 */
using Microsoft.VisualBasic.ApplicationServices;
using System.Windows.Forms;

namespace SC_Controller
{
    public class SingleInstance : WindowsFormsApplicationBase
    {
        public SingleInstance()
        {
            this.EnableVisualStyles = true;
            this.IsSingleInstance = true;
            this.MainForm = new Main();
        }
    }
}
