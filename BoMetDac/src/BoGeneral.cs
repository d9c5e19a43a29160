/*
 * Holds process-wide settings. The server name is passed to MetDacDbConnection and kept for
 * reading back. Parameters are loaded from or saved through DaParameter and mirrored into
 * CommonMetDac.Common.CurrentSettings.
 */
using DaMetDac;
using DomainEntities;

namespace BoMetDac
{
    public static class BoGeneral
    {
        private static string sqlServer = "";

        public static void SetServer(string server)
        {
            MetDacDbConnection.SetServer(server);
            sqlServer = server;
        }
        public static string SqlServer
        {
            get
            {
                return sqlServer;
            }
        }

        public static Parameters GetParameters()
        {
            // Every read refreshes the shared current settings from the database.
            CommonMetDac.Common.CurrentSettings = DaParameter.Get();
            return CommonMetDac.Common.CurrentSettings;
        }

        public static void SetParameters(Parameters parameters)
        {
            DaParameter.Set(parameters);
            // The shared copy changes only after DaParameter.Set returns, so a failing save leaves
            // it as it was.
            CommonMetDac.Common.CurrentSettings = parameters;
        }

        public static void DisableLogging(bool p)
        {
            MetDacDbConnection.LoggingDisabled = p;
        }
    }
}
