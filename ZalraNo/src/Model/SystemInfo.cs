/*
 * Holds a meter's serial number, model, MAC address, baud rates and network settings. The string
 * properties start empty and the address properties start at IPAddress.Any, so none of them is
 * null before it is filled. ToString lists every property on its own labelled line, in a fixed
 * order.
 */
using System;
using System.Net;
using System.Text;

namespace ZalraNo.Model
{
    /// <summary>
    /// The meter's identity and communication settings, as read with "GetSystemInfo" and written
    /// back with "SetSystemInfoAdmin".
    /// </summary>
    public class SystemInfo
    {
        public string SerialNumber { get; set; } = "";
        public string ModelName { get; set; } = "";
        public ulong MACAddress { get; set; }
        public byte FPGA { get; set; }
        public int ComBaudRate { get; set; }
        public int USBBaudRate { get; set; }
        public int CLBaudRate { get; set; }
        public int RS485BaudRate { get; set; }
        public IPAddress IP { get; set; } = IPAddress.Any;
        public IPAddress Subnet { get; set; } = IPAddress.Any;
        public IPAddress Gateway { get; set; } = IPAddress.Any;
        public int Port { get; set; }
        public IPAddress RemoteIP { get; set; } = IPAddress.Any;
        public int RemotePort { get; set; }

        /// <summary>
        /// Version of the mother-board AVR, "a.b.c.d".
        /// </summary>
        public string AvrVersion { get; set; } = "";

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Serial number:   " + SerialNumber);
            sb.AppendLine("Model:           " + ModelName);
            // X12 prints at least twelve uppercase hex digits with zero padding, so 0x1A2B3C gives
            // "0000001A2B3C".
            sb.AppendLine("MAC address:     " + MACAddress.ToString("X12"));
            // The byte is printed as a decimal number.
            sb.AppendLine("FPGA:            " + FPGA);
            sb.AppendLine("COM baud rate:   " + ComBaudRate);
            sb.AppendLine("USB baud rate:   " + USBBaudRate);
            sb.AppendLine("CL baud rate:    " + CLBaudRate);
            sb.AppendLine("RS-485 baud rate:" + RS485BaudRate);
            sb.AppendLine("IP address:      " + IP);
            sb.AppendLine("Subnet:          " + Subnet);
            sb.AppendLine("Gateway:         " + Gateway);
            sb.AppendLine("IP port:         " + Port);
            sb.AppendLine("Remote IP:       " + RemoteIP);
            sb.AppendLine("Remote port:     " + RemotePort);
            sb.AppendLine("AVR version:     " + AvrVersion);
            // Each AppendLine adds Environment.NewLine, so the text ends with a line break.
            return sb.ToString();
        }
    }
}
