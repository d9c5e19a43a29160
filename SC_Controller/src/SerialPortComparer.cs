/*
 * Sorts shorter strings first and compares equal lengths as strings, so COM2 comes before COM10.
 */
using System.Collections.Generic;

namespace SC_Controller
{
    public class SerialPortComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (x.Length == y.Length)
                return x.CompareTo(y);
            else
                return x.Length.CompareTo(y.Length);
        }
    }
}
