using System.Collections;

namespace DorviDor
{
    /// <summary>
    /// Carries loosely typed command arguments keyed by name.
    /// </summary>
    class CommandClass
    {
        public Hashtable Arguments = new Hashtable(); //Used to hold whatever objects we need

    }

}
