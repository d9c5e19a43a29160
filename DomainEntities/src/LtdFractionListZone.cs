/*
 * Groups long-time data blocks for a meter. An LtdFraction pairs a database id and meter with one
 * LongTimeData block, and an LtdFractionList gathers the fractions of one series. Optimize sorts
 * the fractions, keeps those needed to cover back to a start date and leaves them in ascending
 * start order. ToLongTimeData then stitches them into one block, but only after Optimize and once
 * FilledWithData is set. Split instead cuts the list by sample grid and meter location, using
 * intervals from MakeLocationSwitchHistory.
 */
using System;
using ZalraNo.Model.Event;
using ZalraNo.Model;
using System.Collections.Generic;

namespace DomainEntities
{
  [Serializable()]
  public class LtdFraction
  {
    ulong dbId;

    public ulong DbId
    {
      get { return dbId; }
      set { dbId = value; }
    }
    MeterWithData mwd;

    public MeterWithData Mwd
    {
      get { return mwd; }
      set { mwd = value; }
    }
    LongTimeData ltd = new LongTimeData();

    public LongTimeData Ltd
    {
      get { return ltd; }
      set { ltd = value; }
    }
    bool cyverel_NeedFix = false;

    public bool Cyverel_NeedFix
    {
      get { return cyverel_NeedFix; }
      set { cyverel_NeedFix = value; }
    }

    public override string ToString()
    {
      return "LtdFraction " + ltd.ToString();
    }
  }

  [Serializable()]
  public class LtdFractionList : List<LtdFraction>
  {
    #region Private fields
    LocationNode location;
    bool filledWithData = false;
    bool optimized = false;
    /// <summary>
    /// These results are cached by the first successful call of ToLongTimeData and
    /// ToLtdsSplitSampleRate. Nothing clears them, so later edits to the list do not show in them.
    /// </summary>
    LongTimeData ltdExtracted = null;
    List<LongTimeData> ltdsSplitSampleRate = null;

    #endregion

    #region Properties
    /// <summary>
    /// The location of the meter during the period of this list.
    /// </summary>
    public LocationNode Location
    {
      get { return location; }
    }
    /// <summary>
    /// Start and Stop read the first and last element. They give the real span only when the list
    /// is in ascending start order, as Optimize leaves it, and both return DateTime.MinValue when
    /// the list is empty.
    /// </summary>
    public DateTime Start
    {
      get
      {
        if (Count == 0)
        {
          return DateTime.MinValue;
        }
        return this[0].Ltd.StartTime;
      }
    }
    public DateTime Stop
    {
      get
      {
        if (Count == 0)
        {
          return DateTime.MinValue;
        }
        return this[Count - 1].Ltd.StopTime;
      }
    }

    #endregion
    #region New properties
    public string DisplayMeter
    {
      get
      {
        if (Mwd == null)
          return "<empty>   ";
        return Mwd.Meter.SerialNumber;
      }
    }
    public MeterWithData Mwd
    {
      get
      {
        if (Count == 0)
          return null;
        return this[0].Mwd;
      }
    }
    /// <summary>
    /// Optimize sets this to false when the kept fractions differ in sample rate, and
    /// ToLongTimeData then refuses to merge.
    /// </summary>
    bool sameSampleRate = true;

    public bool SameSampleRate
    {
      get { return sameSampleRate; }
      set { sameSampleRate = value; }
    }
    public bool FilledWithData
    {
      get { return filledWithData; }
      set { filledWithData = value; }
    }
    #endregion
    #region Methods

    public List<ulong> GetDbIds()
    {
      List<ulong> result = new List<ulong>();
      foreach (LtdFraction lf in this)
      {
        result.Add(lf.DbId);
      }
      return result;
    }

    public override string ToString()
    {
      return string.Format("{0} {1} {2}-{3}", Location, DisplayMeter, Start, Stop);
    }

    /// <summary>
    /// Note: used for output purposes only, do not fill with data. The LtdFractionList are splitted so that all parts
    /// have the same sample rate and so that all parts have a fixed location during that time.
    /// </summary>
    /// <returns></returns>
    public List<LtdFractionList> Split(List<MeterLocationInfo> locHistory)
    {
      
      List<LtdFractionList> result = new List<LtdFractionList>();
      int locationIndex = 0;
      List<DateTime> changeTimes = new List<DateTime>();
      List<LocationNode> locsBetweenTimes = new List<LocationNode>();
      // Interval i runs from changeTimes[i] to changeTimes[i + 1] with location
      // locsBetweenTimes[i]. The list always holds at least two times, so index locationIndex + 1
      // exists at the start.
      MakeLocationSwitchHistory(locHistory, Start, changeTimes, locsBetweenTimes);

      LtdFractionList currentSub = new LtdFractionList();
      foreach (LtdFraction lf in this)
      {
        if (currentSub.Count > 0)
        {
          // A new sublist starts when the sample rate differs, when the start offset is not a
          // whole number of samples, or when the fraction ends past the current interval. Example:
          // at a rate of 600 s, starts of 10:00 and 10:25 give -1500 % 600 = -300, so they split.
          // A rate of 0 gives NaN, which never equals 0, so such fractions never merge.
          if (currentSub[0].Ltd.SampleRate != lf.Ltd.SampleRate || ((currentSub[0].Ltd.StartTime - lf.Ltd.StartTime).TotalSeconds % lf.Ltd.SampleRate != 0) || lf.Ltd.StopTime > changeTimes[locationIndex + 1])
          {
            // Cannot merge
            DateTime stopTime = changeTimes[locationIndex + 1];
            AddCurrentSubToResult(result, currentSub, locsBetweenTimes[locationIndex], stopTime);
            // The closed sublist is trimmed to the interval end. The index moves on by one
            // interval per break, even if the fraction spans several.
            if (lf.Ltd.StopTime > stopTime)
            {
              locationIndex++;
            }
            currentSub = new LtdFractionList();
          }
        }
        currentSub.Add(lf);
      }
      AddCurrentSubToResult(result, currentSub, locsBetweenTimes[locationIndex], DateTime.MinValue);
      return result;
    }

    /// <summary>
    /// Fractions that start at or after stopTime are dropped, and those straddling it get a TrimTo
    /// copy that ends there. These are the same fraction objects this list holds, so the trimmed
    /// Ltd shows here too. A MinValue stopTime skips the cut, and an empty sublist is not added.
    /// </summary>
    private void AddCurrentSubToResult(List<LtdFractionList> result, LtdFractionList currentSub, LocationNode location, DateTime stopTime)
    {
      List<LtdFraction> toRemove = new List<LtdFraction>();
      if (stopTime > DateTime.MinValue)
      {
        foreach (LtdFraction lfSub in currentSub)
        {
          if (lfSub.Ltd.StopTime > stopTime)
          {
            if (lfSub.Ltd.StartTime >= stopTime)
            {
              toRemove.Add(lfSub);
            }
            else
            {
              lfSub.Ltd = LongTimeData.TrimTo(lfSub.Ltd, lfSub.Ltd.StartTime, stopTime);
            }
          }
        }
      }
      foreach (LtdFraction lfSub in toRemove)
      {
        currentSub.Remove(lfSub);
      }
      if (currentSub.Count > 0)
      {
        LtdFractionList.CopyPropertiesTo(this, currentSub);
        currentSub.location = location;
        result.Add(currentSub);
      }
    }

    /// <summary>
    /// Builds intervals where times[i] to times[i+1] has location locs[i], and null marks spans
    /// with no location. History is read in list order, and entries removed before start are
    /// skipped. Example: start Jan 10, A installed Jan 1 and removed Jan 20, B installed Jan 20 and
    /// removed Mar 1 give times [Jan 1, Jan 20, Mar 1, Max] and locs [A, B, null, null].
    /// </summary>
    public static void MakeLocationSwitchHistory(List<MeterLocationInfo> locHistory, DateTime start, List<DateTime> times, List<LocationNode> locs)
    {
      times.Add(start);
      locs.Add(null);
      foreach (MeterLocationInfo mli in locHistory)
      {
        if (mli.Removed >= start)
        {
          if (times.Count > 0)
          {
            int i = times.Count - 1;
            // A trailing null span that begins at or after the next install is replaced by that
            // install, so the times never run backwards. In the example, Jan 10 and the first Jan
            // 20 are removed this way.
            if (locs[i] == null && times[i] >= mli.Installed)
            {
                  times.RemoveAt(i);
                  locs.RemoveAt(i);
            }
          }
          times.Add(mli.Installed);
          locs.Add(mli.Location);
          times.Add(mli.Removed);
          locs.Add(null);
        }
      }
      times.Add(DateTime.MaxValue);
      locs.Add(null);
    }

    public static void CopyPropertiesTo(LtdFractionList source, LtdFractionList copy)
    {
      if (source.optimized)
      {
        copy.optimized = true;
      }
      if (source.filledWithData)
      {
        copy.filledWithData = true;
      }
    }
    /// <summary>
    /// Splits the list at sample-rate or grid changes and merges each run with ToLongTimeData. Each
    /// run is marked filled and optimized first so the merge does not throw, and both flags are
    /// required on this list.
    /// </summary>
    [Obsolete]
    public List<LongTimeData> ToLtdsSplitSampleRate()
    {
      if (ltdsSplitSampleRate != null)
      {
        return ltdsSplitSampleRate;
      }
      List<LongTimeData> result = new List<LongTimeData>();
      if (!optimized)
      {
        throw new Exception("List has not been optimized, please choose a start date and optimize");
      }
      if (!filledWithData)
      {
        throw new Exception("Not filled with data, please fill with data from database first");
      }
      try
      {
        LtdFractionList currentSub = new LtdFractionList();
        currentSub.location = this.location;
        foreach (LtdFraction lf in this)
        {
          if (currentSub.Count > 0)
          {
            if (currentSub[0].Ltd.SampleRate != lf.Ltd.SampleRate || ((currentSub[0].Ltd.StartTime - lf.Ltd.StartTime).TotalSeconds % lf.Ltd.SampleRate != 0) || currentSub.location != this.Location)
            {
              // Cannot merge
              AddLtdFLToLtdList(result, currentSub);
              currentSub = new LtdFractionList();
            }
          }
          currentSub.Add(lf);
        }
        AddLtdFLToLtdList(result, currentSub);
      }
      catch
      {
        throw;
      }
      ltdsSplitSampleRate = result;
      return ltdsSplitSampleRate;
    }

    private static void AddLtdFLToLtdList(List<LongTimeData> result, LtdFractionList currentSub)
    {
      currentSub.SetFilledOptimized();
      LongTimeData ltd = currentSub.ToLongTimeData();
      if (ltd != null)
      {
        result.Add(ltd);
      }
    }

    [Obsolete]
    void SetFilledOptimized()
    {
      filledWithData = true;
      optimized = true;
    }

    /// <summary>
    /// Merges all fractions into one block whose header comes from the first fraction. It needs
    /// Optimize to have run, FilledWithData set and a single sample rate. An empty list returns
    /// null and caches nothing.
    /// </summary>
    public LongTimeData ToLongTimeData()
    {
      if (ltdExtracted != null)
      {
        return ltdExtracted;
      }
      if (!optimized)
      {
        throw new Exception("List has not been optimized, please choose a start date and optimize");
      }
      if (!filledWithData)
      {
        throw new Exception("Not filled with data, please fill with data from database first");
      }
      if (!sameSampleRate)
      {
        throw new Exception("Long time data fractions are not of the same sample rate. Cannot be converted to a single LongTimeData object");
      }
      if (Count == 0)
      {
        return null;
      }
      try
      {

        LongTimeData ltd1 = this[0].Ltd;
        ltdExtracted = new LongTimeData(ltd1.Id, ltd1.DescriptionByte,
        ltd1.ChannelNumber, ltd1.ChannelDescription,
        ltd1.Unit, ltd1.SampleRate, ltd1.StartTime, -1);
        // Output channels are the first fraction's keys. Every later fraction needs the same keys
        // and a channel 0, or the lookups throw.
        foreach (int channelIndex in ltd1.ChannelData.Keys)
        {
          ChannelDataModel c = new ChannelDataModel();
          c.StartTime = ltd1.StartTime;
          c.SampleRate = ltd1.SampleRate;
          c.ChannelIndex = channelIndex;
          ltdExtracted.ChannelData.Add(channelIndex, c);
        }
        for (int i = 0; i < Count; i++)
        {
          LongTimeData ltd = this[i].Ltd;
          DateTime currentEndTime = ltd.StopTime;
          // Each fraction fills the slots from its start up to one sample before the next fraction
          // starts. Example: rate 60 s, start 08:00 and next start 11:00 give 10740 / 60 + 1 = 180
          // slots. 200 stored values are cut to 180, while 150 would be padded with 30 unflagged
          // NaN values. The last fraction runs to its own StopTime, which derives from DataLength.
          if (i < Count - 1)
          {
            currentEndTime = this[i + 1].Ltd.StartTime.AddSeconds(-ltd.SampleRate);
          }
          int valsCurrentLtd = (int)((currentEndTime - ltd.StartTime).TotalSeconds / ltd.SampleRate) + 1;
          int valsMetrimaData = ltd.ChannelData[0].Values.Count;
          int noOfValsToTake = Math.Min(valsCurrentLtd, valsMetrimaData);
          int noOfEmptyValsToAdd = valsCurrentLtd - noOfValsToTake;
          foreach (int channelNo in ltd.ChannelData.Keys)
          {
            List<double> values = ltd.ChannelData[channelNo].Values;
            for (int j = 0; j < noOfValsToTake; j++)
            {
              ltdExtracted.ChannelData[channelNo].addValue(values[j], ltd.ChannelData[channelNo].IsIndexFlagged(j));
            }
            for (int j = 0; j < noOfEmptyValsToAdd; j++)
            {
              ltdExtracted.ChannelData[channelNo].addValue(Double.NaN, false);
            }
          }
        }

        // Recalculate length of data to enable storing in database
        int valuesLength = (ltdExtracted.ValueType == LongTimeData.LtdValueType.FLOAT_32 ? 4 : 8);
        int noOfValsPerChannel = ltdExtracted.ChannelData[0].Values.Count;
        // Replaces the -1 header length with values per channel × channels × bytes per value, for
        // example 180 × 3 × 4 = 2160 for FLOAT_32.
        ltdExtracted.DataLength = noOfValsPerChannel * ltdExtracted.GetNoOfChannels() * valuesLength;
      }
      catch
      {
        throw;
      }
      return ltdExtracted;
    }

    /// <summary>
    /// This method sorts the LtdFractionList so that it captures the most relevant parts of the data. It removes ltds
    /// that are not within the period of interest. I also removes ltds that are smaller than other ltds.
    /// The sorting starts out like this:
    /// 
    /// LtdA
    ///        LtdB
    ///               LtdC
    ///                                       LtdD
    ///                                             LtdE
    ///         LtdF
    /// 
    /// When the Optimize method is called, the whole list will be checked to make sure no large LTDs start before small LTDs
    /// 
    /// LtdA
    ///        LtdB
    ///               LtdC
    ///                      LtdD
    ///                             LtdE
    /// 
    /// </summary>
    public void Optimize(DateTime start)
    {
      // After sorting latest first, the walk keeps a chain whose starts and stops both decrease.
      // Example with start 10:00: A 08:00-12:00, B 11:00-13:00 and C 11:00-11:30 sort as B, C, A.
      // C is dropped because it does not start before B, A is kept, and Reverse leaves [A, B].
      LtdFractionComparer comparer = new LtdFractionComparer();
      Sort(comparer);
      List<LtdFraction> temp = new List<LtdFraction>();
      foreach (LtdFraction lf in this)
      {
        // Fractions whose ChannelDescription is "Metrima" are kept without any coverage checks.
        if (lf.Ltd.ChannelDescription.Equals("Metrima"))
        {
          temp.Add(lf);
        }
        else if (temp.Count == 0)
        {
          if (lf.Ltd.StopTime < start)
          {
            break;
          }
          temp.Add(lf);
        }
        else
        {
          // Once the last kept fraction starts at or before start, earlier fractions add nothing
          // and the walk stops.
          if (temp[temp.Count - 1].Ltd.StartTime <= start)
          {
            break;
          }
          if (lf.Ltd.StopTime <= start)
          {
            continue;
          }
          // lf starts no later than any kept fraction, so kept fractions ending no later than lf
          // are covered by it and are popped.
          while (temp.Count > 0 && lf.Ltd.StopTime >= temp[temp.Count - 1].Ltd.StopTime)
          {
            temp.RemoveAt(temp.Count - 1);
          }
          // Among the kept fractions that overlap lf's end, only the one that starts latest is
          // needed. Together with lf it covers the others.
          RemoveAfterStartAsEarlyAs(temp, lf.Ltd.StopTime);
          if (temp.Count == 0)
          {
            temp.Add(lf);
          }
          else
          {
            if (lf.Ltd.StartTime < temp[temp.Count - 1].Ltd.StartTime)
            {
              temp.Add(lf);
            }
          }
        }
      }
      this.Clear();
      int currentSampleRate = -1;
      foreach (LtdFraction lf in temp)
      {
        this.Add(lf);
        if (currentSampleRate == -1)
        {
          currentSampleRate = lf.Ltd.SampleRate;
        }
        if (lf.Ltd.SampleRate != currentSampleRate)
        {
          sameSampleRate = false;
        }
      }
      optimized = true;
      // Reverse turns the latest-first order into ascending start order, which Start, Stop and
      // ToLongTimeData rely on.
      this.Reverse();
    }

    /// <summary>
    /// Scans from the end while starts are at or before dateTime, keeps the lowest index found and
    /// removes everything after it. Example: starts [12:00, 11:00, 10:30] with dateTime 11:30 find
    /// index 1 and remove 10:30.
    /// </summary>
    void RemoveAfterStartAsEarlyAs(List<LtdFraction> temp, DateTime dateTime)
    {
      int indexFirstEarlier = -1;
      for (int i = temp.Count - 1; i >= 0; i--)
      {
        if (temp[i].Ltd.StartTime <= dateTime)
        {
          indexFirstEarlier = i;
        }
        else
        {
          break;
        }
      }
      if (indexFirstEarlier > -1 && indexFirstEarlier < temp.Count - 1)
      {
        temp.RemoveRange(indexFirstEarlier + 1, temp.Count - (indexFirstEarlier + 1));
      }
    }
    #endregion

  }
  public class LtdFractionComparer : IComparer<LtdFraction>
  {

    /// <summary>
    /// Sorts by descending StartTime, and on equal starts by descending DataLength, so the latest
    /// and then the longest block comes first.
    /// </summary>
    public int Compare(LtdFraction x, LtdFraction y)
    {
      if (x.Ltd.StartTime == y.Ltd.StartTime)
      {
        return y.Ltd.DataLength.CompareTo(x.Ltd.DataLength);
      }
      return y.Ltd.StartTime.CompareTo(x.Ltd.StartTime);
    }
  }
  public class LtdFractionListComparer : IComparer<LtdFractionList>
  {

    /// <summary>
    /// Orders lists by the start of their first fraction, and an empty list sorts after a non-empty
    /// one.
    /// </summary>
    public int Compare(LtdFractionList x, LtdFractionList y)
    {
      if (x.Count == 0)
      {
        return 1;
      }
      if (y.Count == 0)
      {
        return -1;
      }
      return x[0].Ltd.StartTime.CompareTo(y[0].Ltd.StartTime);
    }
  }
}
