/*
 * Stores AVR and DSP versions as raw integer arrays and formats each for display as four
 * dot-separated lowercase hex fields. Each display property checks only its own array, so one
 * version can show while the other is empty.
 */
using System;

namespace SC.DomainEntities
{
    /// <summary>
    /// AVR & DSP versions
    /// each held as an array of size 4
    /// to display, convert each element to hex format separated by '.'
    /// </summary>
    public class VersionsInfo
    {
        int[] _avrVersion;
        /// <summary>
        /// The setter keeps the caller's array reference, so later changes to its elements appear
        /// in DisplayAvrVersion.
        /// </summary>
        public int[] AvrVersion
        {
            get { return _avrVersion; }
            set { _avrVersion = value; }
        }
        public string DisplayAvrVersion
        {
            get
            {
                // Only an array of exactly four elements is formatted; null or any other length
                // gives an empty string. "x4" pads to at least four hex digits, so {1, 2, 16, 255}
                // becomes "0001.0002.0010.00ff", and a negative value shows eight digits.
                if (_avrVersion != null && _avrVersion.Length == 4)
                    return String.Format("{0}.{1}.{2}.{3}", _avrVersion[0].ToString("x4"), _avrVersion[1].ToString("x4"),
                            _avrVersion[2].ToString("x4"), _avrVersion[3].ToString("x4"));
                else
                    return string.Empty;
            }
        }

        int[] _dspVersion;
        public int[] DspVersion
        {
            get { return _dspVersion; }
            set { _dspVersion = value; }
        }
        public string DisplayDspVersion
        {
            get
            {
                // Same rule as the AVR version: four elements or an empty string.
                if (_dspVersion != null && _dspVersion.Length == 4)
                    return String.Format("{0}.{1}.{2}.{3}", _dspVersion[0].ToString("x4"), _dspVersion[1].ToString("x4"),
                            _dspVersion[2].ToString("x4"), _dspVersion[3].ToString("x4"));
                else
                    return string.Empty;
            }
        }
    }
}
