/*
 * Bundles a meter with its stored values grouped by StoredValues.StoreType, one list per type.
 * Nothing here fills or sorts the lists; both properties are plain settable holders.
 */
using System.Collections.Generic;

using ZalraNo.Model;
using ZalraNo.Model.Event;

namespace DomainEntities
{
  public class MeterStoredValues
  {
    MeterWithData meter;

    public MeterWithData Meter
    {
      get { return meter; }
      set { meter = value; }
    }
    Dictionary<StoredValues.StoreType, List<StoredValues>> valuesByTypeTimeSorted = new Dictionary<StoredValues.StoreType, List<StoredValues>>();

    public Dictionary<StoredValues.StoreType, List<StoredValues>> ValuesByTypeTimeSorted
    {
      get { return valuesByTypeTimeSorted; }
      set { valuesByTypeTimeSorted = value; }
    }

  }




}
