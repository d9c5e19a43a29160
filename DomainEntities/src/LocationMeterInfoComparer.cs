using System;
using System.Collections.Generic;

namespace DomainEntities
{
    /// <summary>
    /// Orders LocationMeterInfo objects by their install time.
    /// </summary>
    public class LocationMeterInfoComparer : Comparer<LocationMeterInfo>
    {
        public override int Compare(LocationMeterInfo x, LocationMeterInfo y)
        {
            // Ascending by install time; equal times return 0, and a null entry throws.
            return x.DeviceInstallTime.CompareTo(y.DeviceInstallTime);
        }
    }
}
