/*
 * Defines a named, timestamped double reading and a series type that holds a list of data blocks.
 * Both types only store what they are given.
 */
using System;
using System.Collections.Generic;

namespace DorviDor
{
    public class SnapShotValue
    {
        public DateTime timeStamp;
        public double data;
        public string name;

        public SnapShotValue(DateTime dateTime, double value, string _name)
        {
            timeStamp = dateTime;
            data = value;
            name = _name;
        }
    }

    public class SnapShotDataBlockSeries
    {
        public List<SnapShotDataBlock> SnapShotValues;



        /// <summary>
        /// The constructor leaves SnapShotValues null, so callers must assign a list before adding
        /// to it.
        /// </summary>
        public SnapShotDataBlockSeries()
        {

        }
    }
}
