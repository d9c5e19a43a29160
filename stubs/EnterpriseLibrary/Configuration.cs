// Stand-in for the Enterprise Library configuration types the suite's listeners are marked with.
// There is no Enterprise Library configuration here: listeners are System.Diagnostics listeners.
using System;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    /// <summary>Names the configuration element type that describes the marked class.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
    public sealed class ConfigurationElementTypeAttribute : Attribute
    {
        public ConfigurationElementTypeAttribute(Type configurationType)
        {
            ConfigurationType = configurationType;
        }

        public Type ConfigurationType { get; private set; }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    /// <summary>The configuration element type of a custom trace listener.</summary>
    public class CustomTraceListenerData
    {
    }
}
