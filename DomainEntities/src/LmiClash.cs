/*
 * Pairs two LocationMeterInfo records stored as clashing and turns them into one readable line.
 * The flag set in the constructor says which side the pair shares. A meter clash lists the shared
 * meter serial, then each record's location name and install and uninstall dates. A location clash
 * lists the shared location name, then each record's meter and dates. ToString throws when the
 * side that should be shared differs between the two records.
 */
using System;

namespace DomainEntities
{
    /// <summary>
    /// To be able to detect if there are wrongly stored LocationMeterInfo objects
    /// in the database. They are not supposed to clash.
    /// </summary>
    public class LmiClash
    {
        /// <summary>
        /// True when both records name the same meter; false when they name the same location.
        /// </summary>
        private bool isMeterClash;  // if true it is a clash among meters.
        private LocationMeterInfo lmi1;
        private LocationMeterInfo lmi2;

        public LmiClash(LocationMeterInfo lmi1, LocationMeterInfo lmi2, bool isMeterClash)
        {
            this.lmi1 = lmi1;
            this.lmi2 = lmi2;
            this.isMeterClash = isMeterClash;
        }

        public bool IsMeterClash
        {
            get { return isMeterClash; }
            set { isMeterClash = value; }
        }

        public LocationMeterInfo Lmi1
        {
            get { return lmi1; }
            set { lmi1 = value; }
        }

        public LocationMeterInfo Lmi2
        {
            get { return lmi2; }
            set { lmi2 = value; }
        }

        public override string ToString()
        {
            string infoString = "";

            if (isMeterClash)
            {
                // DisplayMeter gives "< - >" for a record without a meter, so two meterless
                // records pass this check.
                if (lmi1.DisplayMeter != lmi2.DisplayMeter)
                    throw new Exception("Va fan??");

                // Dates use the short date pattern, so a still-installed record shows
                // DateTime.MaxValue's date as its end.
                infoString = "Meter " + lmi1.DisplayMeter + ": " +
                    Lmi1.Location.Name + " " + Lmi1.DeviceInstallTime.ToString("d") + " - " + Lmi1.DeviceUninstallTime.ToString("d") +
                    " # " +
                    Lmi2.Location.Name + " " + Lmi2.DeviceInstallTime.ToString("d") + " - " + Lmi2.DeviceUninstallTime.ToString("d");
            }
            else
            {
                if (lmi1.Location != lmi2.Location)
                    throw new Exception("Va i helsicke?");

                infoString = "Loc " + lmi1.Location.Name + ": " +
                    Lmi1.DisplayMeter + " " + Lmi1.DeviceInstallTime.ToString("d") + " - " + Lmi1.DeviceUninstallTime.ToString("d") +
                    " # " +
                    Lmi2.DisplayMeter + " " + Lmi2.DeviceInstallTime.ToString("d") + " - " + Lmi2.DeviceUninstallTime.ToString("d");
            }
            return infoString;
        }
    }
}
