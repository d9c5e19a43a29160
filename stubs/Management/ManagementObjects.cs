// Stand-in for the WMI classes of System.Management (Mono's throw NotImplementedException): a
// ManagementObjectSearcher that answers the "MSSerial_PortName" query from this machine's serial
// ports and the USB units' lines (UsbSerialLines), with the objects and collection it returns.
// Other WMI classes are refused with a ManagementException, as WMI refuses an unknown class.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ManagementBaseObject
    {
        readonly string className;
        readonly Dictionary<string, object> properties;

        internal ManagementBaseObject(string className, Dictionary<string, object> properties)
        {
            this.className = className;
            this.properties = properties;
        }

        /// <summary>The value of a property; an unknown name throws, as WMI's "Not found".</summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                if (!properties.TryGetValue(propertyName, out value))
                    throw new ManagementException("Not found: " + propertyName);
                return value;
            }
        }

        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, object> p in properties)
                parts.Add(p.Key + "=\"" + p.Value + "\"");
            return className + "." + string.Join(",", parts.ToArray());
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(string className, Dictionary<string, object> properties)
            : base(className, properties) { }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count { get { return objects.Count; } }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObjectSearcher
    {
        readonly string queryString;

        public ManagementObjectSearcher(string scope, string queryString)
        {
            this.queryString = queryString;
        }

        /// <summary>Runs the query. Only "MSSerial_PortName" (PortName, InstanceName) is known.</summary>
        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(queryString, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase);
            string className = m.Success ? m.Groups[1].Value : queryString;
            if (!className.Equals("MSSerial_PortName", StringComparison.OrdinalIgnoreCase))
                throw new ManagementException("Invalid class: " + className);

            List<ManagementObject> result = new List<ManagementObject>();
            foreach (string port in SerialPort.GetPortNames())
            {
                Dictionary<string, object> p = new Dictionary<string, object>();
                p["PortName"] = port;
                p["InstanceName"] = InstanceName(port);
                result.Add(new ManagementObject("MSSerial_PortName", p));
            }
            foreach (string port in UsbSerialLines())
            {
                Dictionary<string, object> p = new Dictionary<string, object>();
                p["PortName"] = port;
                p["InstanceName"] = "FTDIBUS\\" + port + "_0";
                result.Add(new ManagementObject("MSSerial_PortName", p));
            }
            return new ManagementObjectCollection(result);
        }

        [DllImport("libc", SetLastError = true)]
        static extern IntPtr readlink(string path, byte[] buffer, IntPtr size);

        /// <summary>
        /// The USB units' FTDI serial ports, named as Windows names them: the links named COM&lt;n&gt;
        /// in the working folder that lead to a pseudo-terminal that exists (stubs/Instrument's
        /// --line). The program opens COM&lt;n&gt; there.
        /// </summary>
        internal static List<string> UsbSerialLines()
        {
            List<string> lines = new List<string>();
            foreach (string path in Directory.GetFiles(Environment.CurrentDirectory, "COM*"))
            {
                string name = Path.GetFileName(path);
                byte[] target = new byte[256];
                int n = (int)readlink(path, target, (IntPtr)target.Length);
                string device = n > 0 ? Encoding.ASCII.GetString(target, 0, n) : "";
                if (Regex.IsMatch(name, @"^COM\d+$") && device.StartsWith("/dev/pts/") && File.Exists(device))
                    lines.Add(name);
            }
            lines.Sort(StringComparer.Ordinal);
            return lines;
        }

        /// <summary>
        /// The port's driver in WMI's upper-case instance-name form, "DRIVER\PORT_0" (for example
        /// "FTDI_SIO\TTYUSB0_0"). The driver is read from the kernel's device description; where
        /// the system gives none, "SERIAL" stands in.
        /// </summary>
        static string InstanceName(string port)
        {
            string name = Path.GetFileName(port);
            string driver = "SERIAL";
            try
            {
                string uevent = "/sys/class/tty/" + name + "/device/uevent";
                if (File.Exists(uevent))
                {
                    foreach (string line in File.ReadAllLines(uevent))
                    {
                        if (line.StartsWith("DRIVER="))
                            driver = line.Substring(7);
                    }
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            return (driver + "\\" + name + "_0").ToUpperInvariant();
        }
    }
}
