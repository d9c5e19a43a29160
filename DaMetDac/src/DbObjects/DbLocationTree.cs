/*
 * Holds a location tree fetched from the database together with the list of DbLocMeterInfo entries
 * for each LocationNode. Both properties are plain get/set wrappers with no validation. The
 * dictionary starts empty, so it is non-null unless a caller assigns null, and its keys are
 * matched using LocationNode's own equality.
 */
using System.Collections.Generic;
using DomainEntities;

namespace DaMetDac.DbObjects
{
    /// <summary>
    /// A location tree fetched from the DB.
    /// </summary>
    public class DbLocationTree
    {
        ////////////////////////////////////////////////////////////////////////////
        // FIELDS
        //

        LocationTreeList locationTree;

        Dictionary<LocationNode, List<DbLocMeterInfo>> locationMeterInfos =
            new Dictionary<LocationNode, List<DbLocMeterInfo>>();

        ////////////////////////////////////////////////////////////////////////////
        // PROPERTIES
        //

        public LocationTreeList LocationTree
        {
            get { return locationTree; }
            set { locationTree = value; }
        }

        public Dictionary<LocationNode, List<DbLocMeterInfo>> LocationMeterInfos
        {
            get { return locationMeterInfos; }
            set { locationMeterInfos = value; }
        }
    }
}
