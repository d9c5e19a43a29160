/*
 * Checks that a parameter collection survives conversion to a configuration string and back, and
 * checks the default configuration built from a meter's IP address and port.
 */
using System;
using BoMetDac;
using DomainEntities;
using Xunit;
using ZalraNo.Model.Event;

namespace SuiteTests.Db
{
    public class ConfigurationStringTests
    {
        [Fact]
        public void ConfigurationStringRoundTrip()
        {
            ParameterCollection p = new ParameterCollection();
            p["AH"] = "Station 7";
            p["AL"] = 1.5;
            p["BE"] = 42;
            string s = BoConfiguration.ParamCollectionToString(p);
            // Entries are written as the key followed by the value and joined with '|', in the
            // order they were set.
            Assert.Equal("AHStation 7|AL1.5|BE42", s);

            ParameterCollection back = BoConfiguration.StringToParamCollection(s);
            // The values are compared as objects, so the round trip must also restore the types: a
            // string, the double 1.5 and the int 42.
            Assert.Equal("Station 7", back["AH"]);
            Assert.Equal(1.5, back["AL"]);
            Assert.Equal(42, back["BE"]);
        }

        [Fact]
        public void DefaultConfigurationHoldsIpSettings()
        {
            Device d = Device.UserCreate();
            d.IpAddress = "192.168.0.10";
            d.IpPort = 502;
            MeterWithData mwd = new MeterWithData(d);
#pragma warning disable 612
            // Warning 612 is the use of an obsolete member, which this method is.
            BoConfiguration.GenerateDefaultConfigParamsFromMeterSettings(mwd);
            Assert.Equal("C0A8000A" + "FFFFFF00" + "C0A80001" + "01F6", mwd.Configuration["Qa"]);
#pragma warning restore 612
        }
    }
}
