/*
 * Holds one set of calibration gains and offsets as public doubles, a string key for each of them,
 * and a help text listing those keys. The class has no methods, and every field keeps its default
 * of 0.0 until it is assigned.
 */
namespace DorviDor
{
    public class CalibrationConstants
    {
        /// <summary>
        /// Each key's value is the same text as its constant name, e.g. VGL1 holds "VGL1".
        /// </summary>
        public const string VGL1 = "VGL1";
        public const string VGL2 = "VGL2";
        public const string VGL3 = "VGL3";
        public const string VGL4 = "VGL4";

        public const string VOL1 = "VOL1";
        public const string VOL2 = "VOL2";
        public const string VOL3 = "VOL3";
        public const string VOL4 = "VOL4";

        public const string IGL1 = "IGL1";
        public const string IGL2 = "IGL2";
        public const string IGL3 = "IGL3";
        public const string IGL4 = "IGL4";

        public const string IOL1 = "IOL1";
        public const string IOL2 = "IOL2";
        public const string IOL3 = "IOL3";
        public const string IOL4 = "IOL4";

        /// <summary>
        /// There are only three HVGL keys and three HVOL keys, against four in each other group.
        /// The HVGain and HVOffset fields have the same count of three.
        /// </summary>
        public const string HVGL1 = "HVGL1";
        public const string HVGL2 = "HVGL2";
        public const string HVGL3 = "HVGL3";

        public const string HVOL1 = "HVOL1";
        public const string HVOL2 = "HVOL2";
        public const string HVOL3 = "HVOL3";

        public const string GG1 = "GG1";
        public const string GG2 = "GG2";
        public const string GG3 = "GG3";
        public const string GG4 = "GG4";

        public const string GO1 = "GO1";
        public const string GO2 = "GO2";
        public const string GO3 = "GO3";
        public const string GO4 = "GO4";

        /// <summary>
        /// Because it is built only from constants, the whole string is a compile-time constant. It
        /// puts one key group on each row, with keys separated by ", " and rows by "\r\n". There is
        /// no line break after the last (GO) row.
        /// </summary>
        public const string HelpString = VGL1 + ", " + VGL2 + ", " + VGL3 + ", " + VGL4 + "\r\n" +
                                         VOL1 + ", " + VOL2 + ", " + VOL3 + ", " + VOL4 + "\r\n" +
                                         IGL1 + ", " + IGL2 + ", " + IGL3 + ", " + IGL4 + "\r\n" +
                                         IOL1 + ", " + IOL2 + ", " + IOL3 + ", " + IOL4 + "\r\n" +
                                         HVGL1 + ", " + HVGL2 + ", " + HVGL3 + "\r\n" +
                                         HVOL1 + ", " + HVOL2 + ", " + HVOL3 + "\r\n" +
                                         GG1 + ", " + GG2 + ", " + GG3 + ", " + GG4 + "\r\n" +
                                         GO1 + ", " + GO2 + ", " + GO3 + ", " + GO4;

        /// <summary>
        /// These fields are public and mutable with no range check, so any double can be stored,
        /// including NaN or negative values.
        /// </summary>
        public double VGain_L1;
        public double VGain_L2;
        public double VGain_L3;
        public double VGain_L4;
        public double VOffset_L1;
        public double VOffset_L2;
        public double VOffset_L3;
        public double VOffset_L4;
        public double IGain_L1;
        public double IGain_L2;
        public double IGain_L3;
        public double IGain_L4;
        public double IOffset_L1;
        public double IOffset_L2;
        public double IOffset_L3;
        public double IOffset_L4;
        public double HVGain_L1;
        public double HVGain_L2;
        public double HVGain_L3;
        public double HVOffset_L1;
        public double HVOffset_L2;
        public double HVOffset_L3;
        public double GGain_1;
        public double GGain_2;
        public double GGain_3;
        public double GGain_4;
        public double GOffset_1;
        public double GOffset_2;
        public double GOffset_3;
        public double GOffset_4;
    }
}
