using System;
using SC.DomainEntities;

namespace BoSC
{
    /// <summary>
    /// Static helpers only; no state is kept here, unlike State.
    /// </summary>
    public static class BoParsing
    {
        /// <summary>
        /// Parses the older instrument's "GetVersion" reply: eight UInt16 (little-endian), the
        /// four parts of the AVR version and then the four of the DSP version.
        /// </summary>
        public static VersionsInfo ParseVersionsInfo(byte[] data)
        {
            VersionsInfo vi = new VersionsInfo();
            vi.AvrVersion = new int[4];
            vi.DspVersion = new int[4];
            for (int i = 0; i < 4; i++)
            {
                vi.AvrVersion[i] = BitConverter.ToUInt16(data, 2 * i);
                vi.DspVersion[i] = BitConverter.ToUInt16(data, 8 + 2 * i);
            }
            return vi;
        }
    }
}
