/*
 * Orders MeterWithData objects by their device serial number, using the string's culture-sensitive
 * CompareTo.
 */
using System;
using System.Collections.Generic;

namespace DomainEntities
{
  public class MeterComparer : IComparer<MeterWithData>
  {

    public int Compare(MeterWithData x, MeterWithData y)
    {
      return x.Meter.SerialNumber.CompareTo(y.Meter.SerialNumber);
    }
  }
}
