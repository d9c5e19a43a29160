// Stand-in for DevExpress.LookAndFeel, DevExpress.Skins and the custom skin assembly
// DevExpress.UserSkins (DevExpress WinForms, not available here). The stand-in controls draw in
// the system colours, so skins are recorded and otherwise have no effect.
using System.Collections.Generic;
using System.Reflection;

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();

        public static UserLookAndFeel Default { get { return defaultLookAndFeel; } }

        public string SkinName { get; set; }
    }
}

namespace DevExpress.Skins
{
    public class SkinManager
    {
        static readonly SkinManager defaultManager = new SkinManager();
        readonly List<Assembly> assemblies = new List<Assembly>();

        public static SkinManager Default { get { return defaultManager; } }

        /// <summary>Records an assembly that holds skins.</summary>
        public void RegisterAssembly(Assembly assembly)
        {
            if (!assemblies.Contains(assembly)) assemblies.Add(assembly);
        }

        /// <summary>Form skinning: forms keep the system look.</summary>
        public static void EnableFormSkins()
        {
        }
    }
}

namespace DevExpress.UserSkins
{
    /// <summary>The custom skin "temp2"; only its assembly is registered.</summary>
    public class Temp2
    {
    }
}
