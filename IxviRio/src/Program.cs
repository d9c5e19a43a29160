using DevExpress.LookAndFeel;
using DevExpress.Skins;
using System;
using System.Windows.Forms;

namespace IxviRio
{
    static class Program
    {
        private const string SKIN_NAME = "temp2";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            SetSkin(SKIN_NAME);

            Application.Run(new TestCategoryRowImage());
        }

        public static void SetSkin(string skinName)
        {
            // Register the skin assembly before assigning SkinName, or that name cannot be
            // resolved.
            SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.Temp2).Assembly);

            // set the look and feel to the given skin
            UserLookAndFeel.Default.SkinName = skinName;

            // enable Form skinning            
            SkinManager.EnableFormSkins();

            Application.EnableVisualStyles();
            // Must run before any window is created, so SetSkin must stay ahead of
            // Application.Run.
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }

}
