/*
 * Orders location entries by install time, earliest first; equal install times compare as equal.
 */
using System;
using System.Collections.Generic;

namespace DomainEntities
{
    public class MeterLocationInfoComparer : Comparer<MeterLocationInfo>
    {
      public override int Compare(MeterLocationInfo x, MeterLocationInfo y)
      {
        return x.Installed.CompareTo(y.Installed);
      }      
    }
}
