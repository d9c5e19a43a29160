/*
 * Orders location nodes by name using string's culture-sensitive CompareTo.
 */
using System;
using System.Collections.Generic;

namespace DomainEntities
{
    public class LocationNodeNameComparer : Comparer<LocationNode>
    {
        public override int Compare(LocationNode x, LocationNode y)
        {
            return x.Name.CompareTo(y.Name);
        }
    }
}
