/*
 * Walks a small install history of two meters over two locations through BoLocMeterHistory. It
 * checks queries by time, per-meter history, the current location, clash detection and bulk
 * uninstall. The first half builds a history with no overlaps. The second half adds two overlaps
 * and checks that each is reported as the right kind of clash.
 */
using System;
using BoMetDac;
using DomainEntities;
using Xunit;

namespace SuiteTests.Db
{
    public class LocationHistoryTests
    {
        static MeterWithData Meter(string serial)
        {
            Device d = Device.UserCreate();
            d.SerialNumber = serial;
            return new MeterWithData(d);
        }

        [Fact]
        public void InstallUninstallAndClashes()
        {
            LocationNode loc1 = LocationNode.UserCreate("North"), loc2 = LocationNode.UserCreate("South");
            LocationTreeList tree = new LocationTreeList { loc1, loc2 };
            MeterWithData a = Meter("1000000001"), b = Meter("1000000002");
            DateTime t1 = new DateTime(2020, 1, 1), t2 = new DateTime(2020, 2, 1), t3 = new DateTime(2020, 3, 1);

            // North holds a from t1 to t2, then b from t2 on. South holds a from t3 on.
            BoLocMeterHistory.InstallMeter(loc1, a, t1);
            BoLocMeterHistory.Uninstall(loc1, a, t2);
            BoLocMeterHistory.InstallMeter(loc1, b, t2);
            BoLocMeterHistory.InstallMeter(loc2, a, t3);
            Assert.Same(a, BoLocMeterHistory.GetInstalledMeter(loc1, t1));
            // At t2 a's stay has ended and b's has begun, so the meter installed at that instant
            // is b.
            Assert.Same(b, BoLocMeterHistory.GetInstalledMeter(loc1, t2));
            Assert.Null(BoLocMeterHistory.GetInstalledMeter(loc2, t2));
            // a has two history entries, one in North and one in South.
            Assert.Equal(2, BoLocMeterHistory.GetLocationHistory(a, tree).Count);
            Assert.Same(loc2, BoLocMeterHistory.GetCurrentLocation(a, tree).Location);
            Assert.Empty(BoLocMeterHistory.CheckForClashes(tree));

            // Meter a also put in South before it left North; North gets a second meter while b is there.
            BoLocMeterHistory.InstallMeter(loc2, a, t1.AddDays(10));
            BoLocMeterHistory.InstallMeter(loc1, Meter("1000000003"), t3);
            var clashes = BoLocMeterHistory.CheckForClashes(tree);
            Assert.Contains(clashes, c => c.IsMeterClash && c.Lmi1.Meter == a);
            Assert.Contains(clashes, c => !c.IsMeterClash && c.Lmi1.Meter == b);

            // Uninstalling everything from North at t2 leaves a single entry, closed at t2.
            BoLocMeterHistory.UninstallAllFrom(loc1, t2);
            Assert.Single(loc1.MeterHistory);
            Assert.Equal(t2, loc1.MeterHistory[0].DeviceUninstallTime);
        }
    }
}
