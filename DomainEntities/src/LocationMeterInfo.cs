using System;

namespace DomainEntities
{
    /// <summary>
    /// It shows what meter is connected to a location in different time intervals.
    /// Also notes mounting location if required.
    /// Also handles the "comments" for a location. Because comments can be seen as a log 
    /// of events in different time intevals.
    /// The collection of LocationMeterInfo objects for a location gives the complete history of
    /// what happened with the location.
    /// One of MeterWithData or null must be connected to the object.
    /// </summary>
    public class LocationMeterInfo
    {
        // All data for a measuring event at a measuring location.

        // The location associated with this information.
        LocationNode location;

        // First installed time for this location, and meter
        DateTime installTime = DateTime.MinValue;
        // Become "MaxValue" if the meter is still running at this location.
        DateTime uninstallTime = DateTime.MaxValue;

        /// <summary>
        /// An empty comment, not null, is the default.
        /// </summary>
        string comment = "";

        /// <summary>
        /// Meter can be null if the meter is unknown at this position, when the object may have been
        /// created for the comment part of the store.
        /// </summary>
        /// <param name="mwd"></param>
        /// <param name="installTime"></param>
        /// <param name="location"></param>
        public LocationMeterInfo(MeterWithData mwd, DateTime installTime, LocationNode location)
        {
            // mwd may be null when the object only carries a comment; members that dereference
            // meter then throw, except DisplayMeter.
            meter = mwd;
            this.installTime = installTime;
            this.location = location;
        }

        // ***** Delegating stuff *****
        #region Delegated structure and some single props.
        // The Meter with detailed information

        /// <summary>
        /// This is the main property. <br>
        /// Holds a connection to the meter 
        /// in one location, during one period of time.
        /// </summary>        
        public MeterWithData Meter
        {
            get { return meter; }
            set { meter = value; }
        }
        MeterWithData meter;

        public long LocationId
        {
            get { return location.DbId; }
        }

        public string MeterLabel
        {
            // Throws when meter is null; use DisplayMeter where no meter may be set.
            get { return meter.ToString(); }
        }

        public int DeviceId
        {
            // Throws when meter is null.
            get { return meter.DeviceId; }
        }

        public string DisplayMeter
        {
            get
            {
                // it has to handle null as well.
                if ( meter==null )
                    return "< - >";
                // Serial number rather than MeterLabel, so the text matches what LmiClash
                // compares.
                return meter.Meter.SerialNumber;
            }
        }
        /// <summary>
        /// Property get the location.
        /// </summary>
        public LocationNode Location
        {
            get { return location; }
            set { location = value; }
        }
        #endregion


        /// <summary>
        /// From when this meter is installed.
        /// </summary>
        public DateTime DeviceInstallTime
        {
            get { return installTime; }
            set { installTime = value; }
        }


        /// <summary>
        /// From when this meter is uninstalled. Using DateTime.MaxValue.
        /// </summary>
        public DateTime DeviceUninstallTime
        {
            get { return uninstallTime; }
            set { uninstallTime = value; }
        }

        public bool IsUninstalled
        {
            // DateTime.MaxValue is the marker for "still installed"; any other value counts as
            // uninstalled.
            get { return uninstallTime != DateTime.MaxValue; }
            set
            {
                // Only clearing is supported; setting true does nothing, so an uninstall is
                // recorded through DeviceUninstallTime.
                if (!value)
                    uninstallTime = DateTime.MaxValue;
            }
        }

        /// <summary>
        /// The comment is a log about the location beginning with the location of the meter.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        public override string ToString()
        {
            // Uses DisplayMeter so a meter-less entry still prints.
            string s = DisplayMeter + " " +
                DeviceInstallTime.ToString();
            return s;
        }
    }
}
