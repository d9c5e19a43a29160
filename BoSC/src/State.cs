using System.Collections.Generic;


using ZalraNo;
using ZalraNo.Connection;
using ZalraNo.Model;
using ZalraNo.Model.Event;

using SC.DomainEntities;

namespace BoSC
{
    /// <summary>
    /// Process-wide static state shared by every caller. Nothing here locks on its own; only
    /// MonitorAllValues is offered for coordinating access.
    /// </summary>
    public static class State
    {
        private static CommandController commandController;
        /// <summary>
        /// Holds the instance of the command controller that has been 
        /// created when a connection is made.
        /// </summary>
        public static CommandController CurrentCommandController { get { return commandController; } set { commandController = value; } }
     
        private static Versions_SC currentVersions;
        /// <summary>
        /// Holds the version information of the Arctic if connected
        /// </summary>
        public static Versions_SC CurrentVersions { get { return currentVersions; } set { currentVersions = value; } }

        private static ZalraNo.Model.SystemInfo currentSystemInfo;
        /// <summary>
        /// holds the system results information of the Arctic if connected
        /// </summary>
        public static ZalraNo.Model.SystemInfo CurrentSystemInfo { get { return currentSystemInfo; } set { currentSystemInfo = value; } }

        private static bool uSB = false;
        public static bool USB { get { return uSB; } set { uSB = value; } }

        private static ParameterCollection currentConfiguration;
        /// <summary>
        /// Holds the last live configuration data
        /// </summary>
        public static ParameterCollection CurrentConfiguration { get { return currentConfiguration; } set { currentConfiguration = value; } }
        
        /// <summary>
        /// Holds all values since connection
        /// </summary>
        private static ValuesOverTime allValuesSinceConnection = new ValuesOverTime();
        /// <summary>
        /// Assigning here or calling Reset swaps in a new collection, so references taken earlier
        /// keep pointing at the old values.
        /// </summary>
        public static ValuesOverTime AllValuesSinceConnection { get { return allValuesSinceConnection; } set { allValuesSinceConnection = value; } }
                
        /// <summary>
        /// Lock object for code that touches the recorded values. The property has no setter, so
        /// every caller locks the same instance.
        /// </summary>
        private static object monitorAllValues = new object();
        public static object MonitorAllValues { get { return monitorAllValues; } }
       


        private static ReportNormsCollection reportNorms = new ReportNormsCollection();
        public static ReportNormsCollection ReportNorms { get { return reportNorms; } set { reportNorms = value; } }
       

        /// <summary>
        /// Connections that have been created and validated this session
        /// </summary>
        private static List<ValidatedConnection> validatedConnections = new List<ValidatedConnection>();
        public static List<ValidatedConnection> ValidatedConnections { get { return validatedConnections; } set { validatedConnections = value; } }

        /// <summary>
        /// Resets the state object at points of disconnect
        /// </summary>
        public static void Reset()
        {
            // Only device-specific data is cleared. The command controller, USB flag, report norms
            // and validated connections survive a disconnect.
            currentVersions = null;
            currentSystemInfo = null;
            currentConfiguration = null;
            // A fresh instance instead of null, so AllValuesSinceConnection still returns an empty
            // collection after a reset.
            allValuesSinceConnection = new ValuesOverTime();
        }
    }
}
