// Stand-in for the WMI event classes of System.Management (Mono's throw NotImplementedException):
// a ManagementEventWatcher for "__InstanceOperationEvent WITHIN n ... ISA 'Win32_USBHub'" that polls
// this machine's USB device list and the USB units' lines (ManagementObjectSearcher.UsbSerialLines)
// every n seconds (2 when the query names none) and raises EventArrived, on its own thread as WMI
// does, whenever a device or line appears or goes away.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Management
{
    public class WqlEventQuery
    {
        public WqlEventQuery(string queryOrEventClassName)
        {
            QueryString = queryOrEventClassName;
        }

        public string QueryString { get; private set; }
    }

    public class EventArrivedEventArgs : EventArgs
    {
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class ManagementEventWatcher
    {
        const string UsbDevicesDir = "/sys/bus/usb/devices";

        readonly WqlEventQuery query;
        readonly object sync = new object();
        Timer timer;
        TimeSpan interval;
        string lastDevices;

        public ManagementEventWatcher(WqlEventQuery query)
        {
            this.query = query;
        }

        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
            string text = query.QueryString;
            Match target = Regex.Match(text, @"\bISA\s+'(\w+)'", RegexOptions.IgnoreCase);
            if (!target.Success || !target.Groups[1].Value.Equals("Win32_USBHub", StringComparison.OrdinalIgnoreCase))
                throw new ManagementException("Unsupported event query: " + text);

            Match within = Regex.Match(text, @"\bWITHIN\s+(\d+(\.\d+)?)", RegexOptions.IgnoreCase);
            double seconds = within.Success ? double.Parse(within.Groups[1].Value, Globalization.CultureInfo.InvariantCulture) : 2;
            lock (sync)
            {
                interval = TimeSpan.FromSeconds(seconds);
                lastDevices = UsbDevices();
                if (timer == null)
                    timer = new Timer(Poll, null, interval, Timeout.InfiniteTimeSpan);
            }
        }

        public void Stop()
        {
            lock (sync)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        void Poll(object state)
        {
            string now = UsbDevices();
            bool changed;
            lock (sync)
            {
                if (timer == null) return;
                changed = now != lastDevices;
                lastDevices = now;
            }

            if (changed)
            {
                EventArrivedEventHandler handler = EventArrived;
                if (handler != null) handler(this, new EventArrivedEventArgs());
            }

            // The next poll is armed only after this one (and its handler) is done, so polls
            // never overlap.
            lock (sync)
            {
                if (timer != null) timer.Change(interval, Timeout.InfiniteTimeSpan);
            }
        }

        /// <summary>The names of the USB devices the system lists now, sorted and joined.</summary>
        static string UsbDevices()
        {
            try
            {
                List<string> names = ManagementObjectSearcher.UsbSerialLines();
                if (Directory.Exists(UsbDevicesDir))
                    foreach (string d in Directory.GetFileSystemEntries(UsbDevicesDir))
                        names.Add(Path.GetFileName(d));
                names.Sort(StringComparer.Ordinal);
                return string.Join("\n", names.ToArray());
            }
            catch (IOException) { return ""; }
            catch (UnauthorizedAccessException) { return ""; }
        }
    }
}
