using System;
using System.Collections.Generic;

namespace DomainEntities
{
    public class LocationTreeList : List<LocationNode>
    {
        public LocationNode Find(long nodeId)
        {
            // Linear scan that returns the first node with this DbId, or null.
            foreach (LocationNode ln in this)
            {
                if (ln.DbId == nodeId)
                    return ln;                
            }
            return null;
        }

        /// <summary>
        /// This gives back a sortedlist containing all the sensors.
        /// The number of locations in this meter is not that many. It would be ok.
        /// also it's used as little as possible.
        /// </summary>
        /// <returns></returns>
        public SortedList<string, LocationNode> GetSortedList()
        {
            SortedList<string, LocationNode> locationSorted = new SortedList<string, LocationNode>(
                StringComparer.Create(System.Threading.Thread.CurrentThread.CurrentCulture, false));
            
            foreach (LocationNode location in this)
            {
                try
                {
                    // We can not know if it is the edited one or the not edited one...
                    // It has to be under the main node that we may deal with it.
                    locationSorted.Add(location.Name, location);
                }
                catch(Exception e)
                {
                    // SortedList rejects a repeated key; this wraps that error in one that names
                    // the duplicate location.
                    throw new Exception("Duplicate location name: " + location.Name);
                }
            }
            return locationSorted;
        }
    }

}
