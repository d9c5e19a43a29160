/*
 * Holds one stored measurement row of a meter: a type code, a device id, three value slots and
 * three time slots, plus a comparer that orders such rows. The slots start as NaN and
 * DateTime.MinValue, so a reader can tell an unset slot from a real zero or a real time.
 * StoredValsTimeComparer sorts by Time1 alone, so two rows with equal Time1 compare as equal
 * whatever their other times are.
 */
using System;
using System.Collections.Generic;

using ZalraNo.Model;
using ZalraNo.Model.Event;

namespace DomainEntities
{
	/// <summary>
	/// One stored value row: type, device, up to three values and three times. NaN and
	/// DateTime.MinValue mark unset slots, and -1 ids mean not stored.
	/// </summary>
	public class StoredValues
	{
      /// <summary>
      /// Numbers are grouped by kind: 1-3 voltage, 11-14 current, 21-23 power, 31-33 cos phi, 1001
      /// and up latest event.
      /// </summary>
      public enum StoreType
      {
        VOLTAGE_U1 = 1,
        VOLTAGE_U2 = 2,
        VOLTAGE_U3 = 3,
        CURRENT_I1 = 11,
        CURRENT_I2 = 12,
        CURRENT_I3 = 13,
        CURRENT_TOT = 14,
        POWER_PTOT = 21,
        POWER_QTOT = 22,
        POWER_STOT = 23,
        COS_PHI_U1 = 31,
        COS_PHI_U2 = 32,
        COS_PHI_U3 = 33,
        LATEST_EVENT_TYPE = 1001,
        LATEST_EVENT_TIME = 1002,
        LATEST_EVENT_DURATION = 1003,
        LATEST_EVENT_VOLTAGE = 1004,
        LATEST_EVENT_DIRECTION_CLASS = 1005, 
        /// <summary>
        /// UNKNOWN is the type a new row starts with, through the initialiser of the type field
        /// below, until a caller assigns a real code.
        /// </summary>
        UNKNOWN = 999999
      }

      long dbTimeStampValId = -1;
      public long DbTimeStampedValId
      {
        get { return dbTimeStampValId; }
        set { dbTimeStampValId = value; }
      }
      StoreType type = StoreType.UNKNOWN;

      public StoreType Type
      {
        get { return type; }
        set { type = value; }
      }
      int dbDeviceId = -1;

      public int DbDeviceId
      {
        get { return dbDeviceId; }
        set { dbDeviceId = value; }
      }
      /// <summary>
      /// NaN compares unequal to every value, itself included, so an unset slot must be tested with
      /// Double.IsNaN; a check such as Value1 == Double.NaN is false even for an unset slot.
      /// </summary>
      double value1 = Double.NaN;

      public double Value1
      {
        get { return value1; }
        set { value1 = value; }
      }
      double value2 = Double.NaN;

      public double Value2
      {
        get { return value2; }
        set { value2 = value; }
      }
      double value3 = Double.NaN;

      public double Value3
      {
        get { return value3; }
        set { value3 = value; }
      }
      DateTime time1 = DateTime.MinValue;

      public DateTime Time1
      {
        get { return time1; }
        set { time1 = value; }
      }
      DateTime time2 = DateTime.MinValue;

      public DateTime Time2
      {
        get { return time2; }
        set { time2 = value; }
      }
      DateTime time3 = DateTime.MinValue;

      public DateTime Time3
      {
        get { return time3; }
        set { time3 = value; }
      }
    
	}

  /// <summary>
  /// Ascending by Time1 only.
  /// </summary>
  public class StoredValsTimeComparer : IComparer<StoredValues>
  {

    public int Compare(StoredValues x, StoredValues y)
    {
      // DateTime.CompareTo returns a negative number, zero or a positive number, so List.Sort with
      // this comparer puts the earliest Time1 first and leaves unset rows (DateTime.MinValue) at
      // the front. A null row makes this line throw.
      return x.Time1.CompareTo(y.Time1);
    }
  }
}
