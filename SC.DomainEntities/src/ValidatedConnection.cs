/*
 * Pairs a connection type, COM port and unit system info with a meter and/or a location, and
 * builds a display label from them. The static LocationMode flag, shared by every instance,
 * decides whether ToString shows the location name or the meter name, followed in both cases by
 * the serial number in brackets. MeterInfo prefers the info model of a set meter and falls back to
 * the stored value only when no meter is set.
 */
using System;
using DomainEntities;
using ZalraNo.Model;

namespace SC.DomainEntities
{
    public class ValidatedConnection
    {
        /// <summary>
        /// A detected USB unit is the first member, so a connection whose Type is never set
        /// counts as USB.
        /// </summary>
        public enum ValidConnectionType { USB, DB, CUSTOM };

        /// <summary>
        /// Being static, switching this changes the label produced by every instance at once.
        /// </summary>
        static bool locationMode;
        public static bool LocationMode
        {
            get { return locationMode; }
            set { locationMode = value; }
        }

        ValidConnectionType _type; // the type of connection.
        ZalraNo.Model.SystemInfo _systemInfo;
        string _comPort;
        MeterWithData _meter;
        LocationNode _location;
        ZalraNo.Model.MeterInfoModel _meterInfo;
        #region property and functions

        public override string ToString()
        {
            string s = "";
            if (locationMode)
            {
                if (_location != null)
                {
                    s = _location.Name + " ";
                }
            }
            else
            {
                if (_meter != null)
                {
                    s = _meter.Meter.Name + " ";
                }
            }
            // Example: with LocationMode on and a location named "Main", the result is "Main
            // [serial]"; with no location set, only the bracketed serial remains.
            s += "[" + MeterInfo.SerialNumber + "]";
            return s;
        }

        public ValidConnectionType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public ZalraNo.Model.SystemInfo UnitSystemInfo
        {
            get { return _systemInfo; }
            set { _systemInfo = value; }
        }

        public string ComPort
        {
            get { return _comPort; }
            set { _comPort = value; }
        }

        /// <summary>
        /// SetMeter and SetLocation are independent, so both may be set; LocationMode picks which
        /// one ToString uses.
        /// </summary>
        public void SetMeter(MeterWithData mwd)
        {
            _meter = mwd;
        }

        public void SetLocation(LocationNode loc)
        {
            _location = loc;
        }

        public ZalraNo.Model.MeterInfoModel MeterInfo
        {
            get
            {
                if (_meter != null)
                {
                    return _meter.Meter.GetMeterInfoModel();
                }
                else
                {
                    // The assigned value is returned only while no meter is set; assigning
                    // MeterInfo after SetMeter has no visible effect until SetMeter(null) is
                    // called.
                    return _meterInfo;
                }
            }
            set { _meterInfo = value; }
        }

        #endregion
    }
}
