/*
 * Two display wrappers around a ValidatedConnection, each giving list text through ToString: one
 * labels the meter, the other describes how it is reached. Both return "ERROR" when formatting
 * throws or the type matches no case.
 */
using System;
using DomainEntities;

namespace SC_Controller.ViewObjects
{
    /// <summary>
    /// Meter-list label: USB shows the serial number in brackets, DB the connection's own text, and
    /// CUSTOM a fixed label in angle brackets.
    /// </summary>
    public class ViewConnection_MeterList
    {
        private SC.DomainEntities.ValidatedConnection connection;
        public SC.DomainEntities.ValidatedConnection Connection {
            get { return connection; }
            set { connection = value; }
        }

        public ViewConnection_MeterList(SC.DomainEntities.ValidatedConnection c) { connection = c; }

        public override string ToString()
        {
            try
            {
                switch (connection.Type)
                {
                    case SC.DomainEntities.ValidatedConnection.ValidConnectionType.USB:
                        // A serial number 1234 shows as "[1234]".
                        return "[" + connection.UnitSystemInfo.SerialNumber + "]";
                    case SC.DomainEntities.ValidatedConnection.ValidConnectionType.DB:
                        return connection.ToString();
                    case SC.DomainEntities.ValidatedConnection.ValidConnectionType.CUSTOM:
                        return "<" + AppTexts_SC.CUSTOM + ">";
                }
            }
            catch { }

            return "ERROR";
        }
    }

    public class ViewConnection_ConnectionInfo
    {
        private SC.DomainEntities.ValidatedConnection connection;
        public SC.DomainEntities.ValidatedConnection Connection {
            get { return connection; }
            set { connection = value; }
        }

        public ViewConnection_ConnectionInfo(SC.DomainEntities.ValidatedConnection c) { connection = c; }

        public override string ToString()
        {
            try
            {
                switch (connection.Type)
                {
                    case SC.DomainEntities.ValidatedConnection.ValidConnectionType.USB:
                        // ComPort 3 yields "FTDIBUS (COM3)".
                        return "FTDIBUS (COM" + connection.ComPort + ")";
                    case SC.DomainEntities.ValidatedConnection.ValidConnectionType.DB:
                    case SC.DomainEntities.ValidatedConnection.ValidConnectionType.CUSTOM:
                        // DB and CUSTOM share the same connection-string text here, unlike the
                        // meter list, which separates them.
                        return SC_Controller.HelperGeneral.GetConnectionString(connection.MeterInfo, connection.Type);
                }
            }
            catch { }

            return "ERROR";
        }
    }
}
