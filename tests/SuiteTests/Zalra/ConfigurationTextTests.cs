/*
 * Round-trips the configuration text format. Bytes are parsed into a ParameterCollection, written
 * back through the overload that takes a collection, and parsed again. Anything after the "$" line
 * is ignored, and an unknown key is kept only in NotRecognizedParameters.
 */
using System;
using System.Text;
using Xunit;
using ZalraNo.Model.Event;
using ZalraNo.Parsing;

namespace SuiteTests.Zalra
{
    public class ConfigurationTextTests
    {
        /// <summary>
        /// Each line is a two-character key followed by its value. W2 carries a
        /// date;time;milliseconds stamp. B6 comes after "$", so it is never read.
        /// </summary>
        private const string Text =
            "AHSubstation 7\r\n" +
            "B3230\r\n" +
            "A31\r\n" +
            "AL0.1235\r\n" +
            "W22020-03-04;05:06:07;089\r\n" +
            "C8EIFS 2011 UNDER 1KV\r\n" +
            "ZZunknown\r\n" +
            "$\r\n" +
            "B6999\r\n";

        [Fact]
        public void TextParsesToTypedValuesAndStopsAtDollar()
        {
            ParameterCollection pc = Parser.ParseParameters(Encoding.ASCII.GetBytes(Text));

            // "B3230" becomes the double 230, while A3 stays the string "1".
            Assert.Equal(230.0, (double)pc["B3"]);
            Assert.Equal("1", pc["A3"]);
            Assert.Equal(new DateTime(2020, 3, 4, 5, 6, 7, 89), pc["W2"]);
            Assert.Equal("Substation 7", pc.MeterName);
            Assert.Equal("EIFS 2011 UNDER 1KV", pc.ReportNormName);
            Assert.Null(pc["B6"]);
            Assert.Equal(new[] { "ZZ" }, pc.NotRecognizedParameters);
        }

        [Fact]
        public void CollectionWritesBackToTheSameValues()
        {
            ParameterCollection pc = Parser.ParseParameters(Encoding.ASCII.GetBytes(Text));
            pc["B3"] = 231.5;

            byte[] written = Parser.ParseParameters(pc);
            string text = Encoding.ASCII.GetString(written);
            ParameterCollection again = Parser.ParseParameters(written);

            Assert.EndsWith("$\r\n", text);
            Assert.Contains("W22020-03-04;05:06:07;089\r\n", text);
            Assert.DoesNotContain("ZZ", text);
            Assert.Equal(new[] { "ZZ" }, pc.NotRecognizedParameters);
            Assert.Equal(231.5, (double)again["B3"]);
            foreach (string key in again.Keys)
                Assert.Equal(pc[key], again[key]);
            // The reparsed collection has one key fewer because ZZ is counted in pc but is not
            // written.
            Assert.Equal(pc.Count - 1, again.Count);
        }

        [Fact]
        public void BadNumberIsAParsingError()
        {
            // A non-numeric value for the numeric key B3 throws instead of being stored.
            Assert.Throws<CalrevelParsingException>(() => Parser.ParseParameters(Encoding.ASCII.GetBytes("B3abc\r\n$\r\n")));
        }
    }
}
