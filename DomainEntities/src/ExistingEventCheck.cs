/*
 * Holds the result fields for one event: whether it exists, a Report flag, its data types and its
 * database id. NoOfEventDataBlocks is just the count of DataTypes, and EventId stays -1 until set.
 */
using System.Collections.Generic;

namespace DomainEntities
{
    public class ExistingEventCheck
    {
        bool eventExists = false;

        public bool EventExists
        {
            get { return eventExists; }
            set { eventExists = value; }
        }
        bool report = false;

        public bool Report
        {
            get { return report; }
            set { report = value; }
        }
        List<string> dataTypes = new List<string>();

        public List<string> DataTypes
        {
            get { return dataTypes; }
            set { dataTypes = value; }
        }
        public int NoOfEventDataBlocks
        {
            get{ return dataTypes.Count; }
        }

        long dbEventId = -1;

        public long EventId
        {
            get { return dbEventId; }
            set { dbEventId = value; }
        }

    }
}
