/*
 * Plain data holder pairing a location with a device, its install time and a free-text comment; it
 * does no database work itself, and every field can be set later through its property.
 */
using System;

namespace DaMetDac.DbObjects
{
    /// <summary>
    /// Used for retreiveing data about which meters that have ben installed in a location.
    /// </summary>
    public class DbLocMeterInfo
    {
        public DbLocMeterInfo(long locId, int devId, DateTime installTime, string comment)
        {
            locationId = locId;
            deviceId = devId;
            deviceInstallTime = installTime;
            this.comment = comment;
        }

		/// <summary>
		/// Leaves all fields at their defaults (0, DateTime.MinValue, null) for callers that fill
		/// the properties one at a time.
		/// </summary>
		public DbLocMeterInfo()
		{

		}

        private long locationId;
        public long LocationId
        {
            get { return locationId; }
            set { locationId = value; }
        }

        private DateTime deviceInstallTime;
        public DateTime DeviceInstallTime
        {
            get { return deviceInstallTime; }
            set { deviceInstallTime = value; }
        }

        private int deviceId;
        public int DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        private string comment;
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
    }
}
