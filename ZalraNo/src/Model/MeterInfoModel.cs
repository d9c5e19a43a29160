using System;

namespace ZalraNo.Model
{
    /// <summary>
    /// Connection settings of one meter: how to reach it (ConnType with COM port and speed, phone
    /// number, or IP address and port) and which protocol it speaks. The string settings start
    /// empty rather than null, so they can be stored and shown without null checks.
    /// </summary>
    public class MeterInfoModel : ICloneable
    {
        /// <summary>
        /// The numbers are stored in the database's device.Protocol column; NET is 0, the
        /// column's default.
        /// </summary>
        public enum ProtocolType
        {
            NET = 0,
            PQ100 = 1,
            PQ200 = 2,
            SC = 3,
            DNP3 = 4
        }

        /// <summary>
        /// Stored in the database's device.Manufacturer column, where NULL and 0 mean unspecified.
        /// </summary>
        public enum ManufacturerCode
        {
            UNSPECIFIED = 0,
            CALREVEL = 1,
            OTHERONE = 2
        }

        public string MeterName { get; set; } = "";

        /// <summary>
        /// Ten characters. "9999999999" addresses whichever meter answers.
        /// </summary>
        public string SerialNumber { get; set; } = "";

        public string Place { get; set; } = "";

        /// <summary>
        /// "SERIAL", "MODEM", "USB", "TCP_SOCKET", "GPRS" or "ETHERNET".
        /// </summary>
        public string ConnType { get; set; } = "";

        /// <summary>
        /// The port number with or without the "COM" prefix ("5" or "COM5").
        /// </summary>
        public string ComPort { get; set; } = "";

        public string PhoneNumber { get; set; } = "";

        /// <summary>
        /// Baud rate as text, e.g. "921600".
        /// </summary>
        public string Speed { get; set; } = "";

        public string IpAddress { get; set; } = "";

        public string IpPort { get; set; } = "";

        public ProtocolType Protocol { get; set; } = ProtocolType.NET;

        public ManufacturerCode Manufacturer { get; set; } = ManufacturerCode.UNSPECIFIED;

        /// <summary>
        /// An SSR meter speaks the SC protocol.
        /// </summary>
        public bool IsSSR { get; set; }

        /// <summary>
        /// Every member is a string, enum or bool, so a member-wise copy is independent of the
        /// original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(MeterName) ? SerialNumber : MeterName + " (" + SerialNumber + ")";
        }
    }
}
