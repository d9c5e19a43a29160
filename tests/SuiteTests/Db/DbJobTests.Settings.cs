/*
 * Checks the stored settings and side tables. These are e-mail settings with the notification
 * queue, per-meter stored and time-stamped values, export settings with their meter list and extra
 * table, statistics and hour-energy tables, and users with their meters. Each test writes through
 * the business layer and reads back either through it or with raw SQL through Scalar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using BoMetDac;
using CommonMetDac;
using DaMetDac;
using DomainEntities;
using Xunit;
using ZalraNo.Model;
using ZalraNo.Model.Event;

namespace SuiteTests.Db
{
    public partial class DbJobTests
    {
        [Fact]
        public void EventMailQueued()
        {
            // This serial is also used in another test. Each test has its own database, so the two
            // never meet.
            MeterWithData mwd = NewMeter("0508000014");
            EmailSettings s = BoEmail.GetSettings();
            s.Enabled = true;
            s.SmtpServer = "127.0.0.1";
            s.Recipients.Add(new EventEmailRecipient { Address = new MailAddress("ops@example.com"), EventTypes = new List<string> { "010", "2" } });
            BoEmail.SetSettings(s);
            Assert.Equal("ops@example.com", BoEmail.GetSettings().Recipients.Single().Address.Address);

            BoMPQ.StoreMPQ(MakeMpq("0508000014"), new List<string>());
            // After the download and this connect failure, two notifications are queued for the
            // recipient. At least one of them is an event notification not yet attempted.
            BoEmail.NotifyXtraEvent(EmailNotification.NotificationType.CONNECT_DOWNLOAD_FAILED, mwd.DeviceId);
            List<EmailNotification> queued = BoEmail.GetNotifications()[new MailAddress("ops@example.com")];
            Assert.Equal(2, queued.Count);
            Assert.Contains(queued, n => n.Type == EmailNotification.NotificationType.EVENT && n.Status == EmailNotification.NotificationStatus.NOT_ATTEMPTED);

            // A cut-off one minute ahead covers everything just queued, so the queue empties.
            BoEmail.DeleteNotificationsBefore(DateTime.Now.AddMinutes(1));
            Assert.Empty(BoEmail.GetNotifications());
        }

        [Fact]
        public void StoredAndTimeStampedValues()
        {
            MeterWithData mwd = NewMeter("0508000015");
            // The voltage type with the channel name "U2 rms" maps to the U2 store type.
            Assert.Equal(StoredValues.StoreType.VOLTAGE_U2, BoStoredValues.ConvertLtdChannelToStoreType(LongTimeData.LtdType.Voltage, "U2 rms"));
            StoredValues v = new StoredValues { Type = StoredValues.StoreType.VOLTAGE_U1, DbDeviceId = mwd.DeviceId, Value1 = 230.1, Time1 = T0 };
            // Setting the same type for the same device twice updates one entry. The later value
            // 231 is read back, with the time from the first set.
            BoStoredValues.Set(v);
            v.Value1 = 231;
            BoStoredValues.Set(v);
            StoredValues read = BoStoredValues.Get(mwd.DeviceId, StoredValues.StoreType.VOLTAGE_U1);
            Assert.Equal(231, read.Value1);
            // Value2 was never set and reads back as NaN.
            Assert.True(double.IsNaN(read.Value2));
            Assert.Equal(T0, read.Time1);

            // Unlike Set, SetAll keeps both entries of one type and device because their times
            // differ, as the count of two shows.
            BoTimeStampedValues.SetAll(new List<StoredValues> {
                new StoredValues { Type = StoredValues.StoreType.LATEST_EVENT_TYPE, DbDeviceId = mwd.DeviceId, Value1 = 10, Time1 = T0 },
                new StoredValues { Type = StoredValues.StoreType.LATEST_EVENT_TYPE, DbDeviceId = mwd.DeviceId, Value1 = 11, Time1 = T0.AddHours(1) } });
            List<StoredValues> all = BoTimeStampedValues.GetAll();
            Assert.Equal(2, all.Count);
            // DeleteAllBut removes every entry except the listed ids, so only the value 11
            // remains.
            BoTimeStampedValues.DeleteAllBut(new List<long> { all.Single(x => x.Value1 == 11).DbTimeStampedValId });
            Assert.Equal(11, BoTimeStampedValues.GetAll().Single().Value1);
        }

        [Fact]
        public void MetExSettingsAndMactorData()
        {
            MeterWithData mwd = NewMeter("0508000016");
            // Get returns the settings for each export type, and the test changes the MACTOR one.
            MetExSettings mactor = BoMetEx.Get().Single(m => m.Type == MetExSettings.MetExType.MACTOR);
            mactor.Enabled = true;
            mactor.OutputPath = "/tmp/mactor";
            mactor.Meters.Add(new MetExMeterInfo { Meter = mwd.Meter, NextStartPoint = T0, Info = "a;b" });
            BoMetEx.Update(mactor);
            MetExSettings read = BoMetEx.Get().Single(m => m.Type == MetExSettings.MetExType.MACTOR);
            Assert.True(read.Enabled);
            Assert.Equal("/tmp/mactor", read.OutputPath);
            // Info is split on ';' into its parts.
            Assert.Equal(new[] { "a", "b" }, read.Meters.Single().InfoSplit);

            Assert.True(DaMactor.MactorTablesExist());
            // The row is inserted directly, one hour into T0's day and inside the queried range.
            Scalar("INSERT mactorFloats (devId, [time], parameter, value) VALUES (@p0, '2021-03-01 01:00', 'P', 1.5)", mwd.DeviceId);
            // The meter is passed by ref, and its export data is filled from the rows in the
            // range.
            DaMactor.GetMactorData(T0, T0.AddDays(1), ref mwd);
            Assert.True(mwd.MactorExportData.HasData);
        }

        [Fact]
        public void StatisticsAndHourEnergyTables()
        {
            MeterWithData mwd = NewMeter("0508000017");
            MeterStats stats = new MeterStats { Meter = mwd.Meter.GetMeterInfoModel() };
            stats.Stats.Add(new StatVals { LtdType = LongTimeData.LtdType.Voltage, ChannelName = "U1", MaxVal = 240, MaxTime = T0, MinVal = 220, MinTime = T0.AddHours(1) });
            stats.Stats.Add(new StatVals { ChannelName = "Reports", MaxVal = 3, MaxTime = T0 });
            // The voltage maximum and the Reports value land in columns of the row keyed by the
            // serial.
            BoHacks.SetMeterStatsSylano(stats);
            Assert.Equal(240.0, Convert.ToDouble(Scalar("SELECT UL1max FROM CalrevelData WHERE Id = '0508000017'")));
            Assert.Equal(3L, Convert.ToInt64(Scalar("SELECT Reports FROM CalrevelData WHERE Id = '0508000017'")));

            OneDayHourValues day = new OneDayHourValues(T0);
            // The first hour of the first energy channel is set. The table then holds two rows,
            // and the kWh row's H1 is 12.5.
            day.HourValues[0].EnergyVals_4Channels[0] = 12.5;
            BoHacks.SetEnergyHourValuesDb(new List<OneDayHourValues> { day }, mwd.Meter);
            Assert.Equal(12.5, Convert.ToDouble(Scalar("SELECT H1 FROM CalrevelEnergyData WHERE Unit = 'kWh'")));
            Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM CalrevelEnergyData")));
        }

        [Fact]
        public void UsersWithTheirMeters()
        {
            MeterWithData mwd = NewMeter("0508000018");
            // The first user is linked to the meter. The second user has no devices and reads back
            // an empty list, not null.
            BoUser.SetAll(new List<User> { new User { UserName = "anna", Psswd = "x", DeviceIds = new List<int> { mwd.DeviceId } }, new User { UserName = "bo", Psswd = "y" } });
            List<User> users = BoUser.GetAll();
            Assert.Equal(new[] { mwd.DeviceId }, users.Single(u => u.UserName == "anna").DeviceIds);
            Assert.Empty(users.Single(u => u.UserName == "bo").DeviceIds);

            // SetAll replaces all users, so the earlier users and their meter links are gone.
            BoUser.SetAll(new List<User> { new User { UserName = "carl", Psswd = "z" } });
            Assert.Equal("carl", BoUser.GetAll().Single().UserName);
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM userDevice")));
        }
    }
}
