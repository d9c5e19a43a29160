/*
 * Two separate helpers. One searches an exception chain for a marker key in Data. The other builds
 * a display string from a meter's connection settings, with its serial number in front for custom
 * connections.
 */
using System;
using ZalraNo.Model;

namespace SC_Controller
{
    public static class HelperGeneral
    {
        /// <summary>
        /// Returns true if the exception or any of its inner exceptions carries the data entry:
        /// exc. data: no carrier
        /// </summary>
        internal static bool ExceptionIsNoCarrier(Exception exception)
        {
            // The outer exception is checked before its inner ones, and any non-null value under
            // the key counts as a match.
            if (exception.Data != null &&
                exception.Data["exc. data: no carrier"] != null)
            {
                return true;
            }

            // Each call moves one level down InnerException, so chains of any depth are searched
            // until a match or a null.
            if (exception.InnerException != null)
                return ExceptionIsNoCarrier(exception.InnerException);

            return false;
        }

        /// <summary>
        /// Get Connection String To Display
        /// </summary>
        public static string GetConnectionString(MeterInfoModel m, SC.DomainEntities.ValidatedConnection.ValidConnectionType vcType)
        {
            if (m == null)
                return "???";

            // An unknown ConnType leaves this empty, so a CUSTOM entry with serial 123 would show
            // only "[123] ".
            string result = "";
            try
            {
                switch (m.ConnType)
                {
                    case "SERIAL":
                        // With ComPort 3 and Speed 9600, this gives the upper-cased serial label
                        // followed by " COM3 9600".
                        result = ZalraNo.AppTextsCalrevel.SERIAL.ToUpper() + " COM" + m.ComPort + " " + m.Speed;
                        break;

                    case "MODEM":
                        result = ZalraNo.AppTextsCalrevel.MODEM.ToUpper() + " COM" + m.ComPort + " " + m.Speed + " " + m.PhoneNumber;
                        break;

                    case "TCP_SOCKET":
                        result = "TCP/IP " + m.IpAddress + ":" + m.IpPort.ToString();
                        break;

                    case "GPRS":
                        result = "GPRS " + m.IpAddress + ":" + m.IpPort.ToString();
                        break;
                    default:
                    break;
                }

                //Custom entry: the serial number goes first
                if(vcType == SC.DomainEntities.ValidatedConnection.ValidConnectionType.CUSTOM)
                    result = "[" + m.SerialNumber + "] " + result;
            }
            catch
            { throw; }

            return result;
        }
    }
}
