/*
 * Checks fixed values against the parser and command helpers: version strings split into four
 * integer parts and compared part by part, unit-prefix formatting, and four-significant-figure
 * round trips.
 */
using Xunit;
using ZalraNo.Connection;
using ZalraNo.Parsing;

namespace SuiteTests.Zalra
{
    public class FormattingTests
    {
        [Fact]
        public void VersionsCompareByParts()
        {
            int[] avr = Parser.VersionStringToIntArray("0.2.4.67");
            Assert.Equal(new[] { 0, 2, 4, 67 }, avr);
            // Short versions are padded with zeros to four parts.
            Assert.Equal(new[] { 1, 2, 0, 0 }, Parser.VersionStringToIntArray("1.2"));
            Assert.True(CommandsUtil.IsVersionHigherOrEqualTo(avr, new[] { 0, 2, 4, 67 }));
            Assert.False(CommandsUtil.IsVersionHigherOrEqualTo(avr, new[] { 0, 2, 4, 82 }));
            // Parts compare as numbers, so 10 beats 9.
            Assert.True(CommandsUtil.IsVersionHigherOrEqualTo(Parser.VersionStringToIntArray("0.10.0.0"), new[] { 0, 9, 99, 99 }));
            Assert.Throws<CalrevelParsingException>(() => Parser.VersionStringToIntArray("x.y"));
        }

        [Fact]
        public void ValuesGetAUnitPrefix()
        {
            Assert.Equal("23 kV", Parser.DoubleToUnit(23000, "V"));
            // Expected text uses the current culture's decimal separator.
            Assert.Equal(4.6.ToString("0.###") + " V", Parser.DoubleToUnit(4.6, "V"));
            Assert.Equal("12 mA", Parser.DoubleToUnit(0.012, "A"));
            // Rounding must move up a prefix: 1 MV, not 1000 kV.
            Assert.Equal("1 MV", Parser.DoubleToUnit(999999.9, "V"));
            Assert.Equal("10 min", Parser.SecondsToTimeString(600));
        }

        [Fact]
        public void FourSignificantFigures()
        {
            // 12345.6 keeps four figures, 1235, returning 12350.
            Assert.Equal(12350.0, Parser.SpcAFToDouble(Parser.DoubleToSpcAF(12345.6)));
            Assert.Equal(0.1235, Parser.SpcAFToDouble(Parser.DoubleToSpcAF(0.12345)));
            Assert.Equal(230.0, Parser.SpcAFToDouble("230,0"));
        }
    }
}
