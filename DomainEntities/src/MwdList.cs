/*
 * A list of MeterWithData with lookups by device id or serial, each a linear scan that returns the
 * first match or null. GetSortedList keys the meters by serial using the current thread's culture,
 * case-sensitive, so that culture decides order and duplicates.
 */
using System;
using System.Collections.Generic;
using DomainEntities;
using ZalraNo.Model;

namespace DomainEntities
{
  [Serializable()]
  public class MwdList : List<MeterWithData>
  {
    
    public MeterWithData GetByDeviceId(int id)
    {
      foreach (MeterWithData m in this)
      {
        if (m.DeviceId == id)
        {
          return m;
        }
      }
      return null;
    }

    public MeterWithData GetBySerial(string serial)
    {
      foreach (MeterWithData m in this)
      {
        if (m.Meter != null)
        {
          if (m.Meter.SerialNumber.Equals(serial))
          {
            return m;
          }
        }
      }
      return null;
    }

    public SortedList<string, MeterWithData> GetSortedList()
    {
      SortedList<string, MeterWithData> result = new SortedList<string, MeterWithData>(StringComparer.Create(System.Threading.Thread.CurrentThread.CurrentCulture, false));
      foreach (MeterWithData meter in this)
      {
        try
        {
          // Any exception from Add, including one for a null serial, is reported as a duplicate
          // serial number.
          result.Add(meter.Meter.SerialNumber, meter);
        }
        catch (Exception)
        {

          throw new Exception("Duplicate serial number: " + meter.Meter.SerialNumber);
        }
      }
      return result;
    }

  }

}
