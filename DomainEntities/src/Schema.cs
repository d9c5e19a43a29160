using System;
using System.Collections.Generic;
namespace DomainEntities
{
    /// <summary>
    /// For userdisplay and for forwarding to the data layer.
    /// Schema is set via a constructor. Following that, it
    /// will not change eventhough the properties are read/write.
    /// </summary>
    public class Schema
    {
        /// <summary>
        /// Shared counter for DebugId only; it has no link to Id.
        /// </summary>
        private static int ticker = 0;
        private static Dictionary<int, DbSchema> _allLoadedSchemas = new Dictionary<int, DbSchema>();
        private int debugId;


        private int _id = -1;
        private string _name = string.Empty;
        private DateTime _startDate = DateTime.MinValue;
        
        /// <summary>
        /// How often should we reconnect and download the latest events from
        /// a meter. On the MTD-3 there is a maximum of data entries for each type.
        /// Then we risk loosing data is this value is made too high. 10 exports
        /// per day is a good number. Too high rate violates device battery life.
        /// </summary>
        private int _collectPeriod = 0;

        private bool _eraseData = false;
        private bool _reqMedMinMax = false;
        private bool _reqAllExceptEnergy = false;
        private bool _reqHarmonics = false;
        private bool _reqFreq = false;
        private bool _reqEnergyVals = false;

        private bool createdByUser = false;
        private bool deletedByUser = false;

        public int DebugId
        {
            get { return debugId; }
        }

        public Schema(int id)
        {
            _id = id;
            // Only the id is set; every other field keeps its default.
            debugId = ++Schema.ticker;
        }

        public Schema(DbSchema ls)
        {
            _id = ls.id;
            _name = ls.name;
            _startDate = ls.startDate;
            _collectPeriod = ls.collectPeriod;
            _eraseData = ls.eraseData;
            _reqMedMinMax = ls.reqMedMinMax;
            _reqHarmonics = ls.reqHarmonics;
            _reqFreq = ls.reqFreq;
            _reqEnergyVals = ls.reqEnergy;
            _reqAllExceptEnergy = ls.allExceptEnergy;

            debugId = ++Schema.ticker;
        }

        /// <summary>
        /// Gets the ID property
        /// </summary>
        public int Id
        {
            get { return _id; }
        }

        [System.ComponentModel.DisplayName("Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        [System.ComponentModel.DisplayName("StartDate")]
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        public string DisplayStartDate
        {
            get
            {
                if (_startDate != DateTime.MinValue)
                    return _startDate.ToString("yyyy-MM-dd HH:mm:ss");
                else
                    return " - ";
            }
        }

        /// <summary>
        /// Property for the Collection period interval for a schema
        /// </summary>
        public int CollectPeriod
        {
            get { return _collectPeriod; }
            set { _collectPeriod = value; }
        }

        /// <summary>
        /// Property for the Collection period interval expressed in minutes. This
        /// property returns the collection period in minutes instead of seconds. 
        /// Refer to the CollectPeriod property for more flexible access.
        /// </summary>
        public int CollectPeriodInMinutes
        {
            // Integer division truncates: 90 seconds reads as 1 minute, and writing back gives 60.
            get { return _collectPeriod / 60; }
            set { _collectPeriod = value * 60; }
        }

        /// <summary>
        /// Boolean value if data should be erased after download.
        /// </summary>
        public bool EraseData
        {
            get { return _eraseData; }
            set { _eraseData = value; }
        }

        #region Graphically handle flags
        public bool ReqAllExceptEnergy
        {
            get
            {
                // if not these, then this is set to false.
                if (!_reqFreq || 
                    !_reqHarmonics || 
                    !_reqMedMinMax )
                {
                    
                    // This getter also clears the stored flag once any of the three required flags
                    // is off.
                    _reqAllExceptEnergy = false;
                }
                return _reqAllExceptEnergy;
            }
            set
            {
                _reqAllExceptEnergy = value;

                // this is needed in the graphical ui, so that non valid
                // combinations are not possible.
                if (_reqAllExceptEnergy == true)
                {
                    // Turning this on forces the three flags it covers and turns energy off.
                    _reqEnergyVals = false;
                    _reqMedMinMax = true;
                    _reqHarmonics = true;
                    _reqFreq = true;
                }
            }
        }

        public bool ReqMedMinMax
        {
            get
            {
                // Energy mode hides this flag without clearing the stored value.
                if (EnableMedMinMax == false)
                    return false;
                else
                    return _reqMedMinMax;
            }
            set { _reqMedMinMax = value; }
        }

        public bool ReqHarmonics
        {
            get
            {
                // Checks the stored MedMinMax field, not the ReqMedMinMax property; energy mode is
                // caught by the Enable check before it.
                if (EnableFreqHarmonics == false || _reqMedMinMax == false)
                    return false;
                else
                     return _reqHarmonics;
            }
            set
            {
                _reqHarmonics = value;

                // this is needed in the graphical ui, so that non valid
                // combinations are no possible.
                if (_reqHarmonics == true)
                    _reqMedMinMax = true;
            }
        }

        public bool ReqFreq
        {
            get
            {
                if (EnableFreqHarmonics == false || _reqMedMinMax == false)
                    return false;
                else
                    return _reqFreq;
            }
            set
            {
                _reqFreq = value;

                // this is needed in the graphical ui, so that non valid
                // combinations are no possible.
                if (_reqFreq == true)
                    _reqMedMinMax = true;
            }
        }

        public bool ReqEvents
        {
            get
            {
                // the operators do not distinguish "events" from the other flags.
                return !_reqEnergyVals;
            }
            // Events follow the energy flag alone, so a set is ignored.
            set
            {
            }
        }

        public bool ReqEnergyVals
        {
            get { return _reqEnergyVals; }
            set
            {
                _reqEnergyVals = value;
                if (_reqEnergyVals == true)
                    _reqAllExceptEnergy = false;
            }
        }

        /// <summary>
        /// Enable, disable graphical click boxes depending on status of 
        /// _reqEnergy.
        /// </summary>
        public bool EnableFreqHarmonics
        {
            get
            {
                if (_reqEnergyVals == true)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Should the MedMinMax properties be enabled.
        /// </summary>
        public bool EnableMedMinMax
        {
            get
            {
                if (_reqEnergyVals == true)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Should the event request from the device be enabled or disabled.
        /// </summary>
        public bool EnableEvents
        {
            get
            {
                if (_reqEnergyVals == true)
                    return false;
                return true;
            }
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }

        public static Dictionary<int, DbSchema> AllLoadedSchemas
        {
            get { return _allLoadedSchemas; }            
        }

        public bool CreatedByUser
        {
            get { return createdByUser; }            
        }

        public bool DeletedByUser
        {
            get { return deletedByUser; }            
        }

        private static int userIndexCounter = -1;
        /// <summary>
        /// Ids count down from -1 so they never meet the non-negative ids that come from the
        /// database.
        /// </summary>
        public static Schema UserCreate()
        {
            Schema s = new Schema(Schema.userIndexCounter);
            // Decrement after use: the first call gives -1, the next -2.
            userIndexCounter--;
            s.createdByUser = true;
            return s;
        }

        public static void UserDelete(Schema s)
        {
            s.deletedByUser = true;
        }

        public void SetId(int id)
        {
            // The id is replaceable, for instance when a user-created schema gets its stored id.
            _id = id;
        }
    }
}
