using System.Collections.Generic;

namespace SC.DomainEntities
{
    /// <summary>
    /// A Dictionary of harmonic orders and their value.
    /// </summary>
    public class Harmonics : Dictionary<int, double>
    {
    }
}
