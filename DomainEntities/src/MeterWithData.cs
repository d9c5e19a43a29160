using System;
using System.Collections.Generic;
using ZalraNo.Model.Event;
using ZalraNo.Model;

namespace DomainEntities
{
  /// <summary>
  /// Wraps a Device with the data loaded for it: long-term data fractions, events, reports,
  /// configuration history and location history.
  /// </summary>
  [Serializable()]
  public class MeterWithData : IMeasurementPoint
  {
     
    public MeterWithData(Device d)
    {
      _d = d;
    }

    public MeterWithData(int deviceId, MeterInfoModel meter)
    {
      _d = new Device(deviceId, meter);
    }

    public string MeterSerial
    {
      get { return _d.SerialNumber; }
    }

    Device _d;

    public Device Meter
    {
      get { return _d; }
    }


    public int DeviceId
    {
      get { return _d.Id; }
    }
    public override string ToString()
    {
      return Meter.SerialNumber;
    }

    bool mactorDataLoaded = false;

    Dictionary<string, LtdFractionList> dbLtdFs = new Dictionary<string, LtdFractionList>();
    Dictionary<string, List<LtdFractionList>> emptyLtds = new Dictionary<string, List<LtdFractionList>>();

    /// <summary>
    /// This dictionary contains a long time data fraction list per LTDId. The fractions are not sorted with routing in mind.
    /// This variable is only used in the loading phase. When using the loaded data, use the LtdFractionListsOptimizedSplit variable.
    /// </summary>
    public Dictionary<string,LtdFractionList> LtdFractionListsUnoptimized
    {
      get { return dbLtdFs; }
    }
    /// <summary>
    /// This dictionary contains a list of long time data fraction lists per LTDId. The LtdFractionListsOptimizedSplit are 
    /// sorted with routing in mind, so that each LtdFractionList (the list of lists) is efficiently filled out with data from
    /// the database.
    /// </summary>
    public Dictionary<string, List<LtdFractionList>> LtdFractionListsOptimizedSplit
    {
      get { return emptyLtds; }
      set { emptyLtds = value; }
    }

    /// <summary>
    /// Returns a new empty list rather than null when nothing has been split for ltdId.
    /// </summary>
    public List<LtdFractionList> GetLtdFractions(string ltdId)
    {
      if (LtdFractionListsOptimizedSplit.ContainsKey(ltdId))
      {
        return LtdFractionListsOptimizedSplit[ltdId];
      }
      return new List<LtdFractionList>();
    }
   
    /// <summary>
    /// Each install interval is half-open: Installed counts, Removed does not, so at the exact
    /// removal time a following install can match. Returns the first match, or null when the meter
    /// was not installed at that time.
    /// </summary>
    public LocationNode GetLocation(DateTime time)
    {
      foreach (MeterLocationInfo m in LocationHistory)
      {
        if (m.Installed <= time && m.Removed > time)
          return m.Location;
      }
      return null;
    }
    
    /// <summary>
    /// Add a fraction of data to the LtdFractionListsUnoptimized variable
    /// </summary>
    /// <param name="ltdF">The fraction to add to the list</param>
    public void AddLtdFractionDb(LtdFraction ltdF)
    {
      // Fractions are grouped by Ltd.Id, and the first fraction for an id creates its group.
      if (!dbLtdFs.ContainsKey(ltdF.Ltd.Id))
      {
        dbLtdFs.Add(ltdF.Ltd.Id, new LtdFractionList());
      }
      dbLtdFs[ltdF.Ltd.Id].Add(ltdF);
    }

    /// <summary>
    /// Sort the LtdFractionListsUnoptimized and split the LtdFractionList for a specific LTD into as few LtdFractionLists 
    /// as possible so that the list is efficiently filled out with data from the database.
    /// </summary>
    /// <param name="ltdId"></param>
    public void SplitLtdFractionLists(string ltdId)
    {
      // Ids with no unoptimized list are left untouched.
      if (dbLtdFs.ContainsKey(ltdId))
      {
        if (emptyLtds.ContainsKey(ltdId))
        {
          emptyLtds[ltdId].Clear();
        }
        else
        {
          emptyLtds.Add(ltdId, new List<LtdFractionList>());
        }
        // The split result replaces the old list. The unoptimized list is then emptied, so its
        // fractions stay only in the split lists.
        emptyLtds[ltdId] = dbLtdFs[ltdId].Split(LocationHistory);
        dbLtdFs[ltdId].Clear();
      }
    }
    /// <summary>
    /// Sort the LtdFractionListsUnoptimized and split the LtdFractionList for all LTDs
    /// into as few LtdFractionLists as possible so that each list is efficiently filled 
    /// out with data from the database.
    /// </summary>
    public void SplitLtdFractionLists()
    {
      // Only the lists are cleared, not the keys, so enumerating dbLtdFs.Keys is not disturbed by
      // the calls.
      foreach (string id in dbLtdFs.Keys)
      {
        SplitLtdFractionLists(id);
      }
    }
    
    List<ZalraNo.Model.Event.Event> events = new List<ZalraNo.Model.Event.Event>();
    /// <summary>
    /// The events of this meter.
    /// </summary>
    public List<ZalraNo.Model.Event.Event> Events
    {
      get { return events; }
      set { events = value; }
      
    }

    List<ReportHeaderAndData> reportsWithData = new List<ReportHeaderAndData>();

    public List<ReportHeaderAndData> ReportsWithData
    {
      get { return reportsWithData; }
      set { reportsWithData = value; }
    }
    
    MactorData mactorInfo = new MactorData();

    public MactorData MactorExportData
    {
      get { return mactorInfo; }
      set { mactorInfo = value; }
    }

    public void SetMactorDataLoaded()
    {
      mactorDataLoaded = true;
    }

    /// <summary>
    /// True only when export data exists and SetMactorDataLoaded has not yet been called.
    /// </summary>
    public bool MactorDataNeedsToLoad
    {
      get { return MactorExportData.HasData && !mactorDataLoaded; }
    }

    ParameterCollection configuration = new ParameterCollection();

    [Obsolete]
    public ParameterCollection Configuration
    {
      get { return configuration; }
      set { configuration = value; }
    }

    /// <summary>
    /// Takes the last entry, so ConfigHistory is expected in time order. Returns null when the
    /// history is empty.
    /// </summary>
    public ParameterCollection LatestConfiguration
    {
      get
      {
        if (configHistory == null || configHistory.Count == 0)
        {
          return null;
        }
        return configHistory[configHistory.Count-1].Configuration;
      }
    }

    List<ConfigSavePoint> configHistory = new List<ConfigSavePoint>();

    public List<ConfigSavePoint> ConfigHistory
    {
      get { return configHistory; }
      set { configHistory = value; }
    }

    /// <summary>
    /// Returns the last entry at or before time, stopping at the first later one. Relies on
    /// ConfigHistory being ascending by ConfigTime. Returns null if the first entry is already
    /// later.
    /// </summary>
    public ConfigSavePoint GetConfiguration(DateTime time)
    {
      ConfigSavePoint cLatest = null;
      foreach (ConfigSavePoint c in ConfigHistory)
      {
        if (c.ConfigTime > time)
        {
          break;
        }
        cLatest = c;
      }
      return cLatest;
    }

    List<MeterLocationInfo> locationHistory = new List<MeterLocationInfo>();

    public List<MeterLocationInfo> LocationHistory
    {
      get { return locationHistory; }
      set { locationHistory = value; }
    }

    /// <summary>
    /// A mPoint2 that is not a MeterWithData throws InvalidCastException. Equals is not overridden
    /// in this class, so a match means the same instance.
    /// </summary>
    public bool SameAs(IMeasurementPoint mPoint2)
    {
      try
      {
        MeterWithData mwd2 = (MeterWithData)mPoint2;
        return this.Equals(mwd2);
      }
      catch
      {
        throw;
      }
    }


    public string GetName()
    {
      return Meter.SerialNumber;
    }
  }
}
