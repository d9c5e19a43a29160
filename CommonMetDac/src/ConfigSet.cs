/*
 * Holds four connection settings as strings, all with no validation. Each starts as the NOT_FOUND
 * marker until assigned, so the ports stay text and are not parsed here.
 */
namespace CommonMetDac
{
    public class ConfigSet
    {
        /// <summary>
        /// The default of every field, so a caller can compare against it to tell a setting that
        /// was never filled from one that was read.
        /// </summary>
        public const string NOT_FOUND = "NOT FOUND";

        string udpIpAddress = ConfigSet.NOT_FOUND;
        public string UdpIpAddress
        {
            set
            {
                udpIpAddress = value;
            }
            get
            {
                return udpIpAddress;
            }
        }

        string udpIpPort = ConfigSet.NOT_FOUND;
        public string UdpIpPort
        {
            set
            {
                udpIpPort = value;
            }
            get
            {
                return udpIpPort;
            }
        }

        string serverPath = ConfigSet.NOT_FOUND;
        public string ServerPath
        {
            set
            {
                serverPath = value;
            }
            get
            {
                return serverPath;
            }
        }

        string tcpIpPort = ConfigSet.NOT_FOUND;
        public string TcpIpPort
        {
            set
            {
                tcpIpPort = value;
            }
            get
            {
                return tcpIpPort;
            }
        }

    }
}
