using System;
using SC.DomainEntities;

namespace BoSC
{
    /// <summary>
    /// Static helpers only; no state is kept here, unlike State.
    /// </summary>
    public static class BoParsing
    {
        public static VersionsInfo ParseVersionsInfo(byte[] data)
        {
            throw new Exception("håll i hatten");
        }
    }
}
