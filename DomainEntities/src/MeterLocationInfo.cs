/*
 * Records one location of a meter and when it was installed and removed. The values are set once
 * by the constructor and are read-only after that. GetLocation treats Installed as inclusive and
 * Removed as exclusive.
 */
using System;

namespace DomainEntities
{
    public class MeterLocationInfo
    {
      LocationNode location;
      DateTime installed;
      DateTime removed;

      public LocationNode Location
      {
        get { return location; }
      }

      public DateTime Installed
      {
        get { return installed; }
      }

      public DateTime Removed
      {
        get { return removed; }
      }


      public MeterLocationInfo(LocationNode location, DateTime installed, DateTime removed)
      {
        this.location = location;
        this.installed = installed;
        this.removed = removed;
      }
    }
}
