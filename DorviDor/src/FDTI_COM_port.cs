/*
 * Queries WMI serial port names for an entry whose combined port and instance text contains FTDI,
 * and returns that entry's port name. If nothing matches, it returns "COMX".
 */
using System;
using System.Management;

namespace DorviDor
{
    class FDTI_COM_port
    {
        public static String getUSBPort()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\WMI", "SELECT InstanceName, PortName FROM MSSerial_PortName");
                int found = -1;
                int i = 0;
                String mys = "";

                foreach (ManagementObject queryObj in searcher.Get())
                {
                    string s = queryObj["PortName"].ToString() + " " + queryObj["InstanceName"].ToString();
                    // The check needs a position above zero, but the port name and a space always
                    // come first, so a real match is never at position zero.
                    if (s.IndexOf("FTDI") > 0)
                    {
                        int x = s.IndexOf(' ');
                        // Keeps the port name, e.g. "COM3 FTDIBUS..." gives "COM3"; the last
                        // match wins.
                        mys = s.Substring(0, x);
                        found = i;
                        i++;
                    }
                }

                if (found >= 0)
                {
                    try
                    {
                        return mys;
                    }
                    catch { }
                }
            }
            catch (ManagementException)
            {

            }
            // Reached when no FTDI entry was found or the WMI query threw ManagementException.
            return "COMX";
        }
    }
}
