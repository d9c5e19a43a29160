using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZalraNo.Utils
{
    /// <summary>The colours of the Calrevel look: a light background and one colour per channel.</summary>
    public static class CalrevelLook
    {
        private static readonly Dictionary<string, Color> colorsByTag = new Dictionary<string, Color>
        {
            { "U1", Color.FromArgb(200, 30, 30) },
            { "U2", Color.FromArgb(30, 30, 30) },
            { "U3", Color.FromArgb(30, 60, 200) },
            { "U4", Color.FromArgb(30, 150, 60) },
            { "I1", Color.FromArgb(240, 120, 120) },
            { "I2", Color.FromArgb(130, 130, 130) },
            { "I3", Color.FromArgb(120, 150, 240) },
            { "I4", Color.FromArgb(120, 210, 130) },
        };

        /// <summary>The light background colour.</summary>
        public static Color Lighter
        {
            get { return Color.FromArgb(235, 240, 248); }
        }

        /// <summary>The colour of each channel, "U1".."U4" and "I1".."I4".</summary>
        public static IDictionary<string, Color> ColorsByTag
        {
            get { return colorsByTag; }
        }

        /// <summary>The colour with the deltas added to its red, green and blue, each kept within 0..255.</summary>
        public static Color ChangeColorWithLimitsCheck(Color color, int dR, int dG, int dB)
        {
            return Color.FromArgb(color.A,
                Math.Max(0, Math.Min(255, color.R + dR)),
                Math.Max(0, Math.Min(255, color.G + dG)),
                Math.Max(0, Math.Min(255, color.B + dB)));
        }
    }
}
